// Stand-in for Unity's engine core (UnityEngine.CoreModule): Transform and RectTransform, a real hierarchy with TRS math.
// RectTransform keeps its values; layout does nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal virtual Vector3 GetLocalPosition()
        {
            return m_LocalPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            m_LocalPosition = value;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Vector3 position
        {
            get { return (object)m_Parent == null ? GetLocalPosition() : m_Parent.TransformPoint(GetLocalPosition()); }
            set { SetLocalPosition((object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value)); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        // As in Unity, an approximation when rotated parents scale non-uniformly.
        public Vector3 lossyScale
        {
            get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            // This is read-only here, while Unity's Transform.forward can also be set to rotate
            // the transform.
            get { return rotation * Vector3.forward; }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 local = GetLocalPosition() + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return (object)m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 inParent = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return InverseScale(Quaternion.Inverse(m_LocalRotation) * (inParent - GetLocalPosition()));
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, vector);
            return (object)m_Parent == null ? local : m_Parent.TransformVector(local);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 inParent = (object)m_Parent == null ? vector : m_Parent.InverseTransformVector(vector);
            return InverseScale(Quaternion.Inverse(m_LocalRotation) * inParent);
        }

        private Vector3 InverseScale(Vector3 v)
        {
            return new Vector3(
                m_LocalScale.x == 0f ? 0f : v.x / m_LocalScale.x,
                m_LocalScale.y == 0f ? 0f : v.y / m_LocalScale.y,
                m_LocalScale.z == 0f ? 0f : v.z / m_LocalScale.z);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(GetLocalPosition(), m_LocalRotation, m_LocalScale);
                return (object)m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.Inverse(); }
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }

        public Transform parent
        {
            get { return m_Parent; }
            // Unlike Unity, no warning is logged when a RectTransform is reparented through this
            // property instead of SetParent.
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the List's ArgumentOutOfRangeException here, while
            // Unity throws a UnityException for a child out of bounds.
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (m_Destroyed || ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            if ((object)parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("SetParent: a transform cannot become a child of its own child.");
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SceneData scene = m_GameObject.m_Scene ?? (root.m_GameObject.m_Scene);
            if ((object)m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else if (m_GameObject.m_Scene != null)
            {
                m_GameObject.m_Scene.RemoveRoot(m_GameObject);
            }
            m_Parent = parent;
            if ((object)parent != null)
            {
                parent.m_Children.Add(this);
            }
            else if (scene != null)
            {
                scene.AddRoot(m_GameObject);
            }
            if (worldPositionStays)
            {
                rotation = worldRotation;
                Vector3 parentScale = (object)parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(
                    parentScale.x == 0f ? worldScale.x : worldScale.x / parentScale.x,
                    parentScale.y == 0f ? worldScale.y : worldScale.y / parentScale.y,
                    parentScale.z == 0f ? worldScale.z : worldScale.z / parentScale.z);
                position = worldPosition;
            }
            Engine.Refresh(m_GameObject);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        private List<Transform> Siblings
        {
            get
            {
                if ((object)m_Parent != null)
                {
                    return m_Parent.m_Children;
                }
                return m_GameObject.m_Scene != null ? m_GameObject.m_Scene.m_RootTransforms : null;
            }
        }

        public int GetSiblingIndex()
        {
            List<Transform> siblings = Siblings;
            return siblings == null ? 0 : siblings.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            if (siblings == null)
            {
                return;
            }
            siblings.Remove(this);
            index = index < 0 ? 0 : (index > siblings.Count ? siblings.Count : index);
            siblings.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // AddComponent<RectTransform>() on an object with a plain Transform replaces it, keeping place and children.
        internal static RectTransform ReplaceWithRectTransform(Transform old)
        {
            RectTransform replacement = new RectTransform();
            replacement.m_GameObject = old.m_GameObject;
            replacement.m_Awoken = old.m_Awoken;
            replacement.m_LocalRotation = old.m_LocalRotation;
            replacement.m_LocalScale = old.m_LocalScale;
            replacement.m_Parent = old.m_Parent;
            if ((object)old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = replacement;
            }
            else if (old.m_GameObject.m_Scene != null)
            {
                List<Transform> roots = old.m_GameObject.m_Scene.m_RootTransforms;
                roots[roots.IndexOf(old)] = replacement;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = replacement;
                replacement.m_Children.Add(child);
            }
            old.m_Children.Clear();
            replacement.SetLocalPosition(old.m_LocalPosition);
            old.m_GameObject.m_Components[0] = replacement;
            old.m_Destroyed = true;
            return replacement;
        }
    }

    public sealed class RectTransform : Transform
    {
        // Unity's defaults for a new UI object.
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        // The pivot's offset from the anchors' reference point; localPosition follows from it and the parent's rect.
        internal Vector2 m_AnchoredPosition;

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get
            {
                return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                Vector2 current = offsetMin;
                float dx = value.x - current.x;
                float dy = value.y - current.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * (1f - m_Pivot.x), m_AnchoredPosition.y + dy * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                Vector2 current = offsetMax;
                float dx = value.x - current.x;
                float dy = value.y - current.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * m_Pivot.x, m_AnchoredPosition.y + dy * m_Pivot.y);
            }
        }

        // The rect's size: sizeDelta plus the part of the parent's size that the anchors span.
        internal void GetSize(out float width, out float height)
        {
            float parentWidth = 0f;
            float parentHeight = 0f;
            RectTransform parentRect = m_Parent as RectTransform;
            if ((object)parentRect != null)
            {
                parentRect.GetSize(out parentWidth, out parentHeight);
            }
            width = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * parentWidth;
            height = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * parentHeight;
        }

        public Rect rect
        {
            get
            {
                float width;
                float height;
                GetSize(out width, out height);
                return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
            }
        }

        // Where the anchors put the pivot when anchoredPosition is zero, in the parent's local space.
        private void GetAnchorReference(out float x, out float y)
        {
            x = 0f;
            y = 0f;
            RectTransform parentRect = m_Parent as RectTransform;
            if ((object)parentRect == null)
            {
                return;
            }
            float parentWidth;
            float parentHeight;
            parentRect.GetSize(out parentWidth, out parentHeight);
            float parentMinX = -parentRect.m_Pivot.x * parentWidth;
            float parentMinY = -parentRect.m_Pivot.y * parentHeight;
            float anchorX = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float anchorY = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            x = parentMinX + anchorX * parentWidth;
            y = parentMinY + anchorY * parentHeight;
        }

        internal override Vector3 GetLocalPosition()
        {
            float x;
            float y;
            GetAnchorReference(out x, out y);
            return new Vector3(x + m_AnchoredPosition.x, y + m_AnchoredPosition.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            float x;
            float y;
            GetAnchorReference(out x, out y);
            m_AnchoredPosition = new Vector2(value.x - x, value.y - y);
            m_LocalPosition = new Vector3(0f, 0f, value.z);
        }

        // Corners in world space: bottom left, top left, top right, bottom right.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            float width;
            float height;
            GetSize(out width, out height);
            float minX = -m_Pivot.x * width;
            float minY = -m_Pivot.y * height;
            // An array that is null or shorter than four throws here, while Unity logs an error
            // and returns without filling it.
            fourCornersArray[0] = TransformPoint(new Vector3(minX, minY, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(minX, minY + height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(minX + width, minY + height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(minX + width, minY, 0f));
        }
    }
}
