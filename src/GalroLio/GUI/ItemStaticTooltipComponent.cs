/*
 * Serializable wrapper around an optional StaticGUITooltip. Connector<T> binds an owning item and
 * writes delegates into the caller's fields that set the tooltip text, showing it, or hide it,
 * each returning the item for chaining.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    [System.Serializable]
	public class ItemStaticTooltipComponent
	{
		//========================================
		// DELEGATES
		//========================================

		public delegate T SetText<T>(string text);
		public delegate T Hide<T>();

		/// <summary>
		/// Operations are private and exposed only as delegates through the Connect* methods.
		/// </summary>
		public class Connector<T>
		{
			ItemStaticTooltipComponent _itemComponent;
			T _item;

			//========================================
			// CONSTRUCTOR
			//========================================

			public Connector(T item, ItemStaticTooltipComponent itemComponent)
			{
				_itemComponent = itemComponent;
				_item = item;
			}

			//========================================
			// PRIVATE METHODS
			//========================================

			T WithTooltip(string text)
			{
				// The tooltip is activated before its text is set. With no tooltip assigned, the
				// Text setter ignores the value too.
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.TooltipObject.gameObject.SetActive(true);
				}

				_itemComponent.Text = text;

				return _item;
			}

			T Hide()
			{
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.TooltipObject.gameObject.SetActive(false);
				}

				return _item;
			}

			//========================================
			// PUBLIC METHODS
			//========================================

			public Connector<T> ConnectWithTooltipDelegate(ref SetText<T> tooltipDelegate)
			{
				// Assigns through ref and returns this so connections chain.
				tooltipDelegate = WithTooltip;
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
		private StaticGUITooltip _tooltip;

		//========================================
		// GETTER/SETTER
		//========================================

		// Getter / Setter for Internal Tooltip
		public StaticGUITooltip TooltipObject { get { return _tooltip; } }
		public bool IsReferenceSet { get { return _tooltip != null; } }
		public string Text
		{ 
			get
			{
				// Returns string.Empty when no tooltip is assigned; the setter then drops the
				// value.
				return IsReferenceSet ? _tooltip.Text : string.Empty;
			}
			set
			{
				if (IsReferenceSet)
				{
					_tooltip.Text = value;
				}
			}
		}


		//========================================
		// FACTORIES
		//========================================

		public static Connector<T> DelegateConnections<T>(T item, ItemStaticTooltipComponent component)
		{
			return new Connector<T>(item, component);
		}
	}
}
