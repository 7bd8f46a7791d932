/*
 * Default interaction state that bundles hover highlighting, object and context interactions,
 * character highlighting, mouse movement and proximity interaction. Initialize must run before
 * activation. It builds the context handler and the open-panel interaction before the object and
 * proximity handlers that receive them. Activation starts the parts in one order and deactivation
 * stops them in reverse, so the context handler's input receiver is pushed first and popped last.
 */
namespace GalroLio
{
	public class GeneralInteractionState : IInteractionState
	{
		private InteractionHighlightTracker _interactionHighlight;
		private ObjectInteractionHandler _objectInteractions;
		private ContextInteractionHandler _contextInteractions;
		private CharacterHighlightTracker _characterHighlight;
		private MouseMovementHandler _mouseMovement;
		private ProximityInteractionHandler _proximityInteraction;

		public OpenObjectPanelInteraction OpenPanelInteractions { get; private set; }

		public void Initialize(SessionManager session, MainGameState gameState)
		{
			_interactionHighlight = new InteractionHighlightTracker();
			_interactionHighlight.Initialize(session);
			
			_contextInteractions = new ContextInteractionHandler(session);
			OpenPanelInteractions = new OpenObjectPanelInteraction(session, gameState.InventoryInteractions);
			_objectInteractions = new ObjectInteractionHandler(session, gameState.InventoryInteractions, OpenPanelInteractions,_contextInteractions);
			_characterHighlight = new CharacterHighlightTracker(session);
			_mouseMovement = new MouseMovementHandler(gameState.PlayerMovement,session);
			_proximityInteraction = new ProximityInteractionHandler(session, OpenPanelInteractions);
		}

		void IState.Activate()
		{
			_contextInteractions.Activate();
			_interactionHighlight.Activate();
			_objectInteractions.Activate();
			_characterHighlight.Activate();
			_mouseMovement.Activate();
			_proximityInteraction.Activate();
		}

		void IState.Deactivate()
		{
			_proximityInteraction.Deactivate();
			_mouseMovement.Deactivate();
			_characterHighlight.Deactivate();
			_objectInteractions.Deactivate();
			_interactionHighlight.Deactivate();
			_contextInteractions.Deactivate();
		}

		/// <summary>
		/// The object interaction handler gets no per-frame update from this state.
		/// </summary>
		void IState.DoUpdate()
		{
			_proximityInteraction.DoUpdate();
			_mouseMovement.DoUpdate();
			_interactionHighlight.DoUpdate();
			_characterHighlight.DoUpdate();
			_contextInteractions.DoUpdate();
		}
	}
}
