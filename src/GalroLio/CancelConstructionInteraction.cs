/*
 * Lets the player back out of construction: releasing the right mouse button steps back from
 * moving an entity to picking one, or otherwise leaves construction, while a Cancel action always
 * leaves it.
 */
namespace GalroLio
{
    public class CancelConstructionInteraction : IInputReceiver
    {
        private readonly ConstructionModeData _data;

        public CancelConstructionInteraction(ConstructionModeData data)
        {
            _data = data;
        }

        public void OnMouseUp(MouseState state)
        {
            if (state.ClickButton == MouseButton.Right)
            {
                // While an entity is being moved, a right click returns to picking an entity
                // rather than leaving construction.
                if (_data.IsMovingEntity)
                {
                    _data.SetPickEntityForMove();
                }
                else
                {
                    _data.SetNoMode();
                }
            }
        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            if (action != InputAction.Cancel)
            {
                return false;
            }
            
            // Unlike the right click, Cancel skips the step back from moving and exits
            // construction directly.
            _data.SetNoMode();
            return true;
        }

        void IInputReceiver.HandleStateChange(InputStateData state) { }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason) { }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason) { }

        bool IInputReceiver.BlocksState(InputState state) => false;
    }
}
