/*
 * Drives a conveyor-placement hologram by turning clicks and Place actions into server requests
 * and feeding the answers back into the hologram. The first Place with no start position asks the
 * hologram to begin a new conveyor. Later Places commit a line whenever the target differs from
 * the start. Every request stores its returned id in one shared slot, so only the answer to the
 * most recent request is acted on. Conveyor path state updates for the tracked conveyor rebuild
 * the cached model and move the start to the conveyor's end. Activate subscribes the mouse handler
 * and pushes the input receiver that Deactivate later removes.
 */
using System;
using DarkTonic.MasterAudio;
using FlatBuffers;
using GalroLio;
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;
using UnityUIImage = UnityEngine.UI.Image;

namespace GalroLio.GUI
{
    public class ConveyorHologramControl : ConveyorHologram.IControl, IInputReceiver
    {
        private SessionManager _session;

        private ConveyorHologram _hologram;

        /// <summary>
        /// Id returned by the latest Send...Request call; each answer handler compares it with its
        /// own id and drops the answer on mismatch, so sending any new request silences the answers
        /// still pending.
        /// </summary>
        private ushort _lastRequest;
        /// <summary>
        /// Horizontal plane through the origin with an upward normal; DoUpdate projects the mouse
        /// ray onto it to get world x and z.
        /// </summary>
        private Plane _flatPlane;

        /// <summary>
        /// Stays 0 (the uint default) until OnStartConveyorAnswer or SetToExistingConveyor sets it;
        /// path updates and segment requests are keyed by it.
        /// </summary>
        private uint _currentConveyorID;
        private ConveyorModel _currentConveyorModel;
        /// <summary>
        /// Null means no conveyor has been started in this activation; Place uses it to choose
        /// between starting a conveyor and placing a line.
        /// </summary>
        private Coordinate2? _startPosition;

        public ConveyorHologramControl(ConveyorHologram hologram, SessionManager session)
        {
            _session = session;
            // Registered once here rather than in Activate, so path updates arrive even while the
            // hologram is hidden; the handler filters by _currentConveyorID.
            _session.StateSync.RegisterStateUpdateCallback(StateType.ConveyorPathStateType, OnConveyorPathUpdate);

            _flatPlane = new Plane(Vector3.up, Vector3.zero);
            _startPosition = null;

            _hologram = hologram;
            _hologram.Initialize(this, _session.BubblesLayer.transform, _session.MainCamera.MainCamera);
            _hologram.gameObject.SetActive(false);
        }

        public void Activate()
        {
            // Activate clears _startPosition below, so the first Place after activation starts a
            // new conveyor unless SetToExistingConveyor runs afterwards.
            _hologram.Reset();
            _hologram.gameObject.SetActive(true);

            _session.MouseInput.Events.MouseUp += OnMouseUp;
            _session.InputHandler.PushReceiver(this);

            _startPosition = null;
        }

        public void Deactivate()
        {
            // If only the start point exists in the current conveyor, remove it.
            if (_currentConveyorModel != null && _currentConveyorModel.Points.Length < 2 )
            {
                // The removal request overwrites _lastRequest, and its answer only plays a sound.
                RequestRemoveLastConveyorSegment();
            }
            _session.InputHandler.PopReceiver(this);
            _session.MouseInput.Events.MouseUp -= OnMouseUp;

            _hologram.gameObject.SetActive(false);
        }

        public void DoUpdate()
        {
            float distance;
            // If the ray is parallel to the plane or points away from it, Raycast fails and the
            // hologram keeps its previous tile position for this frame.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (_flatPlane.Raycast(ray, out distance))
            {
                Vector3 position = ray.GetPoint(distance);
                _hologram.SetMouseTilePosition(position.x, position.z);
            }

            _hologram.DoUpdate();
        }

        private void OnConveyorPathUpdate(uint entityID, ByteBuffer buffer)
        {
            if (entityID == _currentConveyorID)
            {
                _currentConveyorModel = ConveyorModelBuilder.CreateConveyorModel(entityID, _session.StateSync, buffer);
                
                // The start only moves once a conveyor is under way; e.g. conveyor Position (10,4)
                // plus LastSegmentPosition (3,0) gives a new start of (13,4).
                if(_startPosition.HasValue)
                {
                    _startPosition = _currentConveyorModel.LastSegmentPosition + _currentConveyorModel.Position;
                    _hologram.StartLine(_startPosition.Value);
                }
            }
        }

        private void Place()
        {
            if(_startPosition.HasValue)
            {
                // A line of zero length is not placed, so clicking the start tile again does
                // nothing.
                if (_startPosition.Value != _hologram.CurrentTargetPosition)
                {
                    _hologram.PlaceLine();
                }
            }
            else
            {
                // Blocked comes from the hologram, which OnCanStartConveyorAnswer updates through
                // SetBlockedState.
                if (_hologram.Blocked == false)
                {
                    _startPosition = new Coordinate2(_hologram.FollowTransform.X, _hologram.FollowTransform.Y);
                    _hologram.StartNewConveyor(_startPosition.Value);
                }
            }
        }

        //**********************MOUSE INPUT********************************
        private void OnMouseUp(MouseState state)
        {
            // Only a completed left click that is not over UI places.
            if (state.ClickButton == MouseButton.Left && state.Click == true && state.ClickOnUI == false)
            {
                Place();
            }
        }

        // ************************* INPUT HANDLING ************************

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            // Returning true consumes the action; any other action, or Place over UI, is reported
            // as unhandled.
            if (action == InputAction.Place && _session.MouseInput.Hover.Current.IsOverUI == false)
            {
                Place();
                return true;
            }

            return false;
        }

        bool IInputReceiver.BlocksState(InputState state)
        {
            return false;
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

        //**********************SENDING AND RECIEVING MESSAGES********************************  

        private void OnCanStartConveyorAnswer(ushort requestID, byte[] content, int offset)
        {
            if (_lastRequest != requestID)
                return;
            // A byte of 1 marks the tile as blocked; any other value unblocks it.
            _hologram.SetBlockedState(content[offset] == 1);
        }

        private void OnStartConveyorAnswer(ushort requestID, byte[] content, int offset)
        {
            if (_lastRequest != requestID)
                return;
            // The id is read as four bytes at offset with BitConverter, which uses the machine's
            // byte order.
            _currentConveyorID = BitConverter.ToUInt32(content, offset);
            _hologram.StartNewConveyorResponseReceived(_currentConveyorID);

            ByteBuffer buffer;
            // If no state exists yet, the model is left as it was until a path update for the new
            // id rebuilds it.
            if(_session.StateSync.TryGetStateOfObject(_currentConveyorID, StateType.ConveyorbeltStateType, out buffer))
            {
                _currentConveyorModel = ConveyorModelBuilder.CreateConveyorModel(_currentConveyorID, _session.StateSync, buffer);
            }
        }

        private void OnRemoveLastSegmentAnswer(ushort requestID, byte[] content, int offset)
        {
            if (_lastRequest != requestID)
                return;

            // A nonzero result byte means a segment was removed, and only then is the sound played
            // at the hologram.
            if (content[offset] > 0)
            {
                MasterAudio.PlaySound3DAtTransformAndForget("Workplace_Table_Deconstruct", _hologram.transform, 1);
            }
        }

        private void OnMaxAddConveyorSegmentsAnswer(ushort requestID, byte[] content, int offset)
        {
            if (_lastRequest != requestID)
                return;

            // The answer byte is the number of segments the server allows in the requested
            // direction, and the line is redrawn from the current start.
            _hologram.UpdateHologramLine(content[offset], _startPosition.Value);
        }


        void ConveyorHologram.IControl.RequestCanStartConveyorAt(short x, short y)
        {
            // The hologram calls this and the other IControl requests; each call replaces
            // _lastRequest.
            _lastRequest = _session.MsgSender.Requests.SendCanStartConveyorRequest(OnCanStartConveyorAnswer, x, y);
        }

        void ConveyorHologram.IControl.RequestStartConveyorAt(short x, short y)
        {
            _lastRequest = _session.MsgSender.Requests.SendStartConveyorBeltRequest(OnStartConveyorAnswer, x, y);
        }

        void ConveyorHologram.IControl.RequestMaxAddConveyorSegmentsRequest(byte direction, ushort distance)
        {
            _lastRequest = _session.MsgSender.Requests.SendMaxAddConveyorSegmentsRequest(OnMaxAddConveyorSegmentsAnswer, _currentConveyorID, direction, distance);
        }

        void ConveyorHologram.IControl.AddConveyorBeltSegments(byte direction, ushort distance)
        {
            // Sent without a callback and without touching _lastRequest; the model changes only
            // when the path state update arrives.
            _session.MsgSender.SendAddConveyorBeltSegments(_currentConveyorID, direction, distance);
        }

        public void RequestRemoveLastConveyorSegment()
        {
            _lastRequest = _session.MsgSender.Requests.SendRemoveLastConveyorSegmentRequest(OnRemoveLastSegmentAnswer, _currentConveyorID);
        }

        int ConveyorHologram.IControl.GetCurrentConveyorLength()
        {
            // With no model yet, the length is reported as 0.
            if (_currentConveyorModel != null)
            {
                return _currentConveyorModel.Points.Length;
            }
            else
            {
                return 0; 
            }
           
        }

        public void SetToExistingConveyor(uint conveyorID)
        {
            // An id of 0 is treated as no conveyor, and nothing changes.
            if (conveyorID > 0)
            {
                //Get last segment and set position to last point
                ByteBuffer buffer;
                _session.StateSync.TryGetStateOfObject(conveyorID, StateType.ConveyorPathStateType, out buffer);

                var conveyorModel = ConveyorModelBuilder.CreateConveyorModel(conveyorID, _session.StateSync, buffer);
                _currentConveyorModel = conveyorModel;
                _currentConveyorID = _currentConveyorModel.ID;

                // As in OnConveyorPathUpdate, the absolute start is the last segment offset plus
                // the conveyor position; setting it means the next Place draws a line instead of
                // starting a conveyor.
                _startPosition = _currentConveyorModel.LastSegmentPosition + _currentConveyorModel.Position;

                _hologram.StartLine(_startPosition.Value);
                
            }
        }
    }
}
