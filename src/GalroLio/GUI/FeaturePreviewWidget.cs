/*
 * Mirrors an observed collection of FeatureState as a list of feature widgets. Activate binds the
 * widget to a collection: it initializes the list on first use, moves its observer registration
 * from any previous collection to the new one, and rebuilds the list. After that, collection
 * events keep the list in step: an addition appends one widget, a removal or invalidation rebuilds
 * the whole list, and a clear empties it. Deactivate stops listening.
 */
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    public class FeaturePreviewWidget : MonoBehaviour, ICollectionObserver<FeatureState>
    {
        [SerializeField]
        private FeatureWidget _listItemPrefab;

        [SerializeField]
        private GUIList _list;

        /// <summary>
        /// Set on each Activate call; it decides whether every widget built from then on gets
        /// SetDataWithoutRanges or SetData.
        /// </summary>
        private bool _displayWithoutRanges;

        private IObservedCollection<FeatureState> _features;

        /// <summary>
        /// Ensures _list.Initialize runs only once, even across repeated Activate and Deactivate
        /// calls.
        /// </summary>
        private InitializationFlag _initFlag;

        //--------------------------------------------------------
        public void Activate(IObservedCollection<FeatureState> features, bool displayWithoutRanges = false)
        {
            _displayWithoutRanges = displayWithoutRanges;

            // Init on first activation
            if (_initFlag.IsInitialized == false)
            {
                _list.Initialize();

                _initFlag.Set();
            }

            // Unsubscribes from the old collection so it stops sending events here. Re-activating
            // with the same collection removes and then re-adds the registration, leaving just
            // one.
            if (_features != null)
            {
                _features.RemoveObserver(this);
            }

            _features = features;
            _features.AddObserver(this);

            // The new collection may already hold items, and those never arrive through OnAdded.
            RefreshFeaturePreview();
        }

        public void Deactivate()
        {
            if (_features != null)
            {
                _features.RemoveObserver(this);
                _features = null;
            }
        }

        //--------------------------------------------------------
        private void RefreshFeaturePreview()
        {
            // Clearing first keeps a rebuild from duplicating widgets.
            _list.Clear();

            foreach (var feature in _features)
            {
                var featureWidget = _list.AddNew(_listItemPrefab);
                featureWidget.Initialize();
                if (_displayWithoutRanges)
                {
                    featureWidget.SetDataWithoutRanges(feature, feature.Feature.IsDrawback);
                }
                else
                {
                    featureWidget.SetData(feature, feature.Feature.IsDrawback);
                }

            }
        }

        //--------------------------------------------------------
        void ICollectionObserver<FeatureState>.OnAdded(IObservedCollection<FeatureState> collection, FeatureState value)
        {
            var featureWidget = _list.AddNew(_listItemPrefab);
            featureWidget.Initialize();
            if(_displayWithoutRanges)
            {
                featureWidget.SetDataWithoutRanges(value, value.Feature.IsDrawback);
            }
            else
            {
                featureWidget.SetData(value, value.Feature.IsDrawback);
            }
        }

        void ICollectionObserver<FeatureState>.OnCleared(IObservedCollection<FeatureState> collection)
        {
            _list.Clear();
        }

        void ICollectionObserver<FeatureState>.OnInvalidated(IObservedCollection<FeatureState> collection)
        {
            RefreshFeaturePreview();
        }

        /// <summary>
        /// No widget is tracked per value, so the list is rebuilt from the collection rather than
        /// removing one entry.
        /// </summary>
        void ICollectionObserver<FeatureState>.OnRemoved(IObservedCollection<FeatureState> collection, FeatureState value)
        {
            RefreshFeaturePreview();
        }
    }
}
