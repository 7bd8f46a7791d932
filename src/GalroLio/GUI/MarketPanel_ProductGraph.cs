/*
 * Draws a product bar graph with two data sets, sold units and market share, chosen by two
 * toggles. UpdateGraphData stores both sets and draws the one the first toggle selects, and each
 * toggle redraws from the stored set when it turns on. Each bar's height is its value divided by
 * the set's Max.
 */
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Utilities.Localization;

namespace GalroLio.GUI {
    public class MarketPanel_ProductGraph : MonoBehaviour {

        [SerializeField] private UITheme _theme = null;


        [SerializeField] private MarketGraphBar[] _marketGraphBars = null;

        /// <summary>
        /// Labels is static and shared by all graphs; it and Values need at least as many entries
        /// as there are bars.
        /// </summary>
        public struct MarketPanel_ProductGraphData {
            public string Header;

            public float[] Values;

            public float Max;

            public static string[] Labels;
        }

        private MarketPanel_ProductGraphData _valuesSoldUnits;
        private MarketPanel_ProductGraphData _valuesMarketShare;

        [SerializeField] private GUIToggle _graph1Toggle = null;
        [SerializeField] private GUIToggle _graph2Toggle = null;

        /// <summary>
        /// Stops the toggle listeners from being added twice when Initialize is called again.
        /// </summary>
        private InitializationFlag _initFlag;

        public void Initialize() {
            if (!_initFlag.IsInitialized) {
                _graph1Toggle.onValueChanged.AddListener(OnGraphUnitsTogglePressed);
                _graph2Toggle.onValueChanged.AddListener(OnGraphMarketShareTogglePressed);

                _initFlag.Set();
            }
        }

        public void UpdateGraphData(MarketPanel_ProductGraphData dataSoldUnits, MarketPanel_ProductGraphData dataMarketShare) {
            _valuesSoldUnits = dataSoldUnits;
            _valuesMarketShare = dataMarketShare;

            // Sold units use the theme highlight color with no suffix; market share uses the
            // selection color with a "%" suffix.
            if (_graph1Toggle.isOn) {
                ShowGraph(_valuesSoldUnits, _theme.Highlight, string.Empty);
            } else {
                ShowGraph(_valuesMarketShare, _theme.Selection, "%");
            }
        }

        /// <summary>
        /// Only turning the toggle on redraws; turning it off does nothing.
        /// </summary>
        void OnGraphUnitsTogglePressed(bool isOn, GUIToggle.ToggleReason reason) {
            if (isOn) {
                ShowGraph(_valuesSoldUnits, _theme.Highlight, string.Empty);
            }
        }

        private void OnGraphMarketShareTogglePressed(bool isOn, GUIToggle.ToggleReason reason) {
            if (isOn) {
                ShowGraph(_valuesMarketShare, _theme.Selection, "%");
            }
        }

        private void ShowGraph(MarketPanel_ProductGraphData productGraphData, Color graphColor, string valueLabelSuffix) {
            // Null or empty values are logged and the bars keep their previous state.
            if (productGraphData.Values == null || productGraphData.Values.Length == 0) {
                Debug.LogWarning("MarketPanel_ProductGrap: No Data received");
                return;
            }
            float max = productGraphData.Max;
            for (int i = 0; i < _marketGraphBars.Length; i++) {
                _marketGraphBars[i].SetLabel(MarketPanel_ProductGraphData.Labels[i]);
                // A Max of 0 gives every bar zero height, with no division, while the labels still
                // show the raw values; otherwise a value of 30 with Max 120 gives a height of
                // 0.25.
                if (max == 0f) {
                    _marketGraphBars[i].SetValue(0f,
                        productGraphData.Values[i].ToString() + valueLabelSuffix, graphColor, false);
                } else {
                    _marketGraphBars[i].SetValue(productGraphData.Values[i] / max,
                        productGraphData.Values[i].ToString() + valueLabelSuffix, graphColor, false);
                }
            }
        }

    }
}
