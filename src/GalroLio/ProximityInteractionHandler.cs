/*
 * Highlights the nearest object the player can interact with, and opens its panel when the Use
 * action arrives. Each DoUpdate searches a one-unit sphere around the player on the two
 * mouse-interaction layers. It keeps the closest collider whose parent interactable reports the
 * player in range, outlines it, and clears the previous outline. The result is cached in
 * _nearestInteractable, which the input receiver reads when Use is handled. Activate pushes this
 * object onto the input handler's receiver stack, and Deactivate pops it.
 */
using UnityEngine;
using System;

using GalroLio.GUI;

namespace GalroLio
{
    public class ProximityInteractionHandler : IInputReceiver
    {
        private IOutlineable _nearestOutline;
        private InteractableTilesStateRepresentation _nearestInteractable;
        private PlayerData _player;
        /// <summary>
        /// Fixed buffer for the non-allocating overlap query, so at most ten colliders are
        /// considered per frame.
        /// </summary>
        private Collider[] searchColliders = new Collider[10];

        private const float _searchRadius = 1.0f;

        private SessionManager _session;
        private OpenObjectPanelInteraction _panelInteractions;

        public ProximityInteractionHandler(SessionManager session, OpenObjectPanelInteraction panelInteractions)
        {
            _panelInteractions = panelInteractions;
            _session = session;

            _session.PlayerData.WhenAvailable((player) => {
                _player = player;
            });
        }

        public void Activate()
        {
            _session.InputHandler.PushReceiver(this);
        }

        public void Deactivate()
        {
            _session.InputHandler.PopReceiver(this);
        }

        public void DoUpdate()
        {
            var playerTransform = _player.Object.transform;

            if (playerTransform == null)
                return;

            // Returns how many buffer slots were filled, never more than the buffer length.
            int colliders = Physics.OverlapSphereNonAlloc(playerTransform.position, _searchRadius, searchColliders, _interactionMask);

            float minDistance = float.PositiveInfinity;
            int nearestIndex = -1;
            InteractableTilesStateRepresentation nearestInteractable = null;

            for (int i = 0; i < colliders; i++)
            {
                // Distance is measured to the closest point of the collider, not its centre, so a
                // large object whose edge is near can win over a small one whose centre is nearer.
                var distance = Vector3.Distance(searchColliders[i].ClosestPoint(playerTransform.position), playerTransform.position);

                // The interactable lookup and range test run only for a collider closer than the
                // best so far; a closer collider that fails them does not replace the current
                // best.
                if (distance < minDistance)
                {
                    var interactable = searchColliders[i].GetComponentInParent<InteractableTilesStateRepresentation>();

                    if (interactable != null && interactable.CanInteract(_player.Position, _player.InteractionRadius))
                    {
                        minDistance = distance;
                        nearestIndex = i;
                        nearestInteractable = interactable;
                    }
                }
            }

            // With nothing in reach, the old outline is turned off and the target cleared, so Use
            // is no longer handled.
            if (nearestIndex < 0)
            {
                if (_nearestOutline != null)
                {
                    _nearestOutline.SetOutlineActive(false);
                    _nearestOutline = null;
                }
                _nearestInteractable = null;

                return;
            }

            _nearestInteractable = nearestInteractable;

            var outline = nearestInteractable.GetComponent<IOutlineable>();
            // When the target changes, the old outline is turned off. The new one may be null if
            // the object has no outline component.
            if (outline != _nearestOutline)
            {
                if (_nearestOutline != null)
                    _nearestOutline.SetOutlineActive(false);

                _nearestOutline = outline;
            }

            if (outline == null)
                return;

            // Activation and colour are reapplied every frame while the object stays the nearest.
            bool success = outline.SetOutlineActive(true);
            success &= outline.SetOutlineColor(_session.AssetDB.UIAssets.TurquoiseBright);
            if (!success)
                outline = null;
        }

        private static readonly int _interactionMask = LayerMask.GetMask("MouseInteraction", "MouseInteractionCharacter");

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            // Any other action, a missing panel opener or no current target returns false, leaving
            // the action unhandled here.
            if (action != InputAction.Use ||
                _panelInteractions == null ||
                _nearestInteractable == null)
                return false; // don't handle

            _panelInteractions.OpenPanel(_nearestInteractable.ObjectID);
            
            return true; // handled
        }

        void IInputReceiver.HandleStateChange(InputStateData state)
        {
        }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        {
        }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
        }

        bool IInputReceiver.BlocksState(InputState state)
        {
            return false;
        }
    }
}
