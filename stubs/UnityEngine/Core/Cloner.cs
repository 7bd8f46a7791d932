// Stand-in for Unity's Instantiate: clones a GameObject tree (new objects, components of the same types, serialized
// field values copied, references into the cloned tree pointed at the clone's own objects), or an asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate finds the GameObject behind the original, and CloneTree then builds the whole
    /// copy, recording every source object, transform and component against its clone in one
    /// reference-keyed map. Fields are copied only after that, so a reference to any object in the
    /// tree, even one cloned later, is redirected through the map. Placement and parenting come
    /// last, all inside Engine.Suspend and Resume. Anything that is neither a GameObject nor a
    /// Component goes to CloneAsset instead.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Pose? pose)
        {
            if ((object)original == null || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if ((object)sourceComponent != null)
            {
                source = sourceComponent.m_GameObject;
            }
            if ((object)source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
            Engine.Suspend();
            try
            {
                Transform sourceTransform = source.transform;
                GameObject clone = CloneTree(sourceTransform, null, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component from = pair.Key as Component;
                    if ((object)from != null && !(from is Transform))
                    {
                        // Fields are read straight from the source component without calling its
                        // OnBeforeSerialize, unlike Unity, which serializes the original first and
                        // so calls it.
                        CopyFields(from, pair.Value, map, 0);
                        ISerializationCallbackReceiver receiver = pair.Value as ISerializationCallbackReceiver;
                        if (receiver != null)
                        {
                            receiver.OnAfterDeserialize();
                        }
                    }
                }
                Transform cloneTransform = clone.transform;
                if (pose.HasValue)
                {
                    if ((object)parent != null)
                    {
                        cloneTransform.SetParent(parent, false);
                    }
                    cloneTransform.position = pose.Value.position;
                    cloneTransform.rotation = pose.Value.rotation;
                }
                else if ((object)parent != null)
                {
                    if (worldPositionStays)
                    {
                        PlaceInWorld(cloneTransform, sourceTransform);
                        cloneTransform.SetParent(parent, true);
                    }
                    else
                    {
                        cloneTransform.SetParent(parent, false);
                    }
                }
                else
                {
                    PlaceInWorld(cloneTransform, sourceTransform);
                }
                Engine.Refresh(clone);
                return map[original];
            }
            finally
            {
                Engine.Resume();
            }
        }

        private static void PlaceInWorld(Transform clone, Transform source)
        {
            clone.m_LocalScale = source.lossyScale;
            clone.rotation = source.rotation;
            clone.position = source.position;
        }

        // The object and its children, without messages; the root goes into the scene for new objects.
        private static GameObject CloneTree(Transform source, Transform cloneParent, Dictionary<Object, Object> map)
        {
            GameObject sourceObject = source.m_GameObject;
            RectTransform sourceRect = source as RectTransform;
            GameObject clone = new GameObject(sourceObject.name, (object)cloneParent == null ? SceneRegistry.SceneForNewObjects : null, (object)sourceRect != null);
            clone.m_ActiveSelf = sourceObject.m_ActiveSelf;
            clone.layer = sourceObject.layer;
            clone.tag = sourceObject.tag;
            clone.hideFlags = sourceObject.hideFlags;
            Transform transform = clone.transform;
            map[sourceObject] = clone;
            map[source] = transform;
            transform.m_LocalPosition = source.m_LocalPosition;
            transform.m_LocalRotation = source.m_LocalRotation;
            transform.m_LocalScale = source.m_LocalScale;
            if ((object)sourceRect != null)
            {
                RectTransform rect = (RectTransform)transform;
                rect.m_AnchorMin = sourceRect.m_AnchorMin;
                rect.m_AnchorMax = sourceRect.m_AnchorMax;
                rect.m_Pivot = sourceRect.m_Pivot;
                rect.m_SizeDelta = sourceRect.m_SizeDelta;
                rect.m_AnchoredPosition = sourceRect.m_AnchoredPosition;
            }
            if ((object)cloneParent != null)
            {
                transform.m_Parent = cloneParent;
                cloneParent.m_Children.Add(transform);
            }
            foreach (Component component in sourceObject.m_Components)
            {
                if (component is Transform || component.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.m_GameObject = clone;
                Behaviour behaviour = component as Behaviour;
                if ((object)behaviour != null)
                {
                    ((Behaviour)copy).m_Enabled = behaviour.m_Enabled;
                }
                clone.m_Components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.m_Children)
            {
                if (!child.m_GameObject.m_Destroyed)
                {
                    CloneTree(child, transform, map);
                }
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields.Of(from.GetType()))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
            }
        }

        // Values by value, Unity objects by reference (pointed into the clone when they are in the cloned tree).
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if ((object)obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return value;
            }
            Type element = SerializedFields.ElementType(type);
            if (element != null)
            {
                IList source = (IList)value;
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, source.Count);
                    for (int i = 0; i < source.Count; i++)
                    {
                        array.SetValue(CopyValue(source[i], map, depth), i);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in source)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            if (depth >= MaxDepth)
            {
                return type.IsValueType ? value : null;
            }
            if (type.IsValueType)
            {
                if (type.Assembly != typeof(Object).Assembly)
                {
                    CopyFields(value, value, map, depth + 1);
                }
                return value;
            }
            object copy = SerializedFields.NewInstance(type);
            CopyFields(value, copy, map, depth + 1);
            ISerializationCallbackReceiver receiver = copy as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
            return copy;
        }

        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // A ScriptableObject gets its serialized fields copied; other assets (materials and the like) all their
        // fields, with lists, dictionaries and arrays copied so that the clone does not share them.
        private static Object CloneAsset(Object original)
        {
            Object clone;
            if (original is ScriptableObject)
            {
                clone = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, clone, new Dictionary<Object, Object>(new ReferenceComparer()), 0);
                ISerializationCallbackReceiver receiver = clone as ISerializationCallbackReceiver;
                if (receiver != null)
                {
                    receiver.OnAfterDeserialize();
                }
            }
            else
            {
                clone = (Object)s_MemberwiseClone.Invoke(original, null);
                clone.m_DestroyQueued = false;
                for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(clone);
                        if (value is Array array)
                        {
                            field.SetValue(clone, array.Clone());
                        }
                        else if (value != null && value.GetType().IsGenericType && (value is IList || value is IDictionary))
                        {
                            field.SetValue(clone, Activator.CreateInstance(value.GetType(), value));
                        }
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            return clone;
        }
    }
}
