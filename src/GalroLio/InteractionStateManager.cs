/*
 * Owns the interaction states and the state machine that switches among them. The constructor
 * builds the machine and six states, passing each the session and, for General and EditLogistics,
 * the game state too. Activate must run before Change. Until then, Change logs a warning and
 * leaves the machine as it is. Activate and Deactivate switch the machine directly, and Deactivate
 * switches it to no state. DoUpdate forwards the per-frame tick to the current state through the
 * machine.
 */
using UnityEngine;
using GalroLio.GUI;

namespace GalroLio
{
    public class InteractionStateManager
    {
        public GeneralInteractionState General { get; private set; }
        public ConstructionInteractionState Construction { get; private set; }
        public ObjectPlacementInteractionState ObjectPlacement { get; private set; }
        public ChooseObjectInteractionState ChooseObject { get; private set; }
        public EditWorkplaceInteractionState EditWorkplace { get; private set; }
        public LogisticsInteractionState EditLogistics { get; private set; }

        public StateMachine<IInteractionState> States { get; private set; }

        private bool _active;

        public InteractionStateManager(SessionManager session, MainGameState gameState)
        {
            States = new StateMachine<IInteractionState>();

            General = new GeneralInteractionState();
            // General is the only state set up through a separate Initialize call rather than
            // through its constructor.
            General.Initialize(session, gameState);

            Construction = new ConstructionInteractionState(session);
            ObjectPlacement = new ObjectPlacementInteractionState(session);
            ChooseObject = new ChooseObjectInteractionState(session);
            EditWorkplace = new EditWorkplaceInteractionState(session);
            EditLogistics = new LogisticsInteractionState(session, gameState);
        }

        public void Activate(IInteractionState initialState)
        {
            States.Change(initialState);
            _active = true;
        }

        public void Deactivate()
        {
            States.Change(null);
            _active = false;
        }

        public void Change(IInteractionState state)
        {
            // The flag is set only by Activate and cleared by Deactivate, so changes requested
            // before activation or after deactivation are dropped with a warning.
            if (!_active)
            {
                Debug.LogWarningFormat("Tried to change the interactionstate to {0} before interactionstatemanager was active", state.GetType().Name);
                return;
            }

            States.Change(state);
        }

        public void DoUpdate()
        {
            States.DoUpdate();
        }

        private class StateController : IStateControl
        {
            public StateController(InteractionStateManager manager, IInteractionState defaultState)
            {
                _manager = manager;
                _defaultState = defaultState;
            }

            /// <summary>
            /// Cancelling goes straight to the machine, skipping the active check in Change, and
            /// always falls back to the default state given at construction.
            /// </summary>
            void IStateControl.CancelState()
            {
                _manager.States.Change(_defaultState);
            }

            private readonly InteractionStateManager _manager;
            private readonly IInteractionState _defaultState;
        }
    }

}
