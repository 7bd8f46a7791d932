using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalroLio.GUI
{
	[RequireComponent(typeof(RectTransform))]
	public class GUIList : MonoBehaviour
	{
		[SerializeField] private RectTransform _contentRect;

		public RectTransform ContentRect
		{
			get
			{
				return _contentRect;
			}
		}

		private ScrollRect _scrollRect;
		private List<GameObject> _items;

		/// <summary>
		/// Reads and writes whichever axis the ScrollRect scrolls; with no ScrollRect it reads 0
		/// and ignores writes.
		/// </summary>
		private float NormalizedScrollPosition
		{
			get
			{
				if (_scrollRect == null)
				{
					return 0.0f;
				}

				return _scrollRect.vertical ? _scrollRect.verticalNormalizedPosition : _scrollRect.horizontalNormalizedPosition;
			}
			set
			{
				if (_scrollRect == null)
				{
					return;
				}

				if (_scrollRect.vertical)
				{
					_scrollRect.verticalNormalizedPosition = value;
				}
				else
				{
					_scrollRect.horizontalNormalizedPosition = value;
				}
			}
		}

		/// <summary>
		/// Initialize references. Call this method in Awake.
		/// </summary>
		public void Initialize()
		{
			_scrollRect = GetComponent<ScrollRect>();
			_items = new List<GameObject>();
		}

		/// <summary>
		/// Add new item to the list. Creates new item based on the prefab. The optional name is applied to the gameobject.
		/// Returns specialized script component of prefab.
		/// </summary>
		public T AddNew<T>(T prefab, string name = "")
			where T : MonoBehaviour
		{
			// Spawned under the content rect, so a layout group on it places the new item at the
			// end.
			T spawn = Instantiate(prefab, _contentRect);
			_items.Add(spawn.gameObject);

			if (name.Length > 0)
			{
				spawn.name = name;
			}

			return spawn;
		}

		/// <summary>
		/// Add existing gameobject to the list.
		/// </summary>
		public void AddExisting<T>(T item)
			where T : MonoBehaviour
		{
            item.transform.SetParent(_contentRect);
			_items.Add(item.gameObject);
		}

		public void RemoveItem<T>(T item)
			where T : MonoBehaviour
		{
			// Only items owned by this list are destroyed; a foreign item is left untouched.
			if (_items.Remove(item.gameObject))
			{
				DestroyImmediate(item.gameObject);
			}
		}

		public int IndexOf<T>(T item)
			where T : MonoBehaviour
		{
			// Searches from the end, so with duplicates the last match wins; returns -1 when not
			// found.
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				T item2 = _items[i].GetComponent<T>();

				if (item2 == item)
				{
					return i;
				}
			}

			return -1;
		}

		public T GetItem<T>(int index)
		{
			return _items[index].GetComponent<T>();
		}

		public int Count
		{
			get
			{
				return _items.Count;
			}
		}

		public void UpdateListLayout()
		{
			// A second rebuild follows because nested layout sizes may only settle after the first
			// pass.
			LayoutRebuilder.ForceRebuildLayoutImmediate(_contentRect);

			// In case the layout settings didn't cover for the content growing, the items will be out of the rect.
			LayoutRebuilder.ForceRebuildLayoutImmediate(_contentRect);

			// Clamping pulls the view back into range when content shrinks below the old position.
			NormalizedScrollPosition = Mathf.Clamp01(NormalizedScrollPosition);
		}

		/// <summary>
		/// Destroys all items and keeps the content size. Use this method to show meaningful loading animation.
		/// </summary>
		public ListScrollInfo Clear()
		{
			// If we don't want to jump to the top

			float normalized = NormalizedScrollPosition;

			// An empty list stores 1, the top for vertical scrolling, since a normalized position
			// of 1 is the top edge.
			if (_items.Count == 0) // "emptiness" is default opposite state
			{
				normalized = 1;// yes scroll position is flipped
			}

			ListScrollInfo info = new ListScrollInfo()
			{
				NormalizedScrollPosition = normalized
			};

			// Destroys from the end so indices stay valid while items go.
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				DestroyImmediate(_items[i]);
			}
			_items.Clear();

			UpdateListLayout();

			// The view starts at the top after clearing; call RestoreScrollPos with the returned
			// info once items are refilled.
			NormalizedScrollPosition = 1;

			return info;
		}

		public void Sort<TKey>(Func<GameObject, TKey> keyselector)
		{
			GameObject[] sortedItems = _items.OrderBy(keyselector).ToArray();

			// Assigning indices in ascending order works because each move places an item before
			// all later ones, keeping list order and sibling order in step.
			for (int i = 0; i < sortedItems.Length; i++)
			{
				SetIndexOf(sortedItems[i], i);
			}
		}

		public void SetIndexOf(GameObject item, int index)
		{
			_items.SetIndexOf(item, index);
			item.transform.SetSiblingIndex(index);
		}

		public void RestoreScrollPos(ListScrollInfo scrollInfo)
		{
			NormalizedScrollPosition = scrollInfo.NormalizedScrollPosition;
		}
	}
}
