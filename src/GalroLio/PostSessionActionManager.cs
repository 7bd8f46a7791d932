/*
 * Holds one pending action to run after a session ends. RegisterPostSessionAction overwrites any
 * earlier action and parameter. ExecuteAndDiscardPostSessionAction dispatches on the stored type
 * and then resets it to None. Only OpenCampaignMap and LoadSaveGame do any work; every other value
 * just clears.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio
{
	public class PostSessionActionManager
	{
		public enum ActionType
		{
			None,
			StartTutorial,
			OpenCampaignMap,
			LoadSaveGame
		}

		public PostSessionActionManager(GameRoot root, Dictionary<string, GUI.LevelData> levels)
		{
			_root = root;
			_levelData = levels;
		}

		public bool IsActionSet { get { return _postSessionAction != ActionType.None; } }

		public void RegisterPostSessionAction(ActionType action, BackendThreadManager.StartParams actionParameter)
		{
			_postSessionAction = action;
			_actionParameter = actionParameter;
		}

		public void ExecuteAndDiscardPostSessionAction()
		{
			switch(_postSessionAction)
			{
			case ActionType.OpenCampaignMap:
				OpenCampaignMap();

				break;
			case ActionType.LoadSaveGame:
				LoadSavegame(_actionParameter);
				break;
			}

			_postSessionAction = ActionType.None;
		}

		//Load Savegame
		private void LoadSavegame(BackendThreadManager.StartParams parameters)
		{
			if (parameters != null)
			{
				// Starting the session is deferred to the next frame through ExecutionDelayer. A
				// null parameter only logs a message.
				ExecutionDelayer.Instance.ExecuteNextFrame(() =>
				{
					_root.InitializeSession(global::GalroLio.GUI.MainMenu.StartMode.Singleplayer, parameters, false);
				});
			} else
			{
				Debug.Log("[LoadSavegame]: Invalid session parameters!");
			}
		}
		
		//Campaign
		private void OpenCampaignMap()
		{
			_root.MainMenu.Activate();
			// The campaign map state is set only once the menu reports its environment loaded, not
			// directly after Activate.
			_root.MainMenu.SetOnEnvironmentLoadedCallback(() => _root.MainMenu.SwitchMenuState(GUI.MainMenu.State.CampaignMap));
		}

		private ActionType _postSessionAction = ActionType.None;
		private BackendThreadManager.StartParams _actionParameter;
		private GameRoot _root;
		private Dictionary<string, GUI.LevelData> _levelData;
	}
}
