// Stand-in for the game's native backend (DLLInterface): the handlers that libDLLInterface.so forwards its entry points to.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BackendStandIn
{
    /// <summary>
    /// One handler per entry point, with the C signature that src/DLLInterface.cs marshals (bool as a 4-byte int,
    /// strings as UTF-8 char*). A returned char* stays valid until the next call of the same function.
    /// </summary>
    static unsafe class NativeHandlers
    {
        [DllImport("DLLInterface")]
        static extern void RegisterHandlers(IntPtr* table, int count);

        const int English = 0;

        static IntPtr _received;
        static IntPtr _profileValue;
        static IntPtr _highscoreName;
        static IntPtr[] _savegameNames = new IntPtr[0];
        static readonly Dictionary<string, IntPtr> _httpAnswers = new Dictionary<string, IntPtr>();

        /// <summary>
        /// The table's order is the order of the handler slots in DLLInterface.c.
        /// </summary>
        public static void Register()
        {
            IntPtr[] table =
            {
                (IntPtr)(delegate* unmanaged<byte*, int, byte*, int, int, void>)&StartBackend,
                (IntPtr)(delegate* unmanaged<void>)&CloseBackend,
                (IntPtr)(delegate* unmanaged<void>)&LocalPlayerConnect,
                (IntPtr)(delegate* unmanaged<void>)&LocalPlayerDisconnect,
                (IntPtr)(delegate* unmanaged<byte*, int, void>)&SendToBackend,
                (IntPtr)(delegate* unmanaged<byte**, int*, void>)&ReceiveFromBackend,
                (IntPtr)(delegate* unmanaged<byte*, IntPtr>)&HandleLocalHttpRequest,
                (IntPtr)(delegate* unmanaged<int>)&InitializePlatform,
                (IntPtr)(delegate* unmanaged<void>)&UpdatePlatform,
                (IntPtr)(delegate* unmanaged<void>)&ShutdownPlatform,
                (IntPtr)(delegate* unmanaged<int>)&StartSavegameEnumeration,
                (IntPtr)(delegate* unmanaged<int, IntPtr>)&GetSavegameName,
                (IntPtr)(delegate* unmanaged<int, float>)&GetSavegamePlaytimeDays,
                (IntPtr)(delegate* unmanaged<int, int>)&GetSavegameSaveTimePoint,
                (IntPtr)(delegate* unmanaged<void>)&EndSavegameEnumeration,
                (IntPtr)(delegate* unmanaged<byte*, int>)&DeleteSavegame,
                (IntPtr)(delegate* unmanaged<byte*, int>)&SavegameExists,
                (IntPtr)(delegate* unmanaged<int>)&GetPlatformLanguage,
                (IntPtr)(delegate* unmanaged<int>)&IsHighscoreBusy,
                (IntPtr)(delegate* unmanaged<byte*, int, void>)&UseHighscoreTable,
                (IntPtr)(delegate* unmanaged<int>)&GetTotalNumberOfEntries,
                (IntPtr)(delegate* unmanaged<int, int, int>)&DownloadEntries,
                (IntPtr)(delegate* unmanaged<int>)&NumberOfDownloadedEntries,
                (IntPtr)(delegate* unmanaged<int, int>)&GetHighscoreEntryRank,
                (IntPtr)(delegate* unmanaged<int, int>)&GetHighscoreEntryScore,
                (IntPtr)(delegate* unmanaged<int, int>)&IsHighscoreEntryCurrentPlayer,
                (IntPtr)(delegate* unmanaged<int, IntPtr>)&GetHighscoreEntryName,
                (IntPtr)(delegate* unmanaged<int, IntPtr>)&GetHighscoreEntryImage,
                (IntPtr)(delegate* unmanaged<int, void>)&ActivateProfile,
                (IntPtr)(delegate* unmanaged<int, void>)&RemoveProfile,
                (IntPtr)(delegate* unmanaged<void>)&SaveActiveProfile,
                (IntPtr)(delegate* unmanaged<int>)&GetActiveProfile,
                (IntPtr)(delegate* unmanaged<int, int>)&HasProfile,
                (IntPtr)(delegate* unmanaged<byte*, byte*, int>)&SetProfileValue,
                (IntPtr)(delegate* unmanaged<byte*, byte*, IntPtr>)&GetProfileValue,
                (IntPtr)(delegate* unmanaged<byte*, int>)&HasProfileValue,
                (IntPtr)(delegate* unmanaged<int>)&HasPreorderDLC
            };
            fixed (IntPtr* first = table)
            {
                RegisterHandlers(first, table.Length);
            }
        }

        static string ToString(byte* text)
        {
            return Marshal.PtrToStringUTF8((IntPtr)text);
        }

        static int ToInt(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// Replaces the string kept in holder, freeing the one before.
        /// </summary>
        static IntPtr Keep(ref IntPtr holder, string text)
        {
            Marshal.FreeCoTaskMem(holder);
            holder = Marshal.StringToCoTaskMemUTF8(text);
            return holder;
        }

        // lifecycle and traffic: the game server

        [UnmanagedCallersOnly]
        static void StartBackend(byte* savegame, int singleSave, byte* mod, int remote, int load)
        {
            Backend.Server.StartBackend(ToString(savegame), singleSave != 0, ToString(mod), remote != 0, load != 0);
        }

        [UnmanagedCallersOnly]
        static void CloseBackend()
        {
            Backend.Server.CloseBackend();
        }

        [UnmanagedCallersOnly]
        static void LocalPlayerConnect()
        {
            Backend.Server.LocalPlayerConnect();
        }

        [UnmanagedCallersOnly]
        static void LocalPlayerDisconnect()
        {
            Backend.Server.LocalPlayerDisconnect();
        }

        [UnmanagedCallersOnly]
        static void SendToBackend(byte* messages, int size)
        {
            Backend.Server.SendToBackend(new ReadOnlySpan<byte>(messages, size).ToArray());
        }

        [UnmanagedCallersOnly]
        static void ReceiveFromBackend(byte** buffer, int* size)
        {
            byte[] frames = Backend.Server.ReceiveFromBackend();
            Marshal.FreeHGlobal(_received);
            _received = IntPtr.Zero;
            if (frames != null && frames.Length > 0)
            {
                _received = Marshal.AllocHGlobal(frames.Length);
                Marshal.Copy(frames, 0, _received, frames.Length);
            }
            *buffer = (byte*)_received;
            *size = frames == null ? 0 : frames.Length;
        }

        [UnmanagedCallersOnly]
        static IntPtr HandleLocalHttpRequest(byte* url)
        {
            string answer = Statistics.Answer(GameServer.Local, ToString(url));
            if (answer == null)
            {
                return IntPtr.Zero;
            }
            lock (_httpAnswers)
            {
                IntPtr text;
                if (!_httpAnswers.TryGetValue(answer, out text))
                {
                    text = Marshal.StringToCoTaskMemUTF8(answer);
                    _httpAnswers[answer] = text;
                }
                return text;
            }
        }

        // platform

        [UnmanagedCallersOnly]
        static int InitializePlatform()
        {
            return 1;
        }

        [UnmanagedCallersOnly]
        static void UpdatePlatform()
        {
        }

        [UnmanagedCallersOnly]
        static void ShutdownPlatform()
        {
        }

        [UnmanagedCallersOnly]
        static int GetPlatformLanguage()
        {
            return English;
        }

        // savegames

        [UnmanagedCallersOnly]
        static int StartSavegameEnumeration()
        {
            FreeSavegameNames();
            int count = Savegames.StartEnumeration();
            _savegameNames = new IntPtr[count];
            for (int i = 0; i < count; i++)
            {
                _savegameNames[i] = Marshal.StringToCoTaskMemUTF8(Savegames.Listed(i).Name);
            }
            return count;
        }

        [UnmanagedCallersOnly]
        static IntPtr GetSavegameName(int index)
        {
            return index >= 0 && index < _savegameNames.Length ? _savegameNames[index] : IntPtr.Zero;
        }

        [UnmanagedCallersOnly]
        static float GetSavegamePlaytimeDays(int index)
        {
            Savegames.Savegame savegame = Savegames.Listed(index);
            return savegame == null ? 0f : savegame.PlaytimeDays;
        }

        [UnmanagedCallersOnly]
        static int GetSavegameSaveTimePoint(int index)
        {
            Savegames.Savegame savegame = Savegames.Listed(index);
            return savegame == null ? 0 : (int)savegame.SaveTime;
        }

        [UnmanagedCallersOnly]
        static void EndSavegameEnumeration()
        {
            Savegames.EndEnumeration();
            FreeSavegameNames();
        }

        static void FreeSavegameNames()
        {
            foreach (IntPtr name in _savegameNames)
            {
                Marshal.FreeCoTaskMem(name);
            }
            _savegameNames = new IntPtr[0];
        }

        [UnmanagedCallersOnly]
        static int DeleteSavegame(byte* filename)
        {
            return ToInt(Savegames.Delete(ToString(filename)));
        }

        [UnmanagedCallersOnly]
        static int SavegameExists(byte* name)
        {
            return ToInt(Savegames.Exists(ToString(name)));
        }

        // highscores: the tables of highscores.txt

        [UnmanagedCallersOnly]
        static int IsHighscoreBusy()
        {
            return 0;
        }

        [UnmanagedCallersOnly]
        static void UseHighscoreTable(byte* highscoreTableName, int requestType)
        {
            Highscores.Use(ToString(highscoreTableName), requestType);
        }

        [UnmanagedCallersOnly]
        static int GetTotalNumberOfEntries()
        {
            return Highscores.Total;
        }

        [UnmanagedCallersOnly]
        static int DownloadEntries(int fromPlace, int toPlace)
        {
            Highscores.Download(fromPlace, toPlace);
            return 1;
        }

        [UnmanagedCallersOnly]
        static int NumberOfDownloadedEntries()
        {
            return Highscores.Downloaded.Count;
        }

        [UnmanagedCallersOnly]
        static int GetHighscoreEntryRank(int index)
        {
            return Highscores.Downloaded[index].Rank;
        }

        [UnmanagedCallersOnly]
        static int GetHighscoreEntryScore(int index)
        {
            return Highscores.Downloaded[index].Score;
        }

        [UnmanagedCallersOnly]
        static int IsHighscoreEntryCurrentPlayer(int index)
        {
            return ToInt(Highscores.Downloaded[index].Player);
        }

        [UnmanagedCallersOnly]
        static IntPtr GetHighscoreEntryName(int index)
        {
            return Keep(ref _highscoreName, Highscores.Downloaded[index].Name);
        }

        /// <summary>
        /// The platform has no profile pictures.
        /// </summary>
        [UnmanagedCallersOnly]
        static IntPtr GetHighscoreEntryImage(int index)
        {
            return IntPtr.Zero;
        }

        // profiles

        [UnmanagedCallersOnly]
        static void ActivateProfile(int profileIndex)
        {
            Profiles.Activate(profileIndex);
        }

        [UnmanagedCallersOnly]
        static void RemoveProfile(int profileIndex)
        {
            Profiles.Remove(profileIndex);
        }

        [UnmanagedCallersOnly]
        static void SaveActiveProfile()
        {
            Profiles.SaveActive();
        }

        [UnmanagedCallersOnly]
        static int GetActiveProfile()
        {
            return Profiles.Active;
        }

        [UnmanagedCallersOnly]
        static int HasProfile(int profileIndex)
        {
            return ToInt(Profiles.Has(profileIndex));
        }

        [UnmanagedCallersOnly]
        static int SetProfileValue(byte* key, byte* value)
        {
            return ToInt(Profiles.SetValue(ToString(key), ToString(value)));
        }

        [UnmanagedCallersOnly]
        static IntPtr GetProfileValue(byte* key, byte* defaultValue)
        {
            string value = Profiles.GetValue(ToString(key), ToString(defaultValue));
            return Keep(ref _profileValue, value);
        }

        [UnmanagedCallersOnly]
        static int HasProfileValue(byte* key)
        {
            return ToInt(Profiles.HasValue(ToString(key)));
        }

        // dlc: stays not bought unless a test sets it

        [UnmanagedCallersOnly]
        static int HasPreorderDLC()
        {
            return ToInt(Backend.PreorderDLC);
        }
    }
}
