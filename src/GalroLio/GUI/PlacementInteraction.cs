/*
 * Lets the player choose a position and facing for an object, then sends a put-down message when
 * the left button is released over the world. StartPlacing pushes this receiver onto the input
 * handler, builds a preview object that carries GridTransformFollower and CursorFollower plus a
 * copy of the object's model, and subscribes to mouse-up; StopPlacing undoes all three. The
 * _placing flag makes StopPlacing do its work once per StartPlacing, so a placement, a Cancel and
 * an outside stop can overlap without popping the receiver twice. On a successful placement,
 * ObjectPlaced fires before PlacementStopped.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public class PlacementInteraction : IInputReceiver
    {
        private SessionManager _session;

        private uint _placedObjectId;

        private GameObject _placementRepresentation;

        private bool _placing;

        public event System.Action ObjectPlaced;

        public event System.Action PlacementStopped;

        public PlacementInteraction(SessionManager session)
        {
            this._session = session;
        }

        public void StartPlacing(uint objectId)
        {
            _placedObjectId = objectId;
            _placing = true;

            _session.InputHandler.PushReceiver(this);

            _placementRepresentation = new GameObject();
            _placementRepresentation.AddComponent<GridTransformFollower>();
            _placementRepresentation.AddComponent<CursorFollower>();

            string modelAssetId = null;
            // The model asset id comes from the object's ObjectLook state; when that state is
            // missing, the model lookup runs with a null id.
            if (_session.StateSync.TryGetStateOfObject(objectId, StateType.ObjectLook, out FlatBuffers.ByteBuffer bb))
            {
                var visObj = engineflats.ObjectLookState.GetRootAsObjectLookState(bb);
                modelAssetId = visObj.ModelAssetID;
            }
            GameObject modelPrefab = _session.GameDB.Assets.Models.Find(modelAssetId);

            GameObject modelInstance = Object.Instantiate(modelPrefab, _placementRepresentation.transform);
            // Removing the collider keeps the preview copy out of collider-based physics queries.
            var collider = modelInstance.GetComponentInChildren<Collider>();
            Object.Destroy(collider);
            modelInstance.transform.parent = _placementRepresentation.transform;
            modelInstance.transform.localPosition = Vector3.zero;
            modelInstance.transform.localRotation = Quaternion.identity;

            _session.MouseInput.Events.MouseUp += OnMouseUp;
        }

        public void StopPlacing()
        {
            if (!_placing)
            {
                return;
            }

            Object.Destroy(_placementRepresentation);
            _session.InputHandler.PopReceiver(this);
            _session.MouseInput.Events.MouseUp -= OnMouseUp;

            _placing = false;

            PlacementStopped?.Invoke();
        }

        private void PlaceObject()
        {
            Vector3 position = _placementRepresentation.transform.position;
            // Flooring maps the preview's world position to a grid cell, e.g. x 3.7, z -0.2 gives
            // (3, -1).
            var coord = new Coordinate2(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.z));
            // A yaw in [0, 360) divided by 90 and truncated by the byte cast gives a quarter-turn
            // index from 0 to 3, e.g. 270 gives 3 and 89 gives 0.
            byte dir = (byte)(_placementRepresentation.transform.eulerAngles.y / 90);
            _session.MsgSender.SendPutDownMessage(_placedObjectId, coord, dir);

            ObjectPlaced?.Invoke();

            StopPlacing();
        }

        private void OnMouseUp(MouseState state)
        {
            if (state.ClickButton == MouseButton.Left && state.ClickOnWorld)
            {
                PlaceObject();
            }
        }

        #region IInputReceiver Methods

        bool IInputReceiver.HandleInputAction (InputAction action)
        {
            switch (action)
            {
                case InputAction.Cancel:
                    StopPlacing();
                    return true;

                default:
                    return false;
            }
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


        #endregion
    }
}
