/*
 * Plays a sequence of milestone messages in a speech bubble, typing each one out with DOTween
 * beside its portrait and switching scene highlights per message. FillMessageTexts loads the
 * parallel message, portrait and highlight arrays and shows the first. Clicks on the bubble then
 * advance, right clicks skip, and OnLastMessageRead fires once the index passes the last message.
 * Initialize must have been called for the clicks to be wired.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using Utilities.Localization;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class MilestoneDialog : MonoBehaviour
    {
        public delegate void LastMessageRead();
        public event LastMessageRead OnLastMessageRead;

		[SerializeField] private Image _portrait;
        [SerializeField] private CanvasGroup _bubbleOpacity;
		[SerializeField] private TextMeshProUGUI _speechText;
		[SerializeField] private GameObject _actionHint;
		[SerializeField] private TextMeshProUGUI _actionHintLabel;
		[SerializeField] private GUIButton _buttonBubble;

		private string[] _messages = new string[] {};
		private Sprite[] _portraits = new Sprite[] {};
		private string[] _messageHighlights = new string[] {};
		private int _currentMessage;

		private const float TEXTSPEED = 1.5f;

		public bool DialogInProgress => _currentMessage >= _messages.Length;

		public void Initialize()
		{
			_buttonBubble.OnClick.AddListener(NextMessage);
			_buttonBubble.OnRightClick.AddListener(SkipDialog);
		}

		private void NextMessage()
		{
			_currentMessage++;
			ShowCurrentMessage();
		}

		private void SkipDialog()
		{
			_currentMessage = _messages.Length;
			OnLastMessageRead();
		}

		private void ShowCurrentMessage()
		{
			// Reached both by advancing past the last message and when FillMessageTexts is given
			// an empty array.
			if (_currentMessage >= _messages.Length)
			{
				OnLastMessageRead();
				return;
			}

			// First message only: the portrait fades in over 0.5s and the bubble fades in after a
			// 0.5s delay, so both are fully shown at 1s, when the delayed text tween below starts.
			if (_currentMessage == 0)
			{
                _portrait.DOFade(1f, 0.5f);
				_bubbleOpacity.DOFade(1f, 0.5f).SetDelay(0.5f);
			}

			// Kills any typing still running, so a click mid-message does not leave the old text
			// writing over the new one.
			_speechText.DOKill();
			_speechText.text = string.Empty;

			// Typing takes 0.01s per character, so a 150-character message takes 1.5s.
			float tweenTime = _messages[_currentMessage].Length * 0.01f;

			// check for portrait change and do a bounce
			var newPortrait = _portraits[_currentMessage];
			if (newPortrait != _portrait.sprite)
			{
				var portraitTransform = _portrait.GetComponent<RectTransform>();
				// Independent update keeps the bounce playing even while the time scale is zero.
				portraitTransform.DOPunchScale(new Vector3( 0.1f, 0.2f, 0), 0.8f, 4, 0.1f).SetUpdate(true);
			}
			_portrait.sprite = newPortrait;

			_speechText
				.DOText(_messages[_currentMessage], tweenTime)
				.SetEase(Ease.Linear)
				.SetDelay(_currentMessage == 0 ? 1 : 0)
				.SetUpdate(true);
			if (_currentMessage == _messages.Length - 1)
            {
                _actionHintLabel.text = Localizer.Instance["BTN_Close"];
            }
			else
			{
                _actionHintLabel.text = Localizer.Instance["BTN_Next"];
            }

			// The highlight array may be null or shorter than the messages; any missing or empty
			// entry turns all highlights off.
			if (_messageHighlights != null && _messageHighlights.Length > _currentMessage && !string.IsNullOrEmpty(_messageHighlights[_currentMessage]))
			{
				HighlightThis.SwitchHighlightOn(_messageHighlights[_currentMessage]);
			}
			else
			{
				HighlightThis.SwitchAllHighlightsOff();
			}
		}

		public void FillMessageTexts(string[] messages, Sprite[] portraits, string[] messageHighlights)
		{
			_bubbleOpacity.alpha = 0;
			_portrait.color = new Color(1,1,1,0);
			_messages = messages;
			_portraits = portraits;
			_messageHighlights = messageHighlights;
			_currentMessage = 0;
			ShowCurrentMessage();
		}

    }
}
