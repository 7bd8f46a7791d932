// Stand-in for Unity's UnityEngine.EventSystems.EventSystem with its input module and raycaster bases.
// RaycastAll asks every active raycaster (a GraphicRaycaster finds the UI object the host put the pointer over, in
// front, as an overlay canvas is; a PhysicsRaycaster the colliders under the pointer). The selected object gets
// OnUpdateSelected each frame, as the input module would send it, so a focused input field can read the keyboard,
// and a move event when an arrow key (left or right) goes down.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private BaseEventData m_DummyData;

        public static EventSystem current
        {
            get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_SelectionGuard;

        private BaseEventData baseEventDataCache
        {
            get
            {
                if (m_DummyData == null)
                {
                    m_DummyData = new BaseEventData(this);
                }

                return m_DummyData;
            }
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }

            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }

            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        /// <summary>
        /// Unlike Unity, which sorts all raycasters' results by sort order, depth and distance,
        /// nothing is sorted here: GraphicRaycaster results come first, then the rest.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (bool ui in new[] { true, false })
            {
                foreach (BaseRaycaster raycaster in FindObjectsOfType<BaseRaycaster>())
                {
                    if (raycaster.isActiveAndEnabled && raycaster is UI.GraphicRaycaster == ui)
                    {
                        raycaster.Raycast(eventData, raycastResults);
                    }
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this || m_CurrentSelected == null)
            {
                return;
            }

            BaseEventData data = baseEventDataCache;
            data.Reset();
            ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.updateSelectedHandler);

            // Unity's input module also moves up and down and repeats a held key; here only the
            // frame a left or right arrow goes down sends a move.
            if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                AxisEventData axis = new AxisEventData(this);
                axis.moveDir = Input.GetKeyDown(KeyCode.LeftArrow) ? MoveDirection.Left : MoveDirection.Right;
                ExecuteEvents.Execute(m_CurrentSelected, axis, ExecuteEvents.moveHandler);
            }
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        private BaseInput m_DefaultInput;

        public BaseInput input
        {
            get
            {
                // Unity first tries an input override, then a BaseInput already on the object;
                // this stub always adds a new one.
                if (m_DefaultInput == null)
                {
                    m_DefaultInput = gameObject.AddComponent<BaseInput>();
                }

                return m_DefaultInput;
            }
        }
    }

    public class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition => Input.mousePosition;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        // Appends what lies under the pointer, nearest first.
        internal virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public Vector3 worldPosition;
    }
}
