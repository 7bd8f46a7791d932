using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using GalroLio.Utilities;
using GalroLio.GUI;
using TMPro;

namespace GalroLio
{
	/// <summary>
	/// The Preloader shows the loading screen until the game is loaded to the main menu.
	/// </summary>
	public class Preloader : MonoBehaviour
	{
		[SerializeField] private ProgressBar _progressBar;
		[SerializeField] private TMP_Text _progressText;
		AsyncOperation _async;
		
		private float _actualProgress;
		
		private const   float PLACEBO_DURATION = 30f;
		private         float _placebo;
		
		/// <summary>
		/// The beginning of the chain of events that follows from the startup of the game.
		/// Initialize GameSettings, apply screen settings and load Menu scene.
		/// </summary>
		private IEnumerator Start()
		{
			var preInitializer = GetComponent<PreInitializer>();
			// Waits one frame at a time until the platform layer reports ready, since settings and
			// scene loading depend on it.
			while (!preInitializer.PlatformInitialized)
			{
				yield return null;
			}
			
			GameSettings.Initialize();

			SetScreenSettings();
			
			_async = SceneManager.LoadSceneAsync(1);
			// Holds the menu scene at 90% so the loading bar can finish before the scene switches
			// in.
			_async.allowSceneActivation = false;

			StartCoroutine(UpdateProgress());

			// A fake progress value rising from 0 to 1 over 30 seconds, so the bar keeps moving
			// even when real loading stalls.
			DOTween.To(() => _placebo, x => _placebo = x, 1f, PLACEBO_DURATION);
		}
		
		private void SetScreenSettings()
		{
			// Fetch the display from game settings and switch if necessary.
			string display = GameSettings.GetSetting(SettingFields.display);
			int displayIndex;
			// An empty or non-numeric display setting leaves the current display unchanged.
			if (display.Length > 0 && int.TryParse(display, out displayIndex))
			{
				AdvancedCoroutines.CoroutineManager.StartStandaloneCoroutine(GalroLio.GUI.Settings.SwitchDisplay(displayIndex, null));
			}

			// Apply the stored resolution and fullscreen mode.
			string fullscreenSetting = GameSettings.GetSetting(SettingFields.fullscreen);
			string widthSetting = GameSettings.GetSetting(SettingFields.width);
			string heightSetting = GameSettings.GetSetting(SettingFields.height);
			bool fullscreen = true;
			// TryParse sets the out value to false when parsing fails, so a missing setting means
			// windowed, not the initial true.
			bool.TryParse(fullscreenSetting, out fullscreen);
			int width, height;
			if (widthSetting.Length > 0 && heightSetting.Length > 0 && int.TryParse(widthSetting, out width) && int.TryParse(heightSetting, out height))
			{
				Screen.SetResolution(width, height, fullscreen);
			}
		}
		
		private IEnumerator UpdateProgress()
		{
			// Sets the progressbar's values to match the progress of scene loading
			float progress = 0;
			while (true)
			{
				// Unity reports async loading as at most 0.9 until activation, so dividing by 0.9
				// maps loading onto 0..1.
				_actualProgress = Mathf.Clamp01(_async.progress / 0.9f);
				// The real progress fills whatever the placebo leaves: placebo 0.4 with actual 0.5
				// gives 0.4 + 0.3 = 0.7.
				progress = _placebo + Mathf.Lerp(0, 1 - _placebo, _actualProgress);
				_progressBar.SetProgress(progress);
				
				// Activation is allowed once loading reaches its pause point; the loop keeps
				// running until this object goes with the scene change.
				if (_async.progress >= 0.9f)
				{
					_async.allowSceneActivation = true;
				}

				yield return null;
			}
		}
	}
}
