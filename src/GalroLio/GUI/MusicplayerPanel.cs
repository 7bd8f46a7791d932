/*
 * Panel that mirrors and drives the MasterAudio playlist controller through play/pause, skip,
 * shuffle and seeking on a progress bar. Initialize_Impl finds the controller, sets the buttons
 * and bar from its current state and subscribes the handlers. Close_Impl detaches the progress
 * loop and the button, song-change and seek handlers. Track position is kept locally in
 * _currentTrackPosition rather than read from the audio source on each update. It advances by one
 * each second on a single shared progress enumerator and is reset by Seek and by song changes.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
	[GUIElement(Type = ElementType.Panel)]
	public class MusicplayerPanel : GUIPanel
	{
		#region inspector fields

		[SerializeField] private GUIButton ButtonPlayPause;
		[SerializeField] private GUIButton ButtonSkip;
		[SerializeField] private GUIToggle ToggleShuffle;
		[SerializeField] private ProgressBar MusicProgressBar;
		[SerializeField] private Sprite SpritePlay;
		[SerializeField] private Sprite SpritePause;

		#endregion

		private PlaylistController _musicPlaylistController;
		private MasterAudio.Playlist _musicPlaylist;
		private string _musicPlaylistName;
		/// <summary>
		/// One enumerator instance is created in Initialize_Impl and reused, so stopping and
		/// starting it again resumes the same loop instead of beginning a new one.
		/// </summary>
		private IEnumerator _progressCoroutine;
		private float _currentTrackPosition;
		private float _currentTrackDuration;

		public override string GetPanelName()
		{
			return Localizer.Instance["TITLE_Musicplayer"];
		}

		protected override void Initialize_Impl(GameAssetDB assetDB)
		{
			// Created before GetPlaylist because the playing branch there starts it at once.
			_progressCoroutine = UpdateProgress();
			GetPlaylist();
			MusicProgressBar.buttonClickDelegate += Seek;
			ToggleShuffle.isOn = _musicPlaylistController.isShuffle;
		}

		private void Seek(float _jumptoprogress)
		{
			// _jumptoprogress is a fraction of the clip, so 0.25 on a 200 s clip puts the source
			// at 50 s.
			_currentTrackPosition = _musicPlaylistController.CurrentPlaylistClip.length * _jumptoprogress;
			_musicPlaylistController.CurrentPlaylistSource.time = _currentTrackPosition;
			MusicProgressBar.SetTime(_currentTrackPosition, _currentTrackDuration);
		}

		protected override void Close_Impl()
		{
			StopCoroutine(_progressCoroutine);
			ButtonPlayPause.OnClick.RemoveListener(PlayToggle);
			ButtonSkip.OnClick.RemoveListener(Skip);
			_musicPlaylistController.SongChanged -= SongChanged;
			MusicProgressBar.buttonClickDelegate -= Seek;
		}

		private void GetPlaylist()
		{
			_musicPlaylistController = MasterAudio.Instance.GetComponent<PlaylistController>();

			if (_musicPlaylistController != null)
			{
				_musicPlaylist = _musicPlaylistController.CurrentPlaylist;
				_musicPlaylistName = _musicPlaylist.playlistName;

				// Stopped shows the playlist name with a 0/0 time, and Paused shows the saved
				// position without ticking. Any other state is treated as playing and starts the
				// progress loop.
				if (_musicPlaylistController.PlaylistState == PlaylistController.PlaylistStates.Stopped)
				{
					MusicProgressBar.SetLabel(_musicPlaylistName);
					ButtonPlayPause.SetButtonIcon(SpritePlay);
					MusicProgressBar.SetTime(0, 0);
				}
				else if (_musicPlaylistController.PlaylistState == PlaylistController.PlaylistStates.Paused)
				{
					_currentTrackPosition = _musicPlaylistController.CurrentPlaylistSource.time;
					_currentTrackDuration = _musicPlaylistController.CurrentPlaylistClip.length;
					MusicProgressBar.SetLabel(_musicPlaylistController.CurrentPlaylistClip.name);
					ButtonPlayPause.SetButtonIcon(SpritePlay);
					MusicProgressBar.SetTime(_currentTrackPosition, _currentTrackDuration);
				}
				else
				{
					_currentTrackPosition = _musicPlaylistController.CurrentPlaylistSource.time;
					_currentTrackDuration = _musicPlaylistController.CurrentPlaylistClip.length;
					MusicProgressBar.SetLabel(_musicPlaylistController.CurrentPlaylistClip.name);
					ButtonPlayPause.SetButtonIcon(SpritePause);
					StartCoroutine(_progressCoroutine);
				}
				
				// Handlers are attached only when the controller was found.
				_musicPlaylistController.SongChanged += SongChanged;
				ButtonPlayPause.OnClick.AddListener(PlayToggle);
				ButtonSkip.OnClick.AddListener(Skip);
				ToggleShuffle.onValueChanged.AddListener(SetShuffleMode);
			}
			else
			{
				Debug.LogWarning("MusicplayPanel: Playlist Controller on MasterAudio Prefab not found.");
			}
		}

		private void PlayToggle()
		{
			// States other than these three leave the button and the loop unchanged.
			if (_musicPlaylistController.PlaylistState == PlaylistController.PlaylistStates.Playing)
			{
				ButtonPlayPause.SetButtonIcon(SpritePlay);
				_musicPlaylistController.PausePlaylist();
				StopCoroutine(_progressCoroutine);
			}
			else if (_musicPlaylistController.PlaylistState == PlaylistController.PlaylistStates.Stopped)
			{
				ButtonPlayPause.SetButtonIcon(SpritePause);
				// Restarts playback by the playlist name captured in GetPlaylist.
				_musicPlaylistController.StartPlaylist(_musicPlaylistName);
				StartCoroutine(_progressCoroutine);
			}
			else if (_musicPlaylistController.PlaylistState == PlaylistController.PlaylistStates.Paused)
			{
				ButtonPlayPause.SetButtonIcon(SpritePause);
				_musicPlaylistController.UnpausePlaylist();
				StartCoroutine(_progressCoroutine);
			}
		}

		private void Skip()
		{
			if (_musicPlaylistController.isShuffle)
			{
				_musicPlaylistController.PlayRandomSong();
			}
			else
			{
				_musicPlaylistController.PlayNextSong();
			}

			// The button shows the pause icon after a skip whatever the previous state was. The
			// stop/start pair on the same enumerator resumes the existing loop.
			ButtonPlayPause.SetButtonIcon(SpritePause);
			StopCoroutine(_progressCoroutine);
			StartCoroutine(_progressCoroutine);
		}

		private void SetShuffleMode(bool pShuffling, GUIToggle.ToggleReason pToggleReason)
		{
			_musicPlaylistController.isShuffle = pShuffling;
		}

		private void SongChanged(string pSongName, MusicSetting song)
		{
			MusicProgressBar.SetLabel(pSongName);
			// Position restarts at 0 and the duration is read from the new clip, so the locally
			// counted time follows the new track.
			_currentTrackPosition = 0;
			_currentTrackDuration = _musicPlaylistController.CurrentPlaylistClip.length;
		}

		private IEnumerator UpdateProgress()
		{
			while (true)
			{
				MusicProgressBar.SetTime(_currentTrackPosition, _currentTrackDuration);
				yield return new WaitForSeconds(1f);
				// Position is counted, not read from the source: starting at 10 s, three ticks
				// show 10, 11 and 12 and leave 13 for the next update.
				_currentTrackPosition++;
			}
		}
	}
}
