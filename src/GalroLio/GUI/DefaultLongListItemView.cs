/*
 * Unity component that shows one long-list row from an ILongListItemModel. UpdateModel moves
 * change registration from the old model to the new one. It then aligns the model's hover flag
 * with the pointer and redraws. Label i shows string slot i, and image i shows sprite slot i,
 * hidden when that sprite is null. Colors come from the UITheme and depend on selection and hover.
 * Pointer enter, exit and click update the model and recolor, and enter and click play MasterAudio
 * sound groups.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System;
using DarkTonic.MasterAudio;

namespace GalroLio.GUI
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class DefaultLongListItemView : MonoBehaviour, ILongListItemView, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		[SerializeField]
		private TMP_Text[] _labels;
		
		[SerializeField]
		private Image[] _sprites;
		
		[SerializeField]
		private Image _background;
		
		[SerializeField]
		private UITheme _theme;

		// Sound feedback
		[SerializeField, SoundGroup]
		private string _onClickSound = "UI_Item_Select";

		[SerializeField, SoundGroup]
		private string _onHoverSound = "UI_Mouse_Over";

		public ILongListItemModel Model
		{
			get;
			private set;
		}

		bool _hover = false;

		/// <summary>
		/// -1 means not measured yet; GetHeight caches the rect height on first use, so later
		/// resizes are not seen.
		/// </summary>
		private float _height = -1;

		public event Action<ILongListItemModel> ModelUpdated;

		public float GetHeight()
		{
			if (_height < 0)
			{
				_height = GetComponent<RectTransform>().rect.height;
			}

			return _height;
		}

		public GameObject GetObjectReference()
		{
			return this.gameObject;
		}

		/// <summary>
		/// The new model must be non-null, since it is used straight away for registration and
		/// hover.
		/// </summary>
		public void UpdateModel(ILongListItemModel model)
		{
			if (Model != null)
			{
				Model.UnregisterForChangeNotification(this);
			}
			Model = model;
			Model.RegisterForChangeNotification(this);

			// A view reused under the pointer calls StartHover on a non-hovered model. A hovered
			// model arriving with no pointer over the view gets EndHover, so the outline callbacks
			// match.
			if (_hover != Model.IsHoveredOver())
			{
				if (_hover)
				{
					Model.StartHover();
				}
				else
				{
					Model.EndHover();
				}
			}

			NotifyModelDataChanged(model);
			NotifyModelSelectionChanged(model);

			if (ModelUpdated != null)
			{
				ModelUpdated(model);
			}
		}

		/// <summary>
		/// Reads Model, not the argument. Labels past the string slots get string.Empty; images
		/// past the sprite slots get null and are hidden.
		/// </summary>
		public void NotifyModelDataChanged(ILongListItemModel model)
		{
			for (int i = 0; i < _labels.Length; ++i)
			{
				string text;
				Model.TryGetString(i, out text);
				_labels[i].text = text;
			}

			for (int i = 0; i < _sprites.Length; ++i)
			{
				Sprite spriteInternal;
				Model.TryGetSprite(i, out spriteInternal);
				_sprites[i].sprite = spriteInternal;
				_sprites[i].gameObject.SetActive(_sprites[i].sprite != null); // Don't show this if we have no valid sprite...
			}
		}

		public void NotifyModelVisibilityChanged(ILongListItemModel model)
		{

		}

		public void NotifyModelSelectionChanged(ILongListItemModel model)
		{
			UpdateBackgroundColor();
		}

		/// <summary>
		/// Selected rows get the Selection background and White text. Hovered rows get Highlight
		/// and White, and other rows get a clear background and Dark. Sprites change only if they
		/// carry ColorizeSpriteOnSelectable. Nothing changes when _background is unset.
		/// </summary>
		private void UpdateBackgroundColor()
		{
			if (_background != null)
			{
				if (Model.IsSelected())
				{
					_background.color = _theme.Selection;
					
					for (int i = 0; i < _labels.Length; ++i)
					{
						_labels[i].color = _theme.White;
					}
					for (int i = 0; i < _sprites.Length; ++i)
					{
						if (_sprites[i].GetComponent<ColorizeSpriteOnSelectable>() != null)
						{
							_sprites[i].color = _theme.White;
						}
					}
				}
				else
				{
					_background.color = (!Model.IsHoveredOver()) ? Color.clear : _theme.Highlight;


					for (int i = 0; i < _labels.Length; ++i)
					{
						_labels[i].color = (!Model.IsHoveredOver()) ? _theme.Dark : _theme.White;
					}
					for (int i = 0; i < _sprites.Length; ++i)
					{
						if (_sprites[i].GetComponent<ColorizeSpriteOnSelectable>() != null)
						{
							_sprites[i].color = (!Model.IsHoveredOver()) ? _theme.Dark : _theme.White;
						}
					}
				}
			}
		}

		#region EVENT SYSTEM INTERFACES

		/// <summary>
		/// After the recolor, labels and marked sprites are set from selection alone: White when
		/// selected, Dark otherwise.
		/// </summary>
		void IPointerExitHandler.OnPointerExit(PointerEventData bed)
		{
			_hover = false;
			Model.EndHover();

			UpdateBackgroundColor();
			if (_background != null)
			{
				for (int i = 0; i < _labels.Length; ++i)
				{
					_labels[i].color = (!Model.IsSelected()) ? _theme.Dark : _theme.White;
				}
				for (int i = 0; i < _sprites.Length; ++i)
				{
					if (_sprites[i].GetComponent<ColorizeSpriteOnSelectable>() != null)
					{
						_sprites[i].color = (!Model.IsSelected()) ? _theme.Dark : _theme.White;
					}
				}
			}
		}

		void IPointerEnterHandler.OnPointerEnter(PointerEventData bed)
		{
			_hover = true;
			Model.StartHover();

			UpdateBackgroundColor();
			if (_background != null)
			{
				for (int i = 0; i < _labels.Length; ++i)
				{
					_labels[i].color = _theme.White;
				}
				for (int i = 0; i < _sprites.Length; ++i)
				{
					if (_sprites[i].GetComponent<ColorizeSpriteOnSelectable>() != null)
					{
						_sprites[i].color = _theme.White;
					}
				}
			}

			// Plays on every pointer enter.
			MasterAudio.PlaySoundAndForget(_onHoverSound);
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			MasterAudio.PlaySoundAndForget(_onClickSound);
			Model.Click(eventData);
			// Recolors after the click handlers run, so a selection they changed is shown.
			UpdateBackgroundColor();
		}

		#endregion EVENT SYSTEM INTERFACES
	}
}
