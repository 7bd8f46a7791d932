/*
 * Fills serialized arrays of images, texts and buttons from params arguments by matching index;
 * Initialize caches the RectTransform before calling the overridable Initialize_Impl hook.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalroLio.GUI
{
	public class GUIListItem : MonoBehaviour
	{
		[SerializeField] private Image[] _images;
		[SerializeField] private TMP_Text[] _texts;
		[SerializeField] private GUIButton[] _buttons;

		public RectTransform Rect { get; private set; }

		public void Initialize()
		{
			Rect = GetComponent<RectTransform>();
			Initialize_Impl();
		}

		protected virtual void Initialize_Impl()
		{
		}

		public void SetTexts(params string[] texts)
		{
			// Arguments beyond the slot count are ignored, and slots without an argument keep
			// their current text, e.g. two texts for three slots leave the third unchanged.
			for (int i = 0; i < _texts.Length; i++)
			{
				if (i < texts.Length)
				{
					_texts[i].text = texts[i];
				}
			}
		}

		public void SetImages(params Sprite[] images)
		{
			for (int i = 0; i < _images.Length; i++)
			{
				if (i < images.Length)
				{
					_images[i].sprite = images[i];
				}
			}
		}

		public void SetButtonCallbacks(params UnityAction[] callbacks)
		{
			for (int i = 0; i < _buttons.Length; i++)
			{
				if (i < callbacks.Length)
				{
					_buttons[i].OnClick.AddListener(callbacks[i]);
				}
			}
		}
	}

}
