/*
 * Connects movement input to the network sender for as long as this state is active: Activate
 * pushes the input receiver and subscribes the sender to direction changes, and Deactivate undoes
 * both in reverse order.
 */
namespace GalroLio
{
    /// <summary>
    /// Handles the inputs and network communication regarding player movement.
    /// </summary>
    public class PlayerMovement : IState
    {
        public readonly PlayerMovementInput Input;
        public readonly PlayerMovementSender Sender;

        private SessionManager _session;

        public PlayerMovement(SessionManager session)
        {
            _session = session;
            Input = new PlayerMovementInput();
            Sender = new PlayerMovementSender(session);
        }

        public void Activate()
        {
            _session.InputHandler.PushReceiver(Input);
            Input.OnDirectionChanged += Sender.SendMoveDirection;
        }

        public void Deactivate()
        {
            Input.OnDirectionChanged -= Sender.SendMoveDirection;
            _session.InputHandler.PopReceiver(Input);
        }

        public void DoUpdate()
        {
        }
    }
}
