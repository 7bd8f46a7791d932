/*
 * Serializable wrapper around an optional TextMeshPro text. Connector<T> binds an owning item and
 * writes delegates into the caller's fields to set text or color, or to hide the text. Each
 * delegate returns the item for chaining. A null text hides the object, while any other string
 * shows and assigns it.
 */
using UnityEngine;
using TMPro;


namespace GalroLio.GUI
{
    [System.Serializable]
	public sealed class ItemTextComponent
	{
		//========================================
		// DELEGATES
		//========================================

		public delegate T SetText<T>(string text);
		public delegate T SetColor<T>(Color color);
		public delegate T Hide<T>();

		/// <summary>
		/// Operations are private and reached only through the delegates that the Connect* methods
		/// assign.
		/// </summary>
		public class Connector<T>
		{
			ItemTextComponent _itemComponent;
			T _item;

			//========================================
			// CONSTRUCTOR
			//========================================

			public Connector(T item, ItemTextComponent itemComponent)
			{
				_itemComponent = itemComponent;
				_item = item;
			}

			//========================================
			// PRIVATE METHODS
			//========================================

			T WithText(string text)
			{
				// An empty string is shown and assigned, leaving an active blank label; only null
				// hides it. For null, the object is activated and then deactivated, and the old
				// text stays.
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.TextObject.gameObject.SetActive(true);
					// A null text hides this text object component
					if (text == null)
					{
						_itemComponent.TextObject.gameObject.SetActive(false);
					}
					else
					{
						_itemComponent.Text = text;
					}
				}
				

				return _item;
			}

			T WithColor(Color color)
			{
				// No check here, since the Color setter already ignores an unset reference; the
				// active state is left unchanged.
				_itemComponent.Color = color;

				return _item;
			}

			T Hide()
			{
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.TextObject.gameObject.SetActive(false);
				}

				return _item;
			}

			//========================================
			// PUBLIC METHODS
			//========================================

			public Connector<T> ConnectWithTextDelegate(ref SetText<T> textDelegate)
			{
				// Assigns through ref and returns this so connections chain.
				textDelegate = WithText;
				return this;
			}

			public Connector<T> ConnectWithColorDelegate(ref SetColor<T> colorDelegate)
			{
				colorDelegate = WithColor;
				return this;
			}

			public Connector<T> ConnectHideDelegate(ref Hide<T> hideDelegate)
			{
				hideDelegate = this.Hide;
				return this;
			}
		}

		//========================================
		// VARIABLES
		//========================================

		[SerializeField]
		private TMP_Text _text;			/** Reference to Text Component this Model Item can use? */	

		//========================================
		// GETTER/SETTER
		//========================================

		// Getter / Setter for Internal Text
		public TMP_Text TextObject { get { return _text; } }
		public bool IsReferenceSet { get { return _text != null; } }
		public string Text
		{ 
			get
			{
				// Returns string.Empty when no text object is assigned.
				return IsReferenceSet ? _text.text : string.Empty;
			}
			set
			{
				if (IsReferenceSet)
				{
					_text.text = value;
				}
			}
		}
		public Color Color
		{ 
			get
			{
				return IsReferenceSet ? _text.color : Color.clear;
			}
			set
			{
				if (IsReferenceSet)
				{
					_text.color = value;
				}
			}
		}

		//========================================
		// FACTORIES
		//========================================

		public static Connector<T> DelegateConnections<T>(T item, ItemTextComponent component)
		{
			return new Connector<T>(item, component);
		}
	}
}
