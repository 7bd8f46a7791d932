/*
 * Serializable wrapper around an optional UI Image. Connector<T> binds an owning item to the
 * component. It writes delegates into the caller's fields that set sprite or color, hide or show
 * the image, and return the item for chained calls. Each operation does nothing when no Image is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    [System.Serializable]
	public sealed class ItemImageComponent
	{
		//========================================
		// DELEGATES
		//========================================

		public delegate T SetSprite<T>(Sprite sprite);
		public delegate T SetColor<T>(Color color);
		public delegate T Hide<T>();
		public delegate T Show<T>();

		/// <summary>
		/// The operations are private and reachable only through the delegates handed out by the
		/// Connect* methods.
		/// </summary>
		public class Connector<T>
		{
			ItemImageComponent _itemComponent;
			T _item;

			//========================================
			// CONSTRUCTOR
			//========================================

			public Connector(T item, ItemImageComponent itemComponent)
			{
				_itemComponent = itemComponent;
				_item = item;
			}

			//========================================
			// PRIVATE METHODS
			//========================================

			T WithSprite(Sprite sprite)
			{
				// Activating before assigning means a hidden image reappears whenever a sprite is
				// set, even a null one.
				if (_itemComponent.IsReferenceSet == false)
					return _item;

				_itemComponent.Image.gameObject.SetActive(true);
				_itemComponent.Sprite = sprite;

				return _item;
			}

			T WithColor(Color color)
			{
				if (_itemComponent.IsReferenceSet == false)
					return _item;

				_itemComponent.Image.gameObject.SetActive(true);
				_itemComponent.Color = color;

				return _item;
			}

			T Hide()
			{
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.Image.gameObject.SetActive(false);
				}

				return _item;
			}

			T Show()
			{
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.Image.gameObject.SetActive(true);
				}

				return _item;
			}

			//========================================
			// PUBLIC METHODS
			//========================================

			public Connector<T> ConnectWithSpriteDelegate(ref SetSprite<T> withDelegate)
			{
				// Assigns through ref into the caller's field and returns this, so several
				// Connect* calls chain in one expression.
				withDelegate = WithSprite;
				return this;
			}

			public Connector<T> ConnectWithColorDelegate(ref SetColor<T> withDelegate)
			{
				withDelegate = WithColor;
				return this;
			}

			public Connector<T> ConnectHideDelegate(ref Hide<T> withDelegate)
			{
				withDelegate = this.Hide;
				return this;
			}

			public Connector<T> ConnectShowDelegate(ref Show<T> withDelegate)
			{
				withDelegate = this.Show;
				return this;
			}
		}

		//========================================
		// VARIABLES
		//========================================

		[SerializeField]
		private Image _image;			/** Reference to Image Component this Component can use? */	

		//========================================
		// GETTER/SETTER
		//========================================

		// Getter / Setter for Internal Image
		public Image Image { get { return _image; } }
		/// <summary>
		/// Uses Unity's object comparison, so a destroyed Image also counts as not set.
		/// </summary>
		public bool IsReferenceSet { get { return _image != null; } }
		public Sprite Sprite
		{
			get
			{
				// Returns null when no Image is assigned; the setter then ignores the value.
				return IsReferenceSet ? _image.sprite : null;
			}
			set
			{
				if (IsReferenceSet)
				{
					_image.sprite = value;
				}
			}
		}
		public Color Color
		{
			get
			{
				return IsReferenceSet ? _image.color : Color.clear;
			}
			set
			{
				if(IsReferenceSet)
				{
					_image.color = value;
				}
			}
		}

		//========================================
		// FACTORIES
		//========================================

		public static Connector<T> DelegateConnections<T>(T item, ItemImageComponent component)
		{
			return new Connector<T>(item, component);
		}

		/// <summary>
		/// Instance shortcut that passes this component to the static factory.
		/// </summary>
		public Connector<T> DelegateConnections<T>(T item)
		{
			return DelegateConnections(item, this);
		}
	}
}
