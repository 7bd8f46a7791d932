/*
 * Shows module icons in a GUIList that mirrors an observed module collection, with each item's
 * tooltip showing the module name. Activate initialises the list once, moves the subscription to
 * the new collection and rebuilds. Additions are appended, a clear empties the list, and removals
 * or invalidation rebuild everything.
 */
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
	public class ModulePreviewItem : MonoBehaviour, ProvidedGUITooltip.ITooltipProvider
	{
		[SerializeField] UnityEngine.UI.Image _image = null;

		Module _module;

		private void Awake()
		{
			GetComponent<ProvidedGUITooltip>().SetTooltipProvider(this);
		}

		public void SetData(Module module)
		{
			_module = module;
			_image.sprite = module.Icon;
		}

		string ProvidedGUITooltip.ITooltipProvider.GetTooltip()
		{
			return _module.Name;
		}
	}

    public class ModulePreviewWidget : MonoBehaviour, ICollectionObserver<Module>
	{
		[SerializeField] ModulePreviewItem _listItemPrefab = null;

		[SerializeField] GUIList _list = null;

		IObservedCollection<Module> _modules;

		InitializationFlag _initFlag;

		public void Activate(IObservedCollection<Module> modules)
		{
			// The flag keeps GUIList.Initialize from running again on later activations.
			if (!_initFlag.IsInitialized)
			{
				_list.Initialize();
				_initFlag.Set();
			}

			if (_modules != null)
			{
				_modules.RemoveObserver(this);
			}

			_modules = modules;
			_modules.AddObserver(this);
			RefreshModulePreview();
		}

		public void Deactivate()
		{
			if (_modules != null)
			{
				_modules.RemoveObserver(this);
				_modules = null;
			}
		}

		private void RefreshModulePreview()
		{
			_list.Clear();
			foreach (var material in _modules)
			{
				ModulePreviewItem matPreview = _list.AddNew<ModulePreviewItem>(_listItemPrefab, string.Empty);
				matPreview.SetData(material);
			}
		}

		void ICollectionObserver<Module>.OnAdded(IObservedCollection<Module> collection, Module value)
		{
			_list.AddNew<ModulePreviewItem>(_listItemPrefab, string.Empty).SetData(value);
		}

		void ICollectionObserver<Module>.OnCleared(IObservedCollection<Module> collection)
		{
			_list.Clear();
		}

		void ICollectionObserver<Module>.OnInvalidated(IObservedCollection<Module> collection)
		{
			RefreshModulePreview();
		}

		/// <summary>
		/// Removal rebuilds the whole list rather than locating the matching item.
		/// </summary>
		void ICollectionObserver<Module>.OnRemoved(IObservedCollection<Module> collection, Module value)
		{
			RefreshModulePreview();
		}
	}
}
