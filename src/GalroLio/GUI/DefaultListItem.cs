using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
	/// <summary>
	/// A boiler plate list item showing only a label.
	/// Use this in list binding definitions to easily display data items inside a list. Works well for debugging too.
	/// 
	/// Alternatively this is a good starting point for your binding definition of your custom list item implementation.
	/// </summary>
	public sealed class DefaultListItem : ItemComposition, IGUISelectable<DefaultListItem>, IGUIFilterable<string>, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[Header("NOTE: This script should only be used on its corresponding prefab \"DefaultListItem\"")]
		[Space(30)]
		[SerializeField] private UITheme _theme;

		/// <summary>
		/// Internal text component. Can be hidden. 
		/// Also keeps track of text content and color.
		/// Set new text via <see cref="WithText"/> message.
		/// Set new text color via <see cref="WithTextColor"/> message.
		/// </summary>
		[SerializeField] private ItemTextComponent _text;
		public ItemTextComponent.SetText<DefaultListItem> WithText;
		public ItemTextComponent.SetColor<DefaultListItem> WithTextColor;

		/// <summary>
		/// Icon image - left side.
		/// Can be hidden (without removing it from the Canvas) via <see cref="NoIcon"/> message
		/// Set new image via <see cref="WithIcon"/> message.
		/// Set new image color via <see cref="WithIconColor"/> message
		/// </summary>
		[SerializeField] private ItemImageComponent _icon;
		[SerializeField] private ItemImageComponent _background;
		public ItemImageComponent.SetSprite<DefaultListItem> WithIcon;
		public ItemImageComponent.Hide<DefaultListItem> NoIcon;
		public ItemImageComponent.SetColor<DefaultListItem> WithIconColor;
		public ItemImageComponent.SetColor<DefaultListItem> WithBackgroundColor;

		/// <summary>
		/// Custom ID to aid defining behavior in lists
		/// Set ID via <see cref="WithCustomID"/> message
		/// </summary>
		public ItemDataComponent<int>.SetData<DefaultListItem> WithCustomID;
		private ItemDataComponent<int> _customID = new ItemDataComponent<int>();		

		/// <summary>
		/// Main button - more a layer, since it has no graphic component (like an Image).
		/// However it can have an icon image child, see below.
		/// Can be hidden (without removing it from the Canvas) via <see cref="NoButton"/> message
		/// Set listener via <see cref="WithButton"/> or <see cref="WithButtonAndArg"/> message
		/// </summary>
		[SerializeField] private ItemImageComponent _buttonIcon;
		public ItemImageComponent.SetSprite<DefaultListItem> WithButtonIcon;

		/// <summary>
		/// Main button - more a layer, since it has no graphic component (like an Image).
		/// See above.
		/// </summary>
		[SerializeField] private ItemButtonComponent _button;
		public ItemButtonComponent.SetListener<DefaultListItem> WithButton;
		public ItemButtonComponent.SetListenerWithArgument<DefaultListItem, DefaultListItem> WithButtonAndArg;
		public ItemButtonComponent.Hide<DefaultListItem> NoButton;

		private ItemClickComponent<DefaultListItem> _clickComponent = new ItemClickComponent<DefaultListItem>();

		/// <summary>
		/// Optional progress bar (slider).
		/// Can be hidden (without removing it from the Canvas) via <see cref="NoProgress"/> message
		/// Set new progress via <see cref="WithProgress"/> message.
		/// </summary>
		[SerializeField] private ItemProgressComponent _progressBar;
		public ItemProgressComponent.SetProgress<DefaultListItem> WithProgress;
		public ItemProgressComponent.Hide<DefaultListItem> NoProgress;
		private ItemProgressComponent.SetTextColor<DefaultListItem> _withTextColor;

		/// <summary>
		/// Optional color palette.
		/// Can be hidden (without removing it from the Canvas) via <see cref="NoPalette"/> message
		/// Set new palette via <see cref="WithPalette"/> message.
		/// </summary>
		[SerializeField] private ItemPaletteComponent _palette;
		public ItemPaletteComponent.Hide<DefaultListItem> NoPalette;
		public ItemPaletteComponent.SetPalette<DefaultListItem> WithPalette;

		/// <summary>
		/// Each message delegate stays unusable until this has run; the component fields must be
		/// assigned in the prefab, since a missing one is passed straight into its connection call.
		/// </summary>
		public override void Initialize()
		{
			ItemTextComponent.DelegateConnections(this, _text)
				.ConnectWithTextDelegate(ref WithText)
				.ConnectWithColorDelegate(ref WithTextColor);

			ItemImageComponent.DelegateConnections(this, _icon)
				.ConnectWithSpriteDelegate(ref WithIcon)
				.ConnectWithColorDelegate(ref WithIconColor)
				.ConnectHideDelegate(ref NoIcon);

			ItemImageComponent.DelegateConnections(this, _background)
				.ConnectWithColorDelegate(ref WithBackgroundColor);

			ItemDataComponent<int>.DelegateConnections(this, _customID)
				.ConnectWithValueDelegate(ref WithCustomID);

			ItemImageComponent.DelegateConnections(this, _buttonIcon)
				.ConnectWithSpriteDelegate(ref WithButtonIcon);

			ItemButtonComponent.DelegateConnections(this, _button)
				.ConnectWithClickListenerDelegate(ref WithButton)
				.ConnectWithClickListenerDelegate(ref WithButtonAndArg)
				.ConnectWithHideDelegate(ref NoButton);

			// The progress text colour delegate is connected privately, so only selection changes
			// recolour the bar text; callers cannot reach it from outside.
			ItemProgressComponent.DelegateConnections(this, _progressBar)
				.ConnectWithProgressDelegate(ref WithProgress)
				.ConnectWithTextColorDelegate(ref _withTextColor)
				.ConnectWithHideDelegate(ref NoProgress);

			ItemPaletteComponent.DelegateConnections(this, _palette)
				.ConnectWithPaletteDelegate(ref WithPalette);
		}

		/// <summary>
		/// If assigned, filter can operate on this
		/// </summary>
		public int CustomID { get { return _customID.Value; } }

		/// <summary>
		/// Only stored here; this class never reads the flag itself.
		/// </summary>
		public bool Selectable { get; private set; }

		public DefaultListItem SetSelectable(bool selectable)
		{
			Selectable = selectable;

			return this;
		}

		private bool _isSelected;

		/// <summary>
		/// Click subscribers receive this item as the argument, so one handler can serve every item
		/// in a list.
		/// </summary>
		event System.Action<DefaultListItem> IGUISelectable<DefaultListItem>.OnPointerClick
		{
			add	{ _clickComponent.ClickEventWithArgument += value; }
			remove { _clickComponent.ClickEventWithArgument -= value; }
		}
		/// <summary>
		/// Deselecting returns to the idle look: clear background, bright button icon, dark text
		/// and bright progress text.
		/// </summary>
		void IGUISelectable<DefaultListItem>.OnDeselect()
		{
			_isSelected = false;

			_background.Color = Color.clear;
			_buttonIcon.Color = _theme.Bright;
			_text.Color = _theme.Dark;
			_withTextColor(_theme.Bright);
		}

		/// <summary>
		/// The selected flag also blocks hover colouring, so the selection colours survive the
		/// pointer entering and leaving.
		/// </summary>
		void IGUISelectable<DefaultListItem>.OnSelect()
		{
			_isSelected = true;

			_background.Color = _theme.Selection;
			_buttonIcon.Color = _theme.White;
			_text.Color = _theme.White;
			_withTextColor(_theme.White);
		}

		// Methods of UnityEngine.EventSystems.IPointerClickHandler is not part of any interface used for select stuff.
		// List items can do whatever they like with this - eg. button stuff

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			_clickComponent.Click(this);
		}
		/// <summary>
		/// Hover only recolours while not selected, and it leaves the progress text colour alone.
		/// </summary>
		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
		{
			if (_isSelected)
				return;

			_background.Color = _theme.Highlight;
			_text.Color = _theme.White;
			_buttonIcon.Color = _theme.White;
		}
		/// <summary>
		/// Mirrors the deselected look except for the progress text colour, which hovering never
		/// changed.
		/// </summary>
		void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
		{
			if (_isSelected)
				return;

			_background.Color = Color.clear;
			_text.Color = _theme.Dark;
			_buttonIcon.Color = _theme.Bright;
		}
		/// <summary>
		/// Hiding deactivates the whole game object, so a hidden item no longer takes space in a
		/// layout group.
		/// </summary>
		void IGUIFilterable<string>.OnFilterChanged(FilterMethod<string> filterMethod)
		{
			gameObject.SetActive(filterMethod.Invoke(_text.Text));

			// If you have more complicated items you'll probably want to iterate over all IGUIFilterable<> components.
		}
	}
}
