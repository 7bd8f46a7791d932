// Stand-in for Master Audio (DarkTonic.MasterAudio): a sound library that plays nothing. Sounds are accepted and answered,
// buses keep their volume, and the playlist controller keeps its playlist, song, state, shuffle and the song's position.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    // Marks a string field as the name of a sound group.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SoundGroupAttribute : Attribute
    {
    }

    [Serializable]
    public class AudioEventGroup
    {
    }

    [Serializable]
    public class MusicSetting
    {
        public string songName;
        public AudioClip clip;
    }

    // The playing sound of a group. Nothing is heard, so a sound is over as soon as it starts.
    public class SoundGroupVariation : MonoBehaviour
    {
        public bool IsPlaying
        {
            get { return false; }
        }

        public void Stop(bool stopEndDetection = false, bool skipLinked = false)
        {
        }
    }

    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation;
    }

    public class MasterAudio : MonoBehaviour
    {
        [Serializable]
        public class Playlist
        {
            public string playlistName;
            public List<MusicSetting> MusicSettings = new List<MusicSetting>();
        }

        private static MasterAudio s_Instance;
        private static float s_PlaylistMasterVolume = 1f;

        public List<Playlist> musicPlaylists = new List<Playlist>();

        private readonly Dictionary<string, float> _busVolumes = new Dictionary<string, float>();
        private readonly Dictionary<string, SoundGroupVariation> _variations = new Dictionary<string, SoundGroupVariation>();

        // The one in the loaded scenes.
        public static MasterAudio Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<MasterAudio>();
                }
                return s_Instance;
            }
        }

        public static float PlaylistMasterVolume
        {
            get { return s_PlaylistMasterVolume; }
            set { s_PlaylistMasterVolume = value; }
        }

        public static void SetBusVolumeByName(string busName, float newVolume)
        {
            if (Instance != null)
            {
                Instance._busVolumes[busName] = newVolume;
            }
        }

        // Every group name is known. Without a MasterAudio in the scene nothing plays and the answer is null.
        public static PlaySoundResult PlaySound(string sType)
        {
            if (Instance == null)
            {
                return null;
            }
            return new PlaySoundResult { ActingVariation = Instance.VariationOf(sType) };
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans)
        {
            return PlaySound(sType);
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null)
        {
            return PlaySound(sType) != null;
        }

        public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f)
        {
            return PlaySound(sType) != null;
        }

        public static bool PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans)
        {
            return PlaySound(sType) != null;
        }

        // Nothing plays, so there is nothing to stop, pause or resume.
        public static void StopSoundGroupOfTransform(Transform trans, string sType)
        {
        }

        public static void StopAllSoundsOfTransform(Transform trans)
        {
        }

        public static void PauseMixer()
        {
        }

        public static void UnpauseMixer()
        {
        }

        // The variations have no clips, so they last no time.
        public static float GetVariationLength(string soundGroupName, string variationName)
        {
            return 0f;
        }

        // One variation per group, a child object named after the group.
        private SoundGroupVariation VariationOf(string groupName)
        {
            SoundGroupVariation variation;
            if (!_variations.TryGetValue(groupName, out variation) || variation == null)
            {
                GameObject child = new GameObject(groupName);
                child.transform.SetParent(transform, false);
                variation = child.AddComponent<SoundGroupVariation>();
                _variations[groupName] = variation;
            }
            return variation;
        }
    }

    public class PlaylistController : MonoBehaviour
    {
        public enum PlaylistStates
        {
            Stopped,
            Playing,
            Paused,
        }

        public delegate void SongChangedEventHandler(string newSongName, MusicSetting song);

        public event SongChangedEventHandler SongChanged;

        public bool isShuffle;

        private MasterAudio.Playlist _currentPlaylist;
        private MusicSetting _currentSong;
        private AudioSource _source;
        private PlaylistStates _state = PlaylistStates.Stopped;
        private readonly System.Random _random = new System.Random();

        public MasterAudio.Playlist CurrentPlaylist
        {
            get { return _currentPlaylist; }
        }

        public AudioClip CurrentPlaylistClip
        {
            get { return _currentSong != null ? _currentSong.clip : null; }
        }

        public AudioSource CurrentPlaylistSource
        {
            get
            {
                if (_source == null)
                {
                    _source = gameObject.AddComponent<AudioSource>();
                }
                return _source;
            }
        }

        public PlaylistStates PlaylistState
        {
            get { return _state; }
        }

        // The playlist of that name in MasterAudio, which every name has (an empty one is made for a name it lacks);
        // its first song (a random one when shuffling) starts.
        public void ChangePlaylist(string playlistName)
        {
            _currentPlaylist = FindPlaylist(playlistName);
            _currentSong = null;
            _state = PlaylistStates.Stopped;
            PlayFirstSong();
        }

        public void StartPlaylist(string playlistName)
        {
            ChangePlaylist(playlistName);
        }

        public void PausePlaylist()
        {
            if (_state == PlaylistStates.Playing)
            {
                _state = PlaylistStates.Paused;
            }
        }

        public void UnpausePlaylist()
        {
            if (_state == PlaylistStates.Paused)
            {
                _state = PlaylistStates.Playing;
            }
        }

        // The song's position runs while it plays (on unscaled time, as audio does); at the end of its clip the next
        // song starts.
        private void Update()
        {
            AudioClip clip = CurrentPlaylistClip;
            if (_state != PlaylistStates.Playing || clip == null || clip.length <= 0f)
            {
                return;
            }
            CurrentPlaylistSource.time += Time.unscaledDeltaTime;
            if (CurrentPlaylistSource.time >= clip.length)
            {
                if (isShuffle)
                {
                    PlayRandomSong();
                }
                else
                {
                    PlayNextSong();
                }
            }
        }

        public void PlayNextSong()
        {
            List<MusicSetting> songs = Songs;
            if (songs.Count == 0)
            {
                return;
            }
            int index = songs.IndexOf(_currentSong);
            PlaySong(songs[(index + 1) % songs.Count]);
        }

        // Another song than the one playing, where the playlist has another.
        public void PlayRandomSong()
        {
            List<MusicSetting> songs = new List<MusicSetting>(Songs);
            if (songs.Count > 1)
            {
                songs.Remove(_currentSong);
            }
            if (songs.Count == 0)
            {
                return;
            }
            PlaySong(songs[_random.Next(songs.Count)]);
        }

        private List<MusicSetting> Songs
        {
            get { return _currentPlaylist != null ? _currentPlaylist.MusicSettings : new List<MusicSetting>(); }
        }

        private void PlayFirstSong()
        {
            List<MusicSetting> songs = Songs;
            if (songs.Count == 0)
            {
                return;
            }
            if (isShuffle)
            {
                PlayRandomSong();
            }
            else
            {
                PlaySong(songs[0]);
            }
        }

        private void PlaySong(MusicSetting song)
        {
            bool changed = song != _currentSong;
            _currentSong = song;
            CurrentPlaylistSource.time = 0f;
            _state = PlaylistStates.Playing;
            if (changed)
            {
                SongChanged?.Invoke(song.songName, song);
            }
        }

        private static MasterAudio.Playlist FindPlaylist(string playlistName)
        {
            MasterAudio library = MasterAudio.Instance;
            if (library == null)
            {
                return new MasterAudio.Playlist { playlistName = playlistName };
            }
            foreach (MasterAudio.Playlist playlist in library.musicPlaylists)
            {
                if (playlist.playlistName == playlistName)
                {
                    return playlist;
                }
            }
            MasterAudio.Playlist added = new MasterAudio.Playlist { playlistName = playlistName };
            library.musicPlaylists.Add(added);
            return added;
        }
    }
}
