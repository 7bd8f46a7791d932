/*
 * Serializable holder for a three-Image color palette. Connector<T> binds an owning item and
 * writes delegates into the caller's fields to apply a palette, hide or show all three images.
 * Each delegate returns the item for chaining.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    [System.Serializable]
	public sealed class ItemPaletteComponent
	{
		//========================================
		// DELEGATES
		//========================================

		public delegate T SetPalette<T>(Color[] colors);
		public delegate T Hide<T>();
		public delegate T Show<T>();

		/// <summary>
		/// Operations are private and exposed only as delegates through the Connect* methods.
		/// </summary>
		public class Connector<T>
		{
			ItemPaletteComponent _itemComponent;
			T _item;

			//========================================
			// CONSTRUCTOR
			//========================================

			public Connector(T item, ItemPaletteComponent itemComponent)
			{
				_itemComponent = itemComponent;
				_item = item;
			}

			//========================================
			// PRIVATE METHODS
			//========================================

			T WithPalette(Color[] colors)
			{
				// Only the array reference is checked; entries 0 to 2 are used directly. The array
				// and colors must each hold at least three items, and entries past index 2 are
				// ignored.
				if (_itemComponent.IsReferenceSet == false)
					return _item;

				_itemComponent.Images[0].gameObject.SetActive(true);
				_itemComponent.Images[1].gameObject.SetActive(true);
				_itemComponent.Images[2].gameObject.SetActive(true);

				_itemComponent.Images[0].color = colors[0];
				_itemComponent.Images[1].color = colors[1];
				_itemComponent.Images[2].color = colors[2];

				return _item;
			}

			/// <summary>
			/// Toggles exactly the first three images, skipped when the array itself is absent.
			/// </summary>
			T Hide()
			{
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.Images[0].gameObject.SetActive(false);
					_itemComponent.Images[1].gameObject.SetActive(false);
					_itemComponent.Images[2].gameObject.SetActive(false);
				}

				return _item;
			}

			T Show()
			{
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.Images[0].gameObject.SetActive(true);
					_itemComponent.Images[1].gameObject.SetActive(true);
					_itemComponent.Images[2].gameObject.SetActive(true);
				}

				return _item;
			}

			//========================================
			// PUBLIC METHODS
			//========================================

			public Connector<T> ConnectWithPaletteDelegate(ref SetPalette<T> withDelegate)
			{
				// Assigns through ref and returns this so connections chain.
				withDelegate = WithPalette;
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
		private Image[] _images = new Image[3];		/** Palette of Colors this Model Item can use? */	

		//========================================
		// GETTER/SETTER
		//========================================

		// Getter / Setter for Internal Images
		public Image[] Images { get { return _images; } }
		/// <summary>
		/// True whenever the array exists, even if its elements are unassigned; by default it is a
		/// three-slot array.
		/// </summary>
		public bool IsReferenceSet { get { return _images != null; } }

		//========================================
		// FACTORIES
		//========================================

		public static Connector<T> DelegateConnections<T>(T item, ItemPaletteComponent component)
		{
			return new Connector<T>(item, component);
		}
	}
}
