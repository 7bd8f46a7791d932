/*
 * Outlines the construct under the mouse while the construction state needs a pick, during
 * picking-for-move and deconstruction. Hover changes resolve to a
 * TileTransformStateRepresentation. Only entities with construct, conveyor-belt or conveyor-end
 * state become the current construct. The previous outline is cleared before the new one is set.
 * The tracker registers with the session so it can unsubscribe from hover events when the session
 * ends.
 */
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Tracks which buildable the player hovers and outlines it
    /// </summary>
    public class ConstructInteractionTracker : SessionManager.ISessionLifetime
    {
        private SessionManager _session;
        private UIAssetDB _uiAssetDB;
        private ConstructionModeData _data;
        private bool _isActive;
        private TileTransformStateRepresentation _currentConstruct = null;

        public ConstructInteractionTracker(SessionManager session, ConstructionModeData data)
        {
            // Registration is what makes OnSessionEnded run and remove the hover handler.
            InitializeSessionLifetime(session);
            _session = session;
            _data = data;
            _uiAssetDB = session.AssetDB.UIAssets;
            _session.MouseInput.Events.MouseHoverChanged += OnHoverChanged;
        }

        private void OnHoverChanged(MouseState state, GameObject oldValue, GameObject newValue)
        {
            if (!_isActive)
            {
                return;
            }

            var constructRep = newValue != null
                ? newValue.GetComponentInParent<TileTransformStateRepresentation>()
                : null;
            // Hovering another part of the same construct does nothing.
            if (_currentConstruct == constructRep)
            {
                return;
            }

            if (constructRep == null)
            {
                UpdateOutline(false);
                _currentConstruct = null;
            }
            else
            {
                uint entID;
                // If no ID is found for the object, the state checks are skipped and it is
                // outlined anyway.
                if (_session.IDManager.GetObjectID(constructRep.gameObject, out entID))
                {
                    if (!_session.StateSync.HasObjectState(entID, StateType.ConstructState) &&
                        !_session.StateSync.HasObjectState(entID, StateType.ConveyorbeltStateType) &&
                        !_session.StateSync.HasObjectState(entID, StateType.ConveyorEndStateType))
                    {
                        // Hovering an entity of another kind keeps the previous construct and its
                        // outline unchanged.
                        return;
                    }
                }
                UpdateOutline(false);
                _currentConstruct = constructRep;
                UpdateOutline(true);
                // Asks the look manager to refresh outlines after the switch.
                _session.ObjLookManager.UpdateCurrentOutlines();
            }
        }

        public void Activate()
        {
            _isActive = true;
            UpdateOutline(true);
        }

        public void Deactivate()
        {
            _isActive = false;
            UpdateOutline(false);
        }

        public void DoUpdate()
        {
            
        }

        private void UpdateOutline(bool outlineEnabled)
        { 
            // Nothing to do before any construct has been hovered. Deactivate therefore leaves
            // _currentConstruct set, and Activate re-outlines it.
            if (_currentConstruct == null)
                  return;

            var outline = _currentConstruct.GetComponent<IOutlineable>();
            if (outline != null)
            {
                // Red while deconstructing or in any other mode. The hover representation colour
                // is used only when picking a buildable to move.
                _session.OutlineManager.SetOutline(outline, outlineEnabled,
                                                   !_data.IsPickingBuildbableForMovement
                                                           ? Color.red
                                                           : _uiAssetDB.HoverRepresentationOutlineColor);
            }
        }

        public void InitializeSessionLifetime(SessionManager session)
        {
            session.RegisterAtSession(this);
        }

        public void OnSessionEnded()
        {
            _session.MouseInput.Events.MouseHoverChanged -= OnHoverChanged;
        }
    }
}
