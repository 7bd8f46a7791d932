/*
 * Shows the end-of-level result screen, whose window is backed by a separately loaded news room
 * scene. Initialize makes sure that scene exists, loading it additively if needed. It fills a
 * Future<NewsRoomManager> once the manager is found, either at once or after loading finishes.
 * PresentNewsRoom reads the level and progress states from the session's state sync and passes
 * them to PresentConclusion. PresentConclusion defers the window animation and result presentation
 * until the manager future has a value. The three buttons reset the manager and then resume play,
 * return to the campaign map, or leave the session.
 */
using System.Collections;
using System.Collections.Generic;
using AdvancedCoroutines;
using DG.Tweening;
using engineflats;
using FlatBuffers;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities.Localization;
using Vector2 = UnityEngine.Vector2;

namespace GalroLio.GUI
{
	
	[GUIElement(Type = ElementType.Misc)]
	public class NewsRoomPanel : MonoBehaviour
	{

		[SerializeField] private TMP_Text _title;
		
		[SerializeField] private string _newsRoomSceneName;
		
		[SerializeField] private GameObject _panelRoot;
		[SerializeField] private RectTransform _windowTransform;
		[SerializeField] private CanvasGroup _canvasGroup;
		[SerializeField] private Image _screenFade;
		
		[SerializeField] private GUIButton _continueButton;
		[SerializeField] private GUIButton _mapButton;
		[SerializeField] private GUIButton _leaveButton;
		[SerializeField] private WindowGroupChild _groupChildComponent;

		private SessionManager _session;
		/// <summary>
		/// The future lets PresentConclusion be called before the news room scene has finished
		/// loading; only _managerSetter fills it.
		/// </summary>
		private Future<NewsRoomManager> _manager;
		private Future<NewsRoomManager>.Setter _managerSetter;
		private RectTransform _rt;

		private const float WINDOW_ANIM_DURATION = 0.3f;
		

		public void Initialize(SessionManager session)
		{
			_session = session;
			
			_manager = Future<NewsRoomManager>.Create(out _managerSetter);
			
			_rt = GetComponent<RectTransform>();
			_rt.localScale = Vector3.one;
			_rt.localPosition = Vector3.zero;
			
			// An invalid scene handle means the scene isn't loaded, so it is loaded now; otherwise
			// the manager already present is looked up directly.
			if (!SceneManager.GetSceneByName(_newsRoomSceneName).IsValid())
			{
				LoadNewsRoom();
			}
			else
			{
				var foundRoom = FindObjectOfType<NewsRoomManager>();
				if (foundRoom != null)
				{
					_managerSetter.Set(foundRoom);
				}
				else
				{
					// The setter is not called on this path, so anything waiting on _manager gets
					// no value.
					Debug.LogError("NewsroomManager could not be found!");
				}
			}

			_continueButton.OnClick.AddListener(() =>
											{
												if (_manager.HasValue)
												{
													_manager.Value.Reset();
												}
												
												_panelRoot.SetActive(false);
												BlurredBackground.SharpenBackground(true);
												// The session is unpaused after the panel is hidden.
												_session.MsgSender.SendPauseMessage(false);
											});
			
			_mapButton.OnClick.AddListener(() =>
											{
												if (_manager.HasValue)
												{
													_manager.Value.Reset();
												}

												BlurredBackground.SharpenBackground(true);
												// The map action is registered before leaving so it
												// can run once the session has ended.
												_session.PostSessionActions.RegisterPostSessionAction(PostSessionActionManager.ActionType.OpenCampaignMap, null);
												_session.LeaveSession();
											});
			
			_leaveButton.OnClick.AddListener(() =>
											{
												if (_manager.HasValue)
												{
													_manager.Value.Reset();
												}

												BlurredBackground.SharpenBackground(true);
												_session.LeaveSession();
											});
			// This is assigned after the listeners are added, but the continue lambda reads the
			// field when clicked, so it hides this object.
			_panelRoot = gameObject;
			_panelRoot.SetActive(false);
			_groupChildComponent.Initialize(session.WindowManager.MainWindowGroup, null);
		}

		public void PresentNewsRoom(NoddyEventFlags flags)
		{
			// Each flag is a bit test on one value, and any button whose flag is clear is hidden.
			var success = (flags & NoddyEventFlags.Success) > 0;
			_continueButton.gameObject.SetActive((flags & NoddyEventFlags.ContinueButton) > 0);
			_mapButton.gameObject.SetActive((flags & NoddyEventFlags.BackToMapButton) > 0);
			_leaveButton.gameObject.SetActive((flags & NoddyEventFlags.MainMenuButton) > 0);

			LevelData levelData = null;
			ProgressState progressState;
			LevelType levelType = LevelType.None;

			// In free play no level is looked up, so levelData stays null and levelType stays
			// None, and no result presentation runs after the animation.
			var freePlay = (flags & NoddyEventFlags.Freeplay) != 0;
			
			if (!freePlay)
			{
				// Both states are read for object id 1. A missing state or an unknown level
				// identifier logs an error and returns without showing the panel.
				if (_session.StateSync.TryGetStateOfObject(1u, StateType.LevelIdentifierStateType, out var data))
				{
					var levelIdentifierState = LevelIdentifier.GetRootAsLevelIdentifier(data);
				
					if (!_session.Levels.TryGetValue(levelIdentifierState.Identifier, out levelData))
					{
						Debug.LogErrorFormat("[NewsRoomPanel.PresentNewsRoom]: no level with identifier '{0}' found.", levelIdentifierState.Identifier);
						return;
					}

					levelType = levelIdentifierState.Type;
				}
				else
				{
					Debug.LogError("[NewsRoomPanel.PresentNewsRoom]: level has no LevelIdentifierState.");
					return;
				}
			}
			
			if (_session.StateSync.TryGetStateOfObject(1u, StateType.ProgressStateType, out var progressData))
			{
				progressState = ProgressState.GetRootAsProgressState(progressData);
			}
			else
			{
				Debug.LogError("[NewsRoomPanel.PresentNewsRoom]: level has no ProgressState.");
				return;
			}
			
			PresentConclusion(success, levelData, levelType, progressState);
		}

		private void PresentConclusion(bool success, LevelData levelData, LevelType levelType, ProgressState progress)
		{
			if (success)
			{
				// The title is set right away, before the manager is available.
				_title.text = Localizer.Instance["TITLE_Congratulations"];
			}
			else
			{
				_title.text = Localizer.Instance["TITLE_Too_Bad"];
			}
			
			_manager.WhenAvailable((manager) =>
									{						
										_rt.SetAsLastSibling();
										_panelRoot.SetActive(true);
										BlurredBackground.BlurBackground(false);
										
										// The window starts 100 units below its anchor and slides
										// to it over 0.3 s while the canvas fades from 0 to 1.
										_windowTransform.anchoredPosition = new Vector2(0, -100);
										
										_windowTransform.DOAnchorPos(Vector2.zero, WINDOW_ANIM_DURATION);

										_canvasGroup.alpha = 0;
										
										manager.GoOnAir();
										
										_canvasGroup.DOFade(1, WINDOW_ANIM_DURATION)
													.SetEase(Ease.OutSine)
													.OnComplete(() =>
																{
																	// Only the alpha is changed here. The fade image is
																	// made fully opaque and then faded out over 2 s with
																	// the jingle, and the result is presented only after
																	// that fade.
																	_screenFade.color = new Color(_screenFade.color.r, _screenFade.color.g, _screenFade.color.b, 1);
																	DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("UI_Scenario_Noddy_Jingle");
																	_screenFade.DOFade(0, 2f).OnComplete(() =>
																										{
																											// Level types other than Challenge and Campaign get
																											// no result presentation.
																											if (levelType == LevelType.Challenge)
																											{
																												manager.PresentChallengeResult(levelData, progress);
																											}
																											else if (levelType == LevelType.Campaign)
																											{
																												manager.PresentCampaignLevelResult(success, levelData, progress);
																											}
																										});
												});
									});
		}
		
		private void LoadNewsRoom()
		{
			// Subscribing before the load starts ensures the loaded event isn't missed.
			SceneManager.sceneLoaded += OnNewsRoomLoaded;
			SceneManager.LoadSceneAsync(_newsRoomSceneName, LoadSceneMode.Additive);
		}

		private void OnNewsRoomLoaded(Scene scene, LoadSceneMode mode)
		{
			// sceneLoaded fires for every scene, so other scenes are ignored and the handler stays
			// subscribed until the news room arrives.
			if (scene.name != _newsRoomSceneName)
				return;
			
			SceneManager.sceneLoaded -= OnNewsRoomLoaded;

			CoroutineManager.StartStandaloneCoroutine(AfterNewsRoomLoaded(scene));
			// Queued so the manager is reset as soon as AfterNewsRoomLoaded sets it.
			_manager.WhenAvailable(manager =>
									{
										manager.Reset();
									});
		}

		private IEnumerator AfterNewsRoomLoaded(Scene scene)
		{
			// Waits one frame at a time until the scene reports loaded before reading its root
			// objects.
			while (!scene.isLoaded)
			{
				yield return new Wait(Wait.WaitType.Frames);
			}

			foreach (var go in scene.GetRootGameObjects())
			{
				// Only root objects are checked, and the first one carrying a NewsRoomManager is
				// used.
				var foundRoom = go.GetComponent<NewsRoomManager>();
				if (foundRoom != null)
				{
					_managerSetter.Set(foundRoom);
					break;
				}
			}
		}
	}
}
