/*
 * Shows a summary of a blueprint: one pooled widget per feature and per drawback in two separate
 * containers, plus the full features panel, the market appeal rating, the minimum feature value
 * and the price. Initialize must run first because it builds both widget lists and prepares the
 * panel. SetBlueprintModel then clears everything and refills it from the model, and Clear resets
 * it to an empty state.
 */
using UnityEngine;
using engineflats;
using GalroLio.Utilities;
using TMPro;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class BlueprintProductOverview : MonoBehaviour
    {
        [SerializeField] private RectTransform _rt = default;

        [SerializeField] private FeatureWidget _featureWidgetPrefab = default;

        [SerializeField] private RectTransform _mandatoryFeaturesContent = default;
        [SerializeField] private RectTransform _drawbacksContent = default;
        [SerializeField] private ProductFeaturesPanel _allFeatures = default;

        [SerializeField] private MarketRatingWidget _marketAppeal = default;
        [SerializeField] private TMP_Text _minFeatureValue = default;
        [SerializeField] private TMP_Text _maxPriceValue = default;

        private GUIList<FeatureWidget> _featuresList = default;
        private GUIList<FeatureWidget> _drawbacksList = default;

        /// <summary>
        /// Both lists share one prefab but keep separate containers and pools, and each pool's
        /// callback calls Initialize on its widgets.
        /// </summary>
        public void Initialize()
        {
            _featuresList = new GUIList<FeatureWidget>(
                _mandatoryFeaturesContent,
                Lifetime.Pooled(_featureWidgetPrefab, (FeatureWidget widget) => 
                {
                    widget.Initialize();
                }));
            _drawbacksList = new GUIList<FeatureWidget>(
                _drawbacksContent,
                Lifetime.Pooled(_featureWidgetPrefab, (FeatureWidget widget) => 
                {
                    widget.Initialize();
                }));

            _allFeatures.Initialize();
            Clear();

            LayoutRebuilder.ForceRebuildLayoutImmediate(_rt);
        }

        public void SetBlueprintModel(BlueprintModel model)
        {
            // Clearing first stops widgets from a previous model piling up in the lists.
            Clear();

            for (int i = 0; i < model.Features.Length; i++)
            {
                var widget = _featuresList.Add();
                widget.SetData(model.Features[i]);
                // Mandatory status comes from the blueprint's type, not from the feature data,
                // whereas drawbacks below are always marked non-mandatory.
                widget.IsMandatory = model.Type.IsFeatureMandatory(model.Features[i].Feature);
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(_mandatoryFeaturesContent);

            for (int i = 0; i < model.Drawbacks.Length; i++)
            {
                var widget = _drawbacksList.Add();
                widget.SetData(model.Drawbacks[i], true);

                widget.IsMandatory = false;
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(_drawbacksContent);
            // The root is rebuilt last so its layout measures containers that were already resized
            // above.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rt);

            _allFeatures.SetModel(model);
            _marketAppeal.SetRatingValue(model.MarketAppeal, true);

            // The stored value is shown divided by ten with one decimal; for example 35 becomes
            // "3.5".
            _minFeatureValue.text = (model.MinFeatureValue / 10f).ToString("0.0");
            _maxPriceValue.text = model.Price.ToMonetaryString();
        }

        public void Clear()
        {
            _marketAppeal.SetRatingValue(0f, false);
            _featuresList.Clear();
            _drawbacksList.Clear();
            _allFeatures.Clear();
        }
    }
}
