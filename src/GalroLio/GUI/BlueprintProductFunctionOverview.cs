using GalroLio.Utilities;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// What the market expects of a product type, shown while a new blueprint's type is chosen:
    /// the expected features and drawbacks and the expected price.
    /// </summary>
    public class BlueprintProductFunctionOverview : MonoBehaviour
    {
        [SerializeField] private FeatureWidget _featureWidgetPrefab = default;
        [SerializeField] private RectTransform _featuresContent = default;
        [SerializeField] private RectTransform _drawbacksContent = default;
        [SerializeField] private TMP_Text _expectedPrice = default;

        private GUIList<FeatureWidget> _featuresList;
        private GUIList<FeatureWidget> _drawbacksList;

        /// <summary>
        /// Must run before SetMarketData, which fills the lists created here.
        /// </summary>
        public void Initialize()
        {
            _featuresList = new GUIList<FeatureWidget>(
                _featuresContent,
                Lifetime.Pooled(_featureWidgetPrefab, (FeatureWidget widget) => widget.Initialize()));
            _drawbacksList = new GUIList<FeatureWidget>(
                _drawbacksContent,
                Lifetime.Pooled(_featureWidgetPrefab, (FeatureWidget widget) => widget.Initialize()));
        }

        /// <summary>
        /// A null model (a type without market data) leaves the overview empty.
        /// </summary>
        public void SetMarketData(ProductMarketModel model)
        {
            _featuresList.Clear();
            _drawbacksList.Clear();
            _expectedPrice.text = string.Empty;
            if (model == null)
            {
                return;
            }

            for (int i = 0; i < model.ExpectedFeatures.Length; i++)
            {
                _featuresList.Add().SetDataWithoutRanges(new FeatureState(model.ExpectedFeatures[i], null), false);
            }
            for (int i = 0; i < model.Drawbacks.Length; i++)
            {
                _drawbacksList.Add().SetDataWithoutRanges(new FeatureState(model.Drawbacks[i], null), true);
            }
            _expectedPrice.text = model.ExpectedPrice.ToMonetaryString();
        }
    }
}
