// Stand-in for Unity's UnityEngine.EventSystems.ExecuteEvents: sends an event to the handlers on a GameObject.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISelectHandler> selectHandler { get; } = (handler, eventData) => handler.OnSelect(eventData);

        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (handler, eventData) => handler.OnDeselect(eventData);

        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (handler, eventData) => handler.OnUpdateSelected(eventData);

        public static EventFunction<IMoveHandler> moveHandler { get; } = (handler, eventData) => handler.OnMove((AxisEventData)eventData);

        // As in Unity: every enabled component of the active target that implements T gets the event, in
        // component order, a handler's exception logged; returns whether any did.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }

            List<T> handlers = new List<T>();
            foreach (Component component in target.transform.GetComponents<Component>())
            {
                if (component is T handler)
                {
                    Behaviour behaviour = component as Behaviour;
                    if (behaviour == null || behaviour.isActiveAndEnabled)
                    {
                        handlers.Add(handler);
                    }
                }
            }

            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return handlers.Count > 0;
        }
    }
}
