/*
 * Keeps a CharacterLookRepresentation per object with CharacterLook state, wired to StateSync
 * callbacks, and sends look changes for the player. Creation adds the representation plus an
 * interactable tooltip to the object's GameObject; updates are checked part by part against the
 * asset database before being applied; deletion drops the entry. SetCharacterLook goes the other
 * way, sending the chosen model, parts and colours through the message sender.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using engineflats;
using FlatBuffers;
using GalroLio.GUI;
using UnityEngine;

namespace GalroLio
{
	public class CharacterLookManager
	{
		private Dictionary<uint, CharacterLookRepresentation> _characterLooks;

		private SessionManager _session;

		private int _stateLogID = -1;

		public void Initialize(SessionManager session, int stateLogID)
		{
			_characterLooks = new Dictionary<uint, CharacterLookRepresentation>();
			_session = session;
			_session.StateSync.RegisterStateCreatedCallback(StateType.CharacterLook, CreateNewRepresentation);
			_session.StateSync.RegisterStateUpdateCallback(StateType.CharacterLook, OnCharacterLookStateUpdate);
			_session.StateSync.RegisterStateDeletedCallback(StateType.CharacterLook, OnCharacterLookDeleted);
			_stateLogID = stateLogID;
		}

		private void OnCharacterLookStateUpdate(uint objectId, ByteBuffer stateBuf)
		{
			CharacterLookState state = CharacterLookState.GetRootAsCharacterLookState(stateBuf);

			for (int i = 0; i < state.CharacterLookPartsLength; i++)
			{
				// One unknown part id rejects the whole update: the method returns before anything
				// is applied or logged.
				if (_session.AssetDB.GetCharacterLookPart(state.CharacterLookParts(i)) == null)
				{
					Debug.LogWarning($"object {objectId} has invalid part {state.CharacterLookParts(i)}");
					return;
				}
			}

			// Throws KeyNotFoundException if the created callback has not run for this id; there
			// is no catch in this method.
			_characterLooks[objectId].UpdateLookState(state);
			LogStateRX(state, objectId);
		}

		private void OnCharacterLookDeleted(uint objID)
		{
			_characterLooks.Remove(objID);
		}

		private void CreateNewRepresentation(uint id)
		{
			_characterLooks[id] = _session.IDManager.GetOrCreateObject(id).AddComponent<CharacterLookRepresentation>();
			_characterLooks[id].Initialize(id, _session.AssetDB);
			
			// Every character look object also gets a tooltip, initialized with the session and
			// the same id.
			InteractableCharacterGUITooltip tooltip = _characterLooks[id].gameObject.AddComponent<InteractableCharacterGUITooltip>();
			tooltip.Initialize(_session, id);
		}

		public void SetCharacterLook(uint characterModel, ushort[] lookParts, ushort[] colorStyles)
		{
			// Null keeps the player's colours from the profile; otherwise colorStyles needs at least
			// three entries, sent in order 1, 0, 2; values are truncated to bytes.
			colorStyles = colorStyles ?? ProfileHelper.GetUshortArray("charcolors");
			// characterModel is also cut to a byte, so 256 would be sent as 0.
			_session.MsgSender.SendSetPlayerCharacterLookMessage((byte)characterModel, lookParts, (byte)colorStyles[1], (byte)colorStyles[0], (byte)colorStyles[2]);
			LogStateTX(characterModel, lookParts);
		}

		#region Logging

		private void LogStateRX(CharacterLookState state, uint objectID)
		{
			if (_stateLogID >= 0)
			{
				string parts = String.Empty;
				for (int i = 0; i < state.CharacterLookPartsLength; i++)
				{
					if (i > 0)
					{
						parts += ", ";
					}
					// Builds a comma list, e.g. parts 3, 7 and 12 give "3, 7, 12".
					parts += state.CharacterLookParts(i);
				}
				FileLogger.Log(LogMessageType.RX, $"STATE: CharacterLookState: objID={objectID}, bodyType={state.CharacterType}, lookParts=[{parts}]", _stateLogID);
			}
		}

		private void LogStateTX(uint characterModel, ushort[] lookParts)
		{
			if (_stateLogID >= 0)
			{
				string parts = String.Empty;
				for (int i = 0; i < lookParts.Length; i++)
				{
					if (i > 0)
					{
						parts += ", ";
					}
					parts += lookParts[i];
				}
				FileLogger.Log(LogMessageType.TX, $"STATE: SetCharacterLook: bodyType={characterModel}, lookParts=[{parts}]", _stateLogID);
			}
		}
		#endregion

		public CharacterLookRepresentation GetCharacterLook(uint charId) {
			// Throws KeyNotFoundException for an id with no representation.
			return _characterLooks[charId];
		}
	}
}
