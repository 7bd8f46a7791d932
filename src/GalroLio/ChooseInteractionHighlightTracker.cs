/*
 * Recolours the outline of interactable objects as the mouse hovers over them, only while
 * activated. A hover change is resolved to the IOutlineable on each object's
 * InteractableComponent. The object left behind returns to the plain selectable colour and the
 * newly hovered one gets the hover colour.
 */
using GalroLio.GUI;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Tracks which object is currently hovered by the player and then calls
    /// it if it implements IOutlineable
    /// </summary>
    internal class ChooseInteractionHighlightTracker
    {
        private bool _active = false;
        private SessionManager _session;
        private UIAssetDB _uiAssetDB;

        public ChooseInteractionHighlightTracker(SessionManager session)
        {
            _session = session;
            _uiAssetDB = _session.AssetDB.UIAssets;
            // Subscribed once here. Activate and Deactivate only flip _active, so while inactive
            // the events still arrive and are ignored.
            _session.MouseInput.Events.MouseHoverChanged += OnHoverChanged;
        }

        public void Activate()
        {
            _active = true;
        }

        public void Deactivate()
        {
            _active = false;
        }

        private void OnHoverChanged(MouseState state, GameObject oldG, GameObject newG)
        {
            if (!_active)
            {
                return;
            }

            IOutlineable oldOutlineable = GetOutlineable(oldG);
            IOutlineable newOutlineable = GetOutlineable(newG);

            if (oldOutlineable != null)
            {
                oldOutlineable.SetOutlineColor(_uiAssetDB.SelectableOutlineColor);
            }

            if (newOutlineable != null)
            {
                newOutlineable.SetOutlineColor(_uiAssetDB.HoverSelectableOutlineColor);
            }
        }

        private IOutlineable GetOutlineable(GameObject obj)
        {
            if (obj == null) return null;

            // Searches upward from the hovered child to its InteractableComponent, then looks for
            // IOutlineable on that component's object rather than on the child.
            var interactableBase = obj.GetComponentInParent<InteractableComponent>();
            if (interactableBase == null)
                return null;

            return interactableBase.GetComponent<IOutlineable>();

        }
    }

    
}
