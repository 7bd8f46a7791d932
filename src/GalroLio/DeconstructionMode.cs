/*
 * Construction sub-mode for removing things by left-clicking them. While active it shows the
 * demolish cursor, receives input actions and listens for mouse-up. A click on a construct plays a
 * sound and asks the server to start deconstructing it. A click on a conveyor belt or conveyor end
 * switches the shared data to conveyor mode for that conveyor. Right-click or Cancel clears the
 * construction mode.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace GalroLio
{
    public class DeconstructionMode: IConstructionMode, IInputReceiver
    {
        private readonly ConstructionModeData _data;
        private readonly SessionManager _session;
        
        public DeconstructionMode(SessionManager session, ConstructionModeData data)
        {
            _data = data;
            _session = session;
        }

        void IState.Activate()
        {
            // Pushed and popped in pairs with Deactivate so the previous cursor comes back.
            GUI.CursorStack.PushCursor(GUI.CursorStack.CursorType.Demolish);
            _session.InputHandler.PushReceiver(this);
            _session.MouseInput.Events.MouseUp += OnMouseUp;
        }

        void IState.Deactivate()
        {
            GUI.CursorStack.PopCursor();
            _session.InputHandler.PopReceiver(this);
            _session.MouseInput.Events.MouseUp -= OnMouseUp;
        }

        private void OnMouseUp(MouseState state)
        {
            // Only a completed left click that landed on a world object and not on the UI counts.
            if(state.ClickButton == MouseButton.Left &&
               state.Click &&
               !state.ClickOnUI &&
               state.ClickOnWorldObject )
            {
                // The clicked collider may belong to a child, so the search goes up to the
                // construct's representation.
                var constructionRep = state.ClickObject.GetComponentInParent<TileTransformStateRepresentation>();
                if (constructionRep == null)
                {
                    return;
                }

                if(_session.IDManager.GetObjectID(constructionRep.gameObject, out var entityID))
                {
                    if (_session.StateSync.HasObjectState(entityID, StateType.ConstructState))
                    {
                        MasterAudio.PlaySound3DAtTransformAndForget("Workplace_Table_Deconstruct", constructionRep.transform);
                        // The mode stays active, so several objects can be deconstructed one after
                        // another.
                        _session.MsgSender.SendStartDeconstructionMessage(entityID);
                        
                    } 
                    else if (_session.StateSync.HasObjectState(entityID, StateType.ConveyorbeltStateType))
                    {
                        // Switching to conveyor mode raises Changed, which replaces this mode with
                        // conveyor placement for this belt.
                        _data.SetConveyorMode(0, entityID);
                    }
                    else if (_session.StateSync.HasObjectState(entityID, StateType.ConveyorEndStateType))
                    {
                        var buffer = _session.StateSync.GetStateOfObject(entityID, StateType.ConveyorEndStateType);
                        // The conveyor end's state is read from its stored buffer to get the
                        // conveyor it belongs to.
                        var conveyorEndState = engineflats.ConveyorEndState.GetRootAsConveyorEndState(buffer);
                        _data.SetConveyorMode(0, conveyorEndState.ConveyorID);
                    }
                }
            }
            else if (state.ClickButton == MouseButton.Right)
            {
                _data.SetNoMode();
            }
        }
        
        void IState.DoUpdate()
        {

        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            if (action == InputAction.Cancel)
            {
                _data.SetNoMode();
                // Consuming Cancel keeps receivers further down from also handling it.
                return true;
            }

            return false;
        }

        void IInputReceiver.HandleStateChange(InputStateData state)
        {
        }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
        }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        {
        }

        bool IInputReceiver.BlocksState(InputState state) => false;
    }
}
