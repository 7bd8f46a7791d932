/*
 * Widgets that preview material amounts. CompactMaterialPreviewWidget observes a collection and
 * renders every amount into one text: it appends on additions and rebuilds on removals or
 * invalidation. MaterialPreviewItem shows a single amount, and its tooltip prefers the module made
 * from that material when a GameDB is available. The selection item adds hover highlighting and a
 * click event. The two list widgets build pooled item lists that mirror an observed collection
 * through ObservedCollectionPreview, and the selection list forwards item clicks as
 * MaterialClicked.
 */
using System;
using System.Text;
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GalroLio.Utilities;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
	public class CompactMaterialPreviewWidget : MonoBehaviour, ICollectionObserver<MaterialAmount>
	{
		[SerializeField] TextMeshProUGUI _text;

		IObservedCollection<MaterialAmount> _materials;

		/// <summary>
		/// Holds the text for all current amounts, so an addition can be appended without walking
		/// the collection again.
		/// </summary>
		StringBuilder _buffer = new StringBuilder();

		/// <summary>
		/// Detaches from any previous collection so events aren't received twice; materials must
		/// not be null.
		/// </summary>
		public void Activate(IObservedCollection<MaterialAmount> materials)
		{
			if (_materials != null)
			{
				_materials.RemoveObserver(this);
			}

			_materials = materials;
			_materials.AddObserver(this);
			RefreshMaterialPreview();
		}

		/// <summary>
		/// Requires a prior Activate, since it dereferences the stored collection.
		/// </summary>
		public void Deactivate()
		{
			_materials.RemoveObserver(this);
			_materials = null;
		}

		private void RefreshMaterialPreview()
		{
			// Setting Length to 0 empties the builder while keeping its capacity.
			_buffer.Length = 0;
			foreach (var material in _materials)
			{
				AssetUtility.AppendCompactMaterialAmountString(_buffer, material);
			}
			_text.text = _buffer.ToString();
		}

		void ICollectionObserver<MaterialAmount>.OnCleared(IObservedCollection<MaterialAmount> collection)
		{
			_buffer.Length = 0;
			_text.text = string.Empty;
		}

		void ICollectionObserver<MaterialAmount>.OnAdded(IObservedCollection<MaterialAmount> collection, MaterialAmount material)
		{
			AssetUtility.AppendCompactMaterialAmountString(_buffer, material);
			_text.text = _buffer.ToString();
		}

		/// <summary>
		/// A single entry can't be cut out of the appended text, so the whole text is rebuilt from
		/// the collection.
		/// </summary>
		void ICollectionObserver<MaterialAmount>.OnRemoved(IObservedCollection<MaterialAmount> collection, MaterialAmount value)
		{
            RefreshMaterialPreview();
		}

		void ICollectionObserver<MaterialAmount>.OnInvalidated(IObservedCollection<MaterialAmount> collection)
		{
			RefreshMaterialPreview();
		}
	}

	[RequireComponent(typeof(ProvidedGUITooltip))]
	public class MaterialPreviewItem : MonoBehaviour, ProvidedGUITooltip.ITooltipProvider
	{
		public Image Icon { get { return _icon; } }
		public Image IconBG { get { return _iconBG; } }

		public MaterialAmount Material { get; private set; }

		[SerializeField] Image _icon = null;

		[SerializeField] Image _iconBG = null;

		[SerializeField] TextMeshProUGUI _amountText = null;

		GameDB _gameDB = null;

		private void Awake()
		{
			GetComponent<ProvidedGUITooltip>().SetTooltipProvider(this);
		}

		public void SetGameDB(GameDB gameDB)
		{
			_gameDB = gameDB;
		}

		public void SetData(MaterialAmount material)
		{
			Material = material;
			_amountText.text = material.Amount.ToString();
			_icon.sprite = material.Material.Icon;
		}

		/// <summary>
		/// Without a GameDB this shows only the material name. Otherwise an ID above 0 from the
		/// module lookup counts as a match and shows the module tooltip.
		/// </summary>
		string ProvidedGUITooltip.ITooltipProvider.GetTooltip()
		{
			if (_gameDB == null)
			{
				return Material.Material.Name;
			}

			var moduleOfMat = _gameDB.MaterialModules.Find(Material.Material.ID);
			if (moduleOfMat.ID > 0)
			{
				return AssetUtility.GetModuleTooltip(moduleOfMat);
			}
			return AssetUtility.GetMaterialTooltip(Material.Material);
		}
	}


	public class MaterialPreviewSelectionItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		public MaterialPreviewItem MaterialPreview { get { return _materialPreview; } }

		[SerializeField] MaterialPreviewItem _materialPreview = null;

		[SerializeField] UITheme _theme = null;

		public event Action<PointerEventData, MaterialPreviewSelectionItem> Clicked;

		public void SetData(MaterialAmount matAmount)
		{
			_materialPreview.SetData(matAmount);
			// Color32(255, 255, 255, 50) converts to roughly (1, 1, 1, 0.2), so the theme's dark
			// colour keeps its RGB at about 20% of its alpha. OnPointerExit restores this after
			// hover.
			_materialPreview.IconBG.color = (Color)(_theme.Dark * new Color32(255, 255, 255, 50));
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			Clicked?.Invoke(eventData, this);
		}

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
		{
			MaterialPreview.IconBG.color = _theme.Highlight;
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
		{
			MaterialPreview.IconBG.color = _theme.Dark * new Color32(255, 255, 255, 50);
		}
	}

	public class MaterialPreviewSelectionWidget : MonoBehaviour
	{
		[SerializeField] MaterialPreviewSelectionItem _listItemPrefab = null;

		[SerializeField] UnityEngine.UI.ScrollRect _scrollRect = null;

		[SerializeField] RectTransform _content = null;

		ObservedCollectionPreview<MaterialPreviewSelectionItem, MaterialAmount> _list = null;

		public event Action<MaterialAmount> MaterialClicked;

		public void Activate(IObservedCollection<MaterialAmount> materials)
		{
			if (_list == null)
			{
				// The list is created once and reused. OnItemClicked is attached to items through
				// the pool's callback, and each item is filled by SetData.
				_list = new ObservedCollectionPreview<MaterialPreviewSelectionItem, MaterialAmount>(_content,
					Lifetime.Pooled(_listItemPrefab, item => item.Clicked += OnItemClicked), (item, mat) => item.SetData(mat));
			}

			_list.Activate(materials);
		}

		private void OnItemClicked(PointerEventData eventData, MaterialPreviewSelectionItem clickedItem)
		{
			MaterialClicked?.Invoke(clickedItem.MaterialPreview.Material);
		}

		public void Deactivate()
		{
			if (_list != null)
			{
				_list.Deactivate();
			}
		}

		/// <summary>
		/// Forces a layout pass first so the scroll rect sees current content, then scrolls to the
		/// top (1 is the top).
		/// </summary>
		internal void UpdateScrollRect()
		{
			Canvas.ForceUpdateCanvases();
			_scrollRect.verticalNormalizedPosition = 1;
		}
	}

	public class MaterialPreviewWidget : MonoBehaviour
	{
		[SerializeField] MaterialPreviewItem _listItemPrefab = null;

		[SerializeField] RectTransform _content = null;

		ObservedCollectionPreview<MaterialPreviewItem, MaterialAmount> _list = null;

		GameDB _gameDB = null;

		public void Activate(IObservedCollection<MaterialAmount> materials, GameDB gameDB)
		{
			_gameDB = gameDB;
			if (_list == null)
			{
				// The lambda reads the _gameDB field at fill time, so items filled after a later
				// Activate get that call's GameDB.
				_list = new ObservedCollectionPreview<MaterialPreviewItem, MaterialAmount>(_content,
					Lifetime.Pooled(_listItemPrefab), (item, mat) =>
					{
						item.SetGameDB(_gameDB);
						item.SetData(mat);
					});
			}

			_list.Activate(materials);
		}

		public void Deactivate()
		{
			if (_list != null)
			{
				_list.Deactivate();
			}
		}
	}
}
