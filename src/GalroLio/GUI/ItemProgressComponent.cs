/*
 * Serializable wrapper around an optional ProgressBar. Connector<T> binds an owning item and
 * writes delegates into the caller's fields to set progress, text color or label, or to hide or
 * show the bar. Each delegate returns the item for chaining and does nothing when no bar is
 * assigned.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    [System.Serializable]
	public class ItemProgressComponent
	{
		//========================================
		// DELEGATES
		//========================================

		public delegate T SetMode<T>(bool inProgress);
		public delegate T SetProgress<T>(float progress, float maxProgress);
		public delegate T SetTextColor<T>(Color color);
		public delegate T SetText<T>(string text);
		public delegate T Hide<T>();
		public delegate T Show<T>();

		/// <summary>
		/// Operations are private and reached only through the delegates the Connect* methods
		/// assign.
		/// </summary>
		public class Connector<T>
		{
			ItemProgressComponent _itemComponent;
			T _item;

			//========================================
			// CONSTRUCTOR
			//========================================

			public Connector(T item, ItemProgressComponent itemComponent)
			{
				_itemComponent = itemComponent;
				_item = item;
			}

			//========================================
			// PRIVATE METHODS
			//========================================

			T WithProgress(float progress, float maxProgress)
			{
				// Showing the bar comes first, then both values go to ProgressBar.SetProgress,
				// which does any ratio math.
				if (_itemComponent.IsReferenceSet == false)
					return _item;

				_itemComponent.ProgressBar.gameObject.SetActive(true);
				_itemComponent.ProgressBar.SetProgress(progress, maxProgress);

				return _item;
			}

			T WithoutProgress()
			{
				if (_itemComponent.IsReferenceSet == false)
					return _item;

				_itemComponent.ProgressBar.gameObject.SetActive(false);

				return _item;
			}

			T WithTextColor(Color color)
			{
				// Text color and label do not activate the bar; on a hidden bar they show only
				// after Show or WithProgress.
				if (_itemComponent.IsReferenceSet == false)
					return _item;

				_itemComponent.ProgressBar.SetTextColor(color);

				return _item;
			}

			T WithText(string text)
			{
				if (_itemComponent.IsReferenceSet == false)
					return _item;

				_itemComponent.ProgressBar.SetLabel(text);

				return _item;
			}

			T Hide()
			{
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.ProgressBar.gameObject.SetActive(false);
				}

				return _item;
			}

			T Show()
			{
				if (_itemComponent.IsReferenceSet)
				{
					_itemComponent.ProgressBar.gameObject.SetActive(true);
				}

				return _item;
			}

			//========================================
			// PUBLIC METHODS
			//========================================

			public Connector<T> ConnectWithProgressDelegate(ref SetProgress<T> progressDelegate)
			{
				// Assigns through ref and returns this so several connections chain in one
				// expression.
				progressDelegate = WithProgress;
				return this;
			}

			public Connector<T> ConnectWithTextColorDelegate(ref SetTextColor<T> textColorDelegate)
			{
				textColorDelegate = WithTextColor;
				return this;
			}

			public Connector<T> ConnectWithTextDelegate(ref SetText<T> textDelegate)
			{
				textDelegate = WithText;
				return this;
			}

			public Connector<T> ConnectWithHideDelegate(ref Hide<T> hideDelegate)
			{
				hideDelegate = this.Hide;
				return this;
			}

			public Connector<T> ConnectWithShowDelegate(ref Show<T> showDelegate)
			{
				showDelegate = this.Show;
				return this;
			}
		}

		//========================================
		// VARIABLES
		//========================================

		[SerializeField]
		private ProgressBar _progressBar;

		//========================================
		// GETTER/SETTER
		//========================================

		// Getter for Internal Progress Bar
		public ProgressBar ProgressBar { get { return _progressBar; } }
		/// <summary>
		/// Uses Unity's object comparison, so a destroyed bar counts as not set.
		/// </summary>
		public bool IsReferenceSet { get { return _progressBar != null; } }

		//========================================
		// FACTORIES
		//========================================

		public static Connector<T> DelegateConnections<T>(T item, ItemProgressComponent component)
		{
			return new Connector<T>(item, component);
		}
	}
}
