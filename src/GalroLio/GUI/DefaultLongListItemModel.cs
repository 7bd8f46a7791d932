/*
 * Holds the data for one long-list row in fixed-size arrays of uints, strings and sprites, along
 * with selection, visibility and hover flags. Registered notifyers, such as row views, are told
 * when data, visibility or selection changes. The fluent With* setters can skip that notice.
 * Filters test string or uint slot 0 and set visibility, which notifies only on a real change.
 * Hover calls pass the stored outlineable object to optional enter and exit callbacks and send no
 * notifications.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

namespace GalroLio.GUI
{
	public sealed class DefaultLongListItemModel : ILongListItemModel
	{
		public delegate void HoverOutlineDelegate(IOutlineable outlinedObject);
		
		bool _visibleInternal = false;
		bool _selected = false;
		List<ILongListItemModelNotifyer> _changeNotifyers = new List<ILongListItemModelNotifyer>();
		System.Action<ILongListItemModel> _clickEvent;

		uint[] _uints;
		string[] _texts;
		Sprite[] _sprites;

		bool _hoverFlag = false;

		IOutlineable _outlinedObject = null;

		HoverOutlineDelegate _enterCallback = null;
		HoverOutlineDelegate _exitCallback = null;

		/// <summary>
		/// Notifies only when the value actually changes, so a filter that leaves an item visible
		/// sends nothing.
		/// </summary>
		private bool _visible { get { return _visibleInternal; } set { bool differs = value != _visibleInternal; _visibleInternal = value; if (differs) { SendVisibilityChangeNotifications(); } } }
		
		#region METHODS

		/// <summary>
		/// Gives one slot of each kind, so key 0, which the filters and the With* defaults use, is
		/// always valid.
		/// </summary>
		public DefaultLongListItemModel()
		{
			_uints = new uint[1];
			_texts = new string[1];
			_sprites = new Sprite[1];
		}
		
		/// <summary>
		/// Sizes are fixed here. A With* call whose key is at or past a size throws an index error.
		/// Zero sizes make every TryGet of that kind return false.
		/// </summary>
		public DefaultLongListItemModel(uint numUInts, uint numTexts, uint numIcons)
		{
			_uints = new uint[numUInts];
			_texts = new string[numTexts];
			_sprites = new Sprite[numIcons];
		}

		#endregion METHODS

		#region IGUISelectable

		/// <summary>
		/// The eventData is not passed on; handlers receive only this model.
		/// </summary>
		public void Click(PointerEventData eventData)
		{
			if (_clickEvent != null)
			{
				_clickEvent(this);
			}
		}

		event Action<ILongListItemModel> IGUISelectable<ILongListItemModel>.OnPointerClick
		{
			add
			{
				_clickEvent += value;
			}

			remove
			{
				_clickEvent -= value;
			}
		}

		void IGUISelectable<ILongListItemModel>.OnDeselect() 
		{
			_selected = false;
			SendSelectionChangeNotifications();
		}

		void IGUISelectable<ILongListItemModel>.OnSelect()
		{
			_selected = true;
			SendSelectionChangeNotifications();
		}

		#endregion IGUISelectable

		#region ILongListItemModel

		public bool IsSelected()
		{
			return _selected;
		}

		/// <summary>
		/// An in-range slot that was never set still returns true, with 0 here, or null for sprites
		/// and strings. An out-of-range key gives the default value and false.
		/// </summary>
		public bool TryGetUInt(int key, out uint output)
		{
			if (_uints.Length > key)
			{
				output = _uints[key];
				return true;
			}
			else
			{
				output = 0;
				return false;
			}
		}
	
		public bool TryGetSprite(int key, out Sprite output)
		{
			if (_sprites.Length > key)
			{
				output = _sprites[key];
				return true;
			}
			else
			{
				output = null;
				return false;
			}
		}

		/// <summary>
		/// In-range but unset yields null, while out of range yields string.Empty, so callers may
		/// see either.
		/// </summary>
		public bool TryGetString(int key, out string output)
		{
			if (_texts.Length > key)
			{
				output = _texts[key];
				return true;
			}
			else
			{
				output = string.Empty;
				return false;
			}
		}

		/// <summary>
		/// Duplicates are not checked: a notifyer registered twice gets each notice twice, and
		/// Remove drops one entry.
		/// </summary>
		public void RegisterForChangeNotification(ILongListItemModelNotifyer notifyer)
		{
			_changeNotifyers.Add(notifyer);
		}

		public void UnregisterForChangeNotification(ILongListItemModelNotifyer notifyer)
		{
			_changeNotifyers.Remove(notifyer);
		}

		private void SendDataChangeNotifications()
		{
			for (int i = 0; i < _changeNotifyers.Count; ++i)
			{
				_changeNotifyers[i].NotifyModelDataChanged(this);
			}
		}
		
		private void SendVisibilityChangeNotifications()
		{
			for (int i = 0; i < _changeNotifyers.Count; ++i)
			{
				_changeNotifyers[i].NotifyModelVisibilityChanged(this);
			}
		}

		private void SendSelectionChangeNotifications()
		{
			for (int i = 0; i < _changeNotifyers.Count; ++i)
			{
				_changeNotifyers[i].NotifyModelSelectionChanged(this);
			}
		}

		/// <summary>
		/// With notify false, registered views keep their old display until something else makes
		/// them redraw.
		/// </summary>
		public DefaultLongListItemModel WithText(string text, int key = 0, bool notify = true)
		{
			_texts[key] = text;

			if (notify)
			{
				SendDataChangeNotifications();
			}

			return this;
		}

		public DefaultLongListItemModel WithSprite(Sprite icon, int key = 0, bool notify = true)
		{
			_sprites[key] = icon;

			if (notify)
			{
				SendDataChangeNotifications();
			}

			return this;
		}

		public DefaultLongListItemModel WithUInt(uint customID, int key = 0, bool notify = true)
		{
			_uints[key] = customID;

			if (notify)
			{
				SendDataChangeNotifications();
			}

			return this;
		}

		#endregion ILongListItemModel
		#region FILTERABLE INTERFACES
		/// <summary>
		/// Filters see slot 0; with zero string slots the filter receives string.Empty, and with
		/// zero uint slots it receives 0.
		/// </summary>
		void IGUIFilterable<string>.OnFilterChanged(FilterMethod<string> filterMethod)
		{
			string itemData;
			TryGetString(0, out itemData);

			_visible = filterMethod(itemData);
		}
		void IGUIFilterable<uint>.OnFilterChanged(FilterMethod<uint> filterMethod)
		{
			uint itemData;
			TryGetUInt(0, out itemData);

			_visible = filterMethod(itemData);
		}
		public bool IsVisible()
		{
			return _visible;
		}
		#endregion

		#region HOVER OUTLINE
		/// <summary>
		/// Stores the callbacks and object for StartHover and EndHover; a null callback is simply
		/// skipped.
		/// </summary>
		public DefaultLongListItemModel WithHoverOutline(IOutlineable outlinedObject, HoverOutlineDelegate enterCallback, HoverOutlineDelegate exitCallback)
		{
			_outlinedObject = outlinedObject;
			_enterCallback = enterCallback;
			_exitCallback = exitCallback;

			return this;
		}

		public bool IsHoveredOver()
		{
			return _hoverFlag;
		}
		/// <summary>
		/// The flag is set before the callback runs, so the callback already sees IsHoveredOver as
		/// true.
		/// </summary>
		public void StartHover()
		{
			_hoverFlag = true;

			// Callback opportunity to do outline
			if (_enterCallback != null)
			{
				_enterCallback(_outlinedObject);
			}
		}
		public void EndHover()
		{
			_hoverFlag = false;

			// Callback opportunity to do outline
			if (_exitCallback != null)
			{
				_exitCallback(_outlinedObject);
			}
		}

		#endregion
	}
}
