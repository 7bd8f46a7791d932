using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Parent of the session's windows. One child at a time has focus: it is drawn on top of its
    /// siblings and is told when it gains or loses focus.
    /// </summary>
    public class WindowGroup : MonoBehaviour
    {
        private WindowGroupChild _focusedChild;

        public RectTransform Rect
        {
            get;
            private set;
        }

        public void Initialize()
        {
            Rect = GetComponent<RectTransform>();
        }

        /// <summary>
        /// When the focused child has been destroyed (its window closed), focus goes to the
        /// frontmost remaining active child.
        /// </summary>
        public void DoUpdate()
        {
            // Unity's == reports a destroyed child as null while the reference is still set.
            if (ReferenceEquals(_focusedChild, null) || _focusedChild != null)
                return;

            _focusedChild = null;

            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                var child = transform.GetChild(i).GetComponent<WindowGroupChild>();
                if (child != null && child.gameObject.activeSelf)
                {
                    FocusOnChild(child);
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the child in front of its siblings; the child that had focus before loses it.
        /// </summary>
        public void FocusOnChild(WindowGroupChild child)
        {
            child.transform.SetAsLastSibling();

            if (_focusedChild == child)
                return;

            var previous = _focusedChild;
            _focusedChild = child;

            if (previous != null)
                previous.SetFocused(false);

            child.SetFocused(true);
        }
    }
}
