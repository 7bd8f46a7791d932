using System;
using System.Collections.Generic;
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A vertical list of item models that may be very long: only the models in view get a view,
    /// views are pooled and handed to other models as the list scrolls or changes. Models hidden
    /// by the string or ID filter take no place. A click on a model either raises ItemClicked or
    /// selects it, depending on Mode.
    /// </summary>
    public class GUILongScrollList : MonoBehaviour, ILongListItemModelNotifyer
    {
        public enum InteractionMode
        {
            /// <summary>
            /// Clicks raise ItemClicked and select nothing.
            /// </summary>
            ItemClick,
            /// <summary>
            /// Clicks select the model in Selection.
            /// </summary>
            ItemSelect
        }

        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private InteractionMode _mode = InteractionMode.ItemSelect;

        private readonly List<ILongListItemModel> _models = new List<ILongListItemModel>();
        private readonly List<ILongListItemModel> _shownModels = new List<ILongListItemModel>();
        private readonly Dictionary<ILongListItemModel, ILongListItemView> _views = new Dictionary<ILongListItemModel, ILongListItemView>();

        private Func<ILongListItemView> _spawnView;
        private Action<ILongListItemView> _releaseView;
        private float _itemHeight;

        private bool _dirty;
        private float _shownScrollPosition;

        public InteractionMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public GUISelection<ILongListItemModel> Selection { get; private set; }

        public GUIStringItemFilter StringFilter { get; private set; }

        public GUIIDItemFilter IDFilter { get; private set; }

        /// <summary>
        /// Raised for clicks in ItemClick mode.
        /// </summary>
        public event Action<ILongListItemModel> ItemClicked;

        /// <summary>
        /// All models, those hidden by a filter included.
        /// </summary>
        public int Count { get { return _models.Count; } }

        public ILongListItemModel this[int index] { get { return _models[index]; } }

        /// <summary>
        /// Views are made from viewPrefab (pooled) for models of type TModel. Every view is as
        /// high as the prefab.
        /// </summary>
        public void Initialize<TView, TModel>(TView viewPrefab)
            where TView : MonoBehaviour, ILongListItemView
            where TModel : ILongListItemModel
        {
            ILifetimeManager<TView> views = new PooledLifetime<TView>(new PrototypeSpawner<TView>(viewPrefab));
            _spawnView = () => views.Instantiate(_scrollRect.content);
            _releaseView = view => views.Release((TView)view);
            _itemHeight = viewPrefab.GetHeight();
            // A new list shows its start.
            _scrollRect.verticalNormalizedPosition = 1f;

            Selection = new GUISelection<ILongListItemModel>();
            StringFilter = new GUIStringItemFilter();
            IDFilter = new GUIIDItemFilter();
        }

        /// <summary>
        /// Adds the model at the end and returns it.
        /// </summary>
        public TModel Add<TModel>(TModel model) where TModel : ILongListItemModel
        {
            _models.Add(model);
            model.OnPointerClick += OnModelClicked;
            model.RegisterForChangeNotification(this);
            IDFilter.Register(model);
            StringFilter.Register(model);

            _dirty = true;
            return model;
        }

        /// <summary>
        /// A removed model that was selected leaves nothing selected.
        /// </summary>
        public void Remove(ILongListItemModel model)
        {
            if (_models.Remove(model))
            {
                Detach(model);
                Selection.Unregister(model);
                _dirty = true;
            }
        }

        /// <summary>
        /// Removes all models. The selection is kept, so the caller can read it while refilling
        /// the list and select the matching new model.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < _models.Count; i++)
            {
                Detach(_models[i]);
            }

            _models.Clear();
            _dirty = true;
        }

        /// <summary>
        /// 0 scrolls to the start of the list, 1 to its end.
        /// </summary>
        public void SetNormalizedScrollPos(float position)
        {
            _scrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp01(position);
            _dirty = true;
        }

        private void OnEnable()
        {
            _dirty = true;
        }

        /// <summary>
        /// Views follow the models once per frame, after all changes of the frame.
        /// </summary>
        private void LateUpdate()
        {
            if (_spawnView != null && (_dirty || _shownScrollPosition != _scrollRect.verticalNormalizedPosition))
            {
                UpdateViews();
            }
        }

        private void Detach(ILongListItemModel model)
        {
            model.OnPointerClick -= OnModelClicked;
            model.UnregisterForChangeNotification(this);
            IDFilter.Unregister(model);
            StringFilter.Unregister(model);

            ILongListItemView view;
            if (_views.TryGetValue(model, out view))
            {
                _views.Remove(model);
                _releaseView(view);
            }
        }

        private void OnModelClicked(ILongListItemModel model)
        {
            if (_mode == InteractionMode.ItemClick)
            {
                if (ItemClicked != null)
                {
                    ItemClicked(model);
                }
            }
            else
            {
                Selection.SetSelection(model);
            }
        }

        /// <summary>
        /// Lays the visible models out from the top of the content, one item height each, and
        /// gives views to those inside the scroll rect's rect (plus one for a partly shown item).
        /// Views of models that left the view go back to the pool before new ones are taken.
        /// </summary>
        private void UpdateViews()
        {
            _dirty = false;
            _shownScrollPosition = _scrollRect.verticalNormalizedPosition;

            _shownModels.Clear();
            for (int i = 0; i < _models.Count; i++)
            {
                if (_models[i].IsVisible())
                {
                    _shownModels.Add(_models[i]);
                }
            }

            RectTransform content = _scrollRect.content;
            float contentHeight = _shownModels.Count * _itemHeight;
            content.sizeDelta = new Vector2(content.sizeDelta.x, contentHeight);

            int first = 0;
            int end = _shownModels.Count;
            if (_itemHeight > 0f)
            {
                float viewportHeight = ((RectTransform)_scrollRect.transform).rect.height;
                float scrollOffset = (1f - Mathf.Clamp01(_shownScrollPosition)) * Mathf.Max(0f, contentHeight - viewportHeight);
                first = Mathf.Clamp(Mathf.FloorToInt(scrollOffset / _itemHeight), 0, _shownModels.Count);
                end = Mathf.Min(_shownModels.Count, first + Mathf.CeilToInt(viewportHeight / _itemHeight) + 1);
            }

            HashSet<ILongListItemModel> inView = new HashSet<ILongListItemModel>();
            for (int i = first; i < end; i++)
            {
                inView.Add(_shownModels[i]);
            }

            List<ILongListItemModel> leaving = new List<ILongListItemModel>();
            foreach (KeyValuePair<ILongListItemModel, ILongListItemView> pair in _views)
            {
                if (!inView.Contains(pair.Key))
                {
                    leaving.Add(pair.Key);
                }
            }

            for (int i = 0; i < leaving.Count; i++)
            {
                _releaseView(_views[leaving[i]]);
                _views.Remove(leaving[i]);
            }

            for (int i = first; i < end; i++)
            {
                ILongListItemModel model = _shownModels[i];
                ILongListItemView view;
                if (!_views.TryGetValue(model, out view))
                {
                    view = _spawnView();
                    view.UpdateModel(model);
                    _views.Add(model, view);
                }

                RectTransform viewRect = (RectTransform)view.GetObjectReference().transform;
                viewRect.anchoredPosition = new Vector2(viewRect.anchoredPosition.x, -i * _itemHeight);
            }
        }

        void ILongListItemModelNotifyer.NotifyModelDataChanged(ILongListItemModel model)
        {
        }

        void ILongListItemModelNotifyer.NotifyModelVisibilityChanged(ILongListItemModel model)
        {
            _dirty = true;
        }

        void ILongListItemModelNotifyer.NotifyModelSelectionChanged(ILongListItemModel model)
        {
        }
    }
}
