/*
 * Fills one reusable modal dialog with a title, icon, message and a variable set of buttons, shows
 * it above its siblings and can blur what lies behind it; Close hides it again.
 */
namespace GalroLio.GUI
{
	using System;
	using UnityEngine.Events;
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;

	[GUIElement(Type=ElementType.Misc)]
	public class ModalDialogPanel : MonoBehaviour
	{
		[SerializeField] private TMP_Text _title;
		[SerializeField] private Image _icon;
		[SerializeField] private TMP_Text _message;
		[SerializeField] private GUIButton[] _buttons;
		[SerializeField] private GUIButtonSimple _closeButton;
		[SerializeField] private GameObject _background;

		public void Initialize()
		{
			transform.SetAsLastSibling();
			gameObject.SetActive(false);

			for (int i = 0; i < _buttons.Length; ++i)
				_buttons[i].Initialize();
		}

		public void ShowDialog(string title, Sprite icon, string message, UnityAction[] buttonCallbacks,
			string[] buttonTexts, UnityAction closeCallback = null, bool withBlurredBackground = true)
		{
			_title.text = title;
			_icon.sprite = icon;
			_message.text = message;

			// Buttons past the callback count are hidden, and shown buttons without a matching
			// text get an empty label. Listeners are cleared before adding, so reused buttons do
			// not keep callbacks from an earlier dialog.
			for (int i = 0; i < _buttons.Length; ++i)
			{
				if (i >= buttonCallbacks.Length)
				{
					_buttons[i].gameObject.SetActive(false);

					continue;
				};

				_buttons[i].gameObject.SetActive(true);

				if (i < buttonTexts.Length)
				{
					_buttons[i].SetButtonLabel(buttonTexts[i]);
				}
				else
				{
					_buttons[i].SetButtonLabel(String.Empty);
				}

				_buttons[i].OnClick.RemoveAllListeners();
				_buttons[i].OnClick.AddListener(buttonCallbacks[i]);
			}

			// The close button's listeners are cleared on every call, and the button is shown only
			// when a close callback is given.
			_closeButton.OnClick.RemoveAllListeners();
			if (closeCallback != null)
			{
				_closeButton.gameObject.SetActive(true);
				_closeButton.OnClick.AddListener(closeCallback);
			}
			else
			{
				_closeButton.gameObject.SetActive(false);

			}

			transform.SetAsLastSibling();
			gameObject.SetActive(true);

			_background.SetActive(withBlurredBackground);
			if (withBlurredBackground)
				BlurredBackground.BlurBackground();
		}

		public void Close()
		{
			// The background is sharpened on every Close, whether or not this dialog blurred it.
			BlurredBackground.SharpenBackground(true);
			gameObject.SetActive(false);
		}
	}
}
