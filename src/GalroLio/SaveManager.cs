/*
 * Remembers the current savegame file name, asks the session to save it and reports success
 * through a callback. It also lists local savegames from the native layer. SaveGame falls back to
 * the last used name and stores any new one. It keeps the callback until an answer with the
 * matching request id arrives. Only one pending callback is held, so a second save replaces the
 * first.
 */
using System.Runtime.InteropServices;

namespace GalroLio
{
	public struct SavegameInfo
	{
		public string Filename;
		public float PlaytimeDays;
		public System.DateTime SaveTime;

		public void SetSaveTimeFromTimestamp(int savegameTimeStamp)
		{
			// The timestamp is seconds since the Unix epoch in UTC; 86400, for example, lands one
			// day after it and is then converted to local time.
			System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			dateTime = dateTime.AddSeconds(savegameTimeStamp).ToLocalTime();
			SaveTime = dateTime;
		}
	}

	public class SaveManager
	{
		public void Initialize(SessionManager session)
		{
			_session = session;
		}

		public void SaveGame(string savegameFile = null, System.Action<bool> saveGameAnswer = null)
		{
			if (string.IsNullOrEmpty(savegameFile))
			{
				if(string.IsNullOrEmpty(Savegame))
				{
					UnityEngine.Debug.LogWarning("tried to save game in empty filename and no savegame exists");
					if(saveGameAnswer != null)
						saveGameAnswer(false);
					return;
				}
				else
				{
					savegameFile = Savegame;
				}
			}

			OnSaveGameAnswer = saveGameAnswer;

			if (savegameFile != Savegame)
			{
				Savegame = savegameFile;
			}
			saveRequestId = _session.MsgSender.Requests.SendSaveGameRequest(OnSaveGameBufferAnswer, savegameFile);
		}

		private void OnSaveGameBufferAnswer(ushort requestID, byte[] content, int offset)
		{
			if (requestID == saveRequestId)
			{
				if (OnSaveGameAnswer != null)
					OnSaveGameAnswer(content[offset] == 1);

				requestID = 0;
				OnSaveGameAnswer = null;
			}
		}

		public bool HasSavegame()
		{
			return !string.IsNullOrEmpty(Savegame);
		}

		public static SavegameInfo[] GetLocalSavegames()
		{
			// The native enumeration must be started before the per-index queries and ended after
			// them; indices run from 0 to the returned count minus one.
			int numSavegames = DLLInterface.StartSavegameEnumeration();
			SavegameInfo[] result = new SavegameInfo[numSavegames];
			for (int i = 0; i < numSavegames; i++)
			{
				result[i].Filename = Marshal.PtrToStringAnsi(DLLInterface.GetSavegameName(i));
				result[i].PlaytimeDays = DLLInterface.GetSavegamePlaytimeDays(i);
				result[i].SetSaveTimeFromTimestamp(DLLInterface.GetSavegameSaveTimePoint(i));
			}
			DLLInterface.EndSavegameEnumeration();
			return result;
		}

		public string Savegame { get; set; }

		private event System.Action<bool> OnSaveGameAnswer;
		private SessionManager _session;
		private ushort saveRequestId;

		public static string FreeplayPrefix = "FRP_";
	}
}
