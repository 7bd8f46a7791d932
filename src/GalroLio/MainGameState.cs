/*
 * Builds and runs the main in-game state. The constructor creates the player watchers, movement,
 * inventory interactions, the interaction state manager and a list of substates. Activate creates
 * the HUD controllers and panels the first time it runs and then activates them; later calls reuse
 * the same controllers, because each is created only while its field is null. Deactivate pops the
 * input receivers in the reverse of the order Activate pushed them. DoUpdate uses _statusbar, so
 * Activate must run before the first DoUpdate, and the public Open and visibility methods forward
 * to these controllers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using engine = engineflats;

using System;

namespace GalroLio
{
public class InventoryInteractions
{
	public readonly InventoryTransactions Transactions;
	public readonly OpenInventoryTracker OpenInventories;

	/// <summary>
	/// Transactions works on the stack of the inventory tracker created just above, so
	/// OpenInventories must be built first.
	/// </summary>
	public InventoryInteractions(SessionManager session, PlayerHandState playerHand)
	{
		this.OpenInventories = new OpenInventoryTracker(session.InventoryStateManager);

		var transactionsController = new InventoryTransactionsController(session.MsgSender);
		this.Transactions = new InventoryTransactions(transactionsController, playerHand, this.OpenInventories.Stack);
		// Each successful transfer plays the item-drop sound.
		Transactions.InventoryTransferSuccessful += TransferSuccessful;
	}

	private void TransferSuccessful()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("UI_Items_Drop");
	}
}

public class MainGameState : IGameState
{
	private readonly SessionManager _session;

	public InteractionStateManager InteractionState { get; private set; }
	public InventoryInteractions InventoryInteractions { get; private set; }
	public PlayerWatcher PlayerWatcher { get; private set; }
	public PlayerMovement PlayerMovement { get; private set; }
	public PlayerHandStateWatcher PlayerHand { get; private set; }

	private PlayerInventoryBarSetup  _playerInventoryBar;
	private GUI.NotificationPanelController _notifications;
	private GUI.StatusbarController _statusbar;
	private GUI.MilestonesPanelControl _milestoneBar;
	private GUI.ResearchButtonControl _researchButton;
	private GUI.MarketButtonControl _marketButton;
	private GUI.ManualButtonControl _manualButton;
	private GUI.ChallengePanelControl _challenges;
	private WindowCloserInputHandler _windowCloser;
	private HelpSystemInputHandler _helpSystemHandler;

	/// <summary>
	/// Substates are activated, updated and deactivated together through the StateList.
	/// </summary>
	private StateList _substates = new StateList();

	public MainGameState(SessionManager session)
	{
		this._session = session;

		this.PlayerHand = new PlayerHandStateWatcher(_session.StateSync, _session.PlayerData);
		this.PlayerMovement = new PlayerMovement(session);
		this.PlayerWatcher = new PlayerWatcher(session.StateSync, session);
		this.InventoryInteractions = new InventoryInteractions(session, PlayerHand.Hand);
		// The interaction state manager receives this partly built state; PlayerHand,
		// PlayerMovement, PlayerWatcher and InventoryInteractions are already set at this point.
		this.InteractionState = new InteractionStateManager(_session, this);

		_playerInventoryBar = new PlayerInventoryBarSetup(session, InventoryInteractions);
		_windowCloser = new WindowCloserInputHandler(session.WindowManager.MainWindowGroup);
		_helpSystemHandler = new HelpSystemInputHandler(session.GoodCompanion);

		// The substate list reuses the PlayerMovement and PlayerWatcher instances exposed as
		// properties, so the list drives them rather than separate calls.
		_substates.Add(
			new ChatInteractions(session),
			new TogglePauseInput(session),
			PlayerMovement,
			PlayerWatcher,
			new PlayerHandSlotDisplay(session, PlayerHand.Hand),
			new PlayerHandSlotSounds(PlayerHand.Hand),
			new ObjectPlacementInteractionWatcher(InteractionState, _session.StateSync, PlayerHand.Hand),
		    new ConstructionInteractionWatcher(InteractionState)
		);
	}

	void IGameState.Activate()
	{
		if (_statusbar == null)
		{
			var statusbar = GameObject.Instantiate(_session.GUIElements.Misc.Get<GUI.Statusbar>(0), _session.WindowManager.MainWindowGroup.transform, false);
			_statusbar = new GUI.StatusbarController(_session, statusbar);
		}

		// The level type is read from the LevelIdentifier state stored on object id 1; without
		// that state, neither the milestone panel nor the challenge panel is created.
		if (_session.StateSync.TryGetStateOfObject(1, StateType.LevelIdentifierStateType, out FlatBuffers.ByteBuffer levelIdentifierBuffer))
		{
			var levelIdentifier = engineflats.LevelIdentifier.GetRootAsLevelIdentifier(levelIdentifierBuffer);
			// Campaign levels get the milestone panel and challenge levels get the challenge
			// panel, each created at most once because of the null check.
			if (levelIdentifier.Type == engineflats.LevelType.Campaign && _milestoneBar == null)
			{
				var milestonePanel = _session.WindowManager.OpenWindowWithPanel<GUI.MilestonesPanel>(_session.GUIElements.Panels.Get<GUI.MilestonesPanel>(0), out byte id);
				_milestoneBar = new GUI.MilestonesPanelControl(_session, milestonePanel);
				var window = _session.WindowManager.GetWindow(id);
				window.SetTitle(milestonePanel.GetPanelName());
			}

			if(levelIdentifier.Type == engineflats.LevelType.Challenge && _challenges == null)
			{
				var challengeWindow = _session.WindowManager.OpenWindowWithPanel<GUI.ChallengePanel>(_session.GUIElements.Panels.Get<GUI.ChallengePanel>(0), out byte id);
				_challenges = new GUI.ChallengePanelControl(_session, challengeWindow);
			}
		}

		if (_researchButton == null)
		{
			var researchButton = GameObject.Instantiate(_session.GUIElements.Misc.Get<GUI.ResearchButton>(0), _session.WindowManager.MainWindowGroup.transform, false);
			_researchButton = new GUI.ResearchButtonControl(_session, researchButton);
		}

		if (_marketButton == null)
		{
			var marketButton = GameObject.Instantiate(_session.GUIElements.Misc.Get<GUI.MarketButton>(0), _session.WindowManager.MainWindowGroup.transform, false);
			_marketButton = new GUI.MarketButtonControl(_session, marketButton);
		}

		if (_manualButton == null)
		{
			var manualButton = GameObject.Instantiate(_session.GUIElements.Misc.Get<GUI.ManualButton>(0), _session.WindowManager.MainWindowGroup.transform, false);
			_manualButton = new GUI.ManualButtonControl(_session, manualButton);
		}

		if (_notifications == null)
		{
			var notificationResourcesWindow = _session.WindowManager.OpenWindowWithPanel<GUI.NotificationPanel>(_session.GUIElements.Panels.Get<GUI.NotificationPanel>(0), out byte id);
			_notifications = new GUI.NotificationPanelController(_session, notificationResourcesWindow);
			var window = _session.WindowManager.GetWindow(id);
			window.SetTitle(notificationResourcesWindow.GetPanelName());
		}

		// The follow camera is pointed at the player object on every activation.
		_session.FollowCameraSetup.SetTargetObject(_session.Player.Object.transform);

		// The window closer is pushed before the help handler, and Deactivate pops the help
		// handler first, keeping push and pop in reverse order.
		_session.InputHandler.PushReceiver(_windowCloser);
		_session.InputHandler.PushReceiver(_helpSystemHandler);

		_statusbar.GUI.Activate();
		_playerInventoryBar.Activate();
		_researchButton.GUI.Activate();
		_marketButton.GUI.Activate();
		_manualButton.GUI.Activate();
		_substates.Activate();

		// Interaction states start after the substates, with General as the first state.
		InteractionState.Activate(InteractionState.General);

		// UI gating is initialized last, once the research button, market button and status bar
		// controllers exist; SetUIGating below needs all three.
		_session.UIGating.Initialize(_session);
	}

	void IGameState.Deactivate()
	{
		// The interaction state stops before the substates, the reverse of Activate, and the
		// controllers are kept for the next Activate.
		InteractionState.Deactivate();
		_substates.Deactivate();
		_statusbar.GUI.Deactivate();
		// The milestone panel exists only on campaign levels, hence the null check.
		if(_milestoneBar != null)
			_milestoneBar.Panel.Deactivate();
		_researchButton.GUI.Deactivate();
		_marketButton.GUI.Deactivate();
		_manualButton.GUI.Deactivate();

		_session.InputHandler.PopReceiver(_helpSystemHandler);
		_session.InputHandler.PopReceiver(_windowCloser);
	}

	void IGameState.DoUpdate()
	{
		// Each frame runs the substates first, then the interaction state, then the status bar.
		_substates.DoUpdate();
		this.InteractionState.DoUpdate();
		_statusbar.DoUpdate();
	}

	public void OpenConstructionPanel()
	{
		_statusbar.OpenConstructionWindowExternally();
	}

	public void OpenLogisticsModePanel()
	{
		_statusbar.OpenLogisticsEditWindowExternally();
	}

	/// <summary>
	/// Open a specific employee panel, SELECTING WHICH EMPLOYEE to show
	/// </summary>
	/// <param name="employeeID"></param>
	public void OpenEmployeePanel(uint employeeID)
	{
		_statusbar.OpenEmployeeWindowExternally(employeeID);
	}

	public void OpenPersonnelPanel()
	{
		_statusbar.OpenPersonnelWindow();
	}

	public void OpenSuccessDossier()
	{
		_statusbar.OpenSuccessDossierWindowExternally();
	}

	public void OpenBalancePanel()
	{
		_statusbar.OpenBalanceWindowExternally();
	}

	public void OpenResearchWindow(bool dontCloseWhenOpen = false)
	{
		// Calls the research button's toggle and passes dontCloseWhenOpen through.
		_researchButton.ToggleResearchWindowExternally(dontCloseWhenOpen);
	}

	public void OpenMarketWindow(uint withProductTypeID)
	{
		_marketButton.OpenMarketWindowExternally();
	}

	public void OpenManualWindow()
	{
		_manualButton.OpenManualWindowExternally();
	}

	public void OpenMilestonePanel()
	{
		if(_milestoneBar != null)
		{
			_milestoneBar.ExpandPanel();
		}
	}

	/// <summary>
	/// Shows or hides each HUD controller and the whole main window group; the milestone and
	/// challenge controllers are skipped when the level did not create them.
	/// </summary>
	public void SetGUIVisibility(bool visible)
	{
		_statusbar.SetVisibility(visible);
		_playerInventoryBar.SetVisibility(visible);
		_manualButton.SetVisibility(visible);
		_marketButton.SetVisibility(visible);
		_researchButton.SetVisibility(visible);
		if(_milestoneBar != null)
			_milestoneBar.SetVisibility(visible);
		if(_challenges != null)
			_challenges.SetVisibility(visible);
		_session.WindowManager.MainWindowGroup.gameObject.SetActive(visible);
	}

	public void ToggleGUIVisibility()
	{
		// The status bar's GUIVisible flag is taken as the current visibility of the whole GUI.
		SetGUIVisibility(!_statusbar.GUIVisible);
	}

	public void SetUIGating(UIGatingManager.State gatingState)
	{
		// The same gating state goes to the research button, the market button and the status bar.
		_researchButton.SetGating(gatingState);
		_marketButton.SetGating(gatingState);
		_statusbar.SetGating(gatingState);
	}
}
}
