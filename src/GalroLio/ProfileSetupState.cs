/*
 * Game state that sends the locally stored player profile to the session as messages and then
 * switches straight to WaitForPlayer. It scans the Scenario states, and if any of them blocks
 * company branding, the company message is skipped. The character's name and look and the pet's
 * template, behaviour and visibility are sent in every case. The pet's name is sent only when a
 * PetOwner state exists for the player.
 */
using engineflats;

namespace GalroLio
{
	public class ProfileSetupState : IGameState
	{
		public ProfileSetupState(SessionManager session)
		{
			_session = session;
		}

		void IGameState.Activate()
		{
			ApplyPlayerProfileData();
			// The switch happens inside Activate right after sending, so this state's DoUpdate
			// never has work to do.
			_session.GameState.SwitchState(_session.GameState.WaitForPlayer);
		}

		void IGameState.Deactivate()
		{
		}

		void IGameState.DoUpdate()
		{
		}

		private void ApplyPlayerProfileData()
		{
			bool brandingBlockedScenario = false;
			{
				var scenarioStates = _session.StateSync.GetStatesOfType(StateType.Scenario);
				// The scan stops at the first scenario with branding blocked; if there are no
				// scenario states, the company is sent.
				foreach (var scenarioState in scenarioStates.States)
				{
					ScenarioState scenario = ScenarioState.GetRootAsScenarioState(scenarioState.Value);
					if (scenario.CompanyBrandingBlocked)
					{
						brandingBlockedScenario = true;
						break;
					}
				}
			}

			if (!brandingBlockedScenario)
			{
				// Missing profile keys fall back to the given defaults. Each int is cut to a byte
				// by the cast, so a stored 300 becomes 44.
				string companyName = ProfileHelper.GetStringValue("companyname", "???");
				byte logoShape = (byte)ProfileHelper.GetIntValue("logoshape", 0);
				byte logoColor = (byte)ProfileHelper.GetIntValue("logocolor", 0);
				byte logoBgShape = (byte)ProfileHelper.GetIntValue("logobgshape", 0);
				byte logoBgColor = (byte)ProfileHelper.GetIntValue("logobgcolor", 1);
				byte textColor = (byte)ProfileHelper.GetIntValue("companytextcolor", 0);
				byte textAlign = (byte)ProfileHelper.GetIntValue("companytextalign", 0);

				_session.MsgSender.SendSetPlayerCompanyMessage(companyName,
															   logoShape,
															   logoColor,
															   logoBgShape,
															   logoBgColor,
															   textColor,
															   textAlign);
			}

			string charName = ProfileHelper.GetStringValue("charname", "???");
			byte charBody = (byte)ProfileHelper.GetIntValue("charbody", 0);
			ushort[] charLook = ProfileHelper.GetUshortArray("charlook");
			ushort[] charColors = ProfileHelper.GetUshortArray("charcolors");

			string petTemplate = ProfileHelper.GetStringValue("pet", "pets/lumo");
			string petName = ProfileHelper.GetStringValue("petname", "???");
			PetBehaviourState petBehavior = (PetBehaviourState)(byte)ProfileHelper.GetIntValue("petbehaviour", 0);
			bool petVisible = ProfileHelper.GetBoolValue("petvisible", false);

			_session.MsgSender.SendSetNameMessage(_session.Player.ID, charName);
			// charColors must hold at least three entries, and they are passed in the order 1, 0,
			// 2 rather than in stored order.
			_session.MsgSender.SendSetPlayerCharacterLookMessage(charBody,
																 charLook,
																 (byte)charColors[1],
																 (byte)charColors[0],
																 (byte)charColors[2]);
			_session.MsgSender.SendSetPlayerPetStateMessage(petTemplate, petBehavior, petVisible);

			FlatBuffers.ByteBuffer ownerData;
			// The pet is a separate entity, named through the PetOwner state's PetEntity id;
			// without that state, no pet name is sent.
			if (_session.StateSync.TryGetStateOfObject(_session.Player.ID, StateType.PetOwnerStateType, out ownerData))
			{
				PetOwnerState ownerState = PetOwnerState.GetRootAsPetOwnerState(ownerData);
				_session.MsgSender.SendSetNameMessage(ownerState.PetEntity, petName);
			}
		}

		private GUI.CompanyBrandingPanel _companyPanel;
		private SessionManager _session;
		private byte _windowHandle;
		private UnityEngine.GameObject _companyNameplate;
	}
}
