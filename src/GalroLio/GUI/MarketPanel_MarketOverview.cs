/*
 * Fills the market overview part of the market panel for one product type: icon and name, expected
 * features and drawbacks, expected price, demand, phase, phase progress, discovery points and
 * forecast lines. SetMarket gets a market model through the control and caches it along with the
 * product type. OnDayPassed later refreshes only the phase progress from that cached model, so the
 * other values stay as they were at the last SetMarket call. Initialize must run first, because it
 * stores the control that SetMarket queries.
 */
using System.Text;
using GalroLio.Assets;
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Utilities.Localization;

namespace GalroLio.GUI {
    public class MarketPanel_MarketOverview : MonoBehaviour {
        [SerializeField] private UITheme _theme = null;

        [Header("Main Information")]
        [SerializeField] Image _productFunctionIcon = null;
        [SerializeField] TMP_Text _productFunctionName = null;

        [Header("Market Progress")]
        [SerializeField] private ProgressBar _progress = null;
        [SerializeField] TMP_Text _phaseLabel = null;
        [SerializeField] TMP_Text _timeLabel = null;
        [SerializeField] TMP_Text _discoveryPointsLabel = null;

        [Header("Features")]
        [SerializeField] FeatureWidget[] _features = null;
        [SerializeField] FeatureWidget[] _drawbacks = null;

        [Header("Market Data")]
        [SerializeField] TMP_Text _expectedPrice = null;
        [SerializeField] TMP_Text _demand = null;
        [SerializeField] TMP_Text _forecasts = null;

        private MarketPanel.IControl _control;
        /// <summary>
        /// Set before the market lookup, so it stays set even when no market model is found.
        /// </summary>
        private ProductType _currentMarketProductType;
        private ProductMarketModel _currentMarketModel;

        /// <summary>
        /// TextMeshPro inline sprite tags placed in the forecast text; these four show the
        /// direction and size of an expected change.
        /// </summary>
        private const string RISE_MUCH = "<sprite=\"icons_common\" name=\"tendencyup\" tint>";
        private const string RISE_LITTLE = "<sprite=\"icons_common\" name=\"tendencyup_little\" tint>";
        private const string DECLINE_LITTLE = "<sprite=\"icons_common\" name=\"tendencydown_little\" tint>";
        private const string DECLINE_MUCH = "<sprite=\"icons_common\" name=\"tendencydown\" tint>";
        /// <summary>
        /// Sprite used for forecast events that add a feature or a drawback.
        /// </summary>
        private const string PLUS = "<sprite=\"icons_common\" name=\"tendencyplus\" tint>";




        public void Initialize(MarketPanel.IControl control) {
            _control = control;
            // Widgets are hidden first and then initialized, so the panel starts empty until a
            // market is chosen.
            ClearPanelContents();

            for (int i = 0; i < _features.Length; i++) {
                _features[i].Initialize();
            }
            for (int i = 0; i < _drawbacks.Length; i++) {
                _drawbacks[i].Initialize();
            }
        }



        public void SetMarket(ProductType productType) {
            // A null product type only hides the icon and the feature and drawback widgets.
            if (productType == null) {
                ClearPanelContents();
                return;
            }

            // remember for updates
            _currentMarketProductType = productType;
            _productFunctionIcon.gameObject.SetActive(true);
            _productFunctionIcon.sprite = _currentMarketProductType.Icon;
            _productFunctionName.text = _currentMarketProductType.Name;

            // Fetched fresh on each call; the control scans all market segment states for a
            // BasicProduct segment whose MarketID matches.
            _currentMarketModel = _control.GetMarketModelForProductType(productType.ID);

            // On a failed lookup the icon and name already show the new product type, while the
            // widgets and labels keep their previous contents.
            if (_currentMarketModel == null) {
                Debug.LogErrorFormat("[MarketPanel_MarketOverview.SetMarket] ERROR: Could not find any product market state for product type {0}!",
                    productType.Name);
                return;
            }

            // Widget slots beyond the number of expected features are hidden, and features beyond
            // the number of widgets are not shown; BlueprintValue is 0 because no blueprint is
            // being compared here.
            for (int i = 0; i < _features.Length; ++i) {
                if (i < _currentMarketModel.ExpectedFeatures.Length) {
                    _features[i].SetData(
                        new FeatureState() {
                            Feature = _currentMarketModel.ExpectedFeatures[i].Feature,
                            BlueprintValue = 0,
                            ProductTypeValue = _currentMarketModel.ExpectedFeatures[i].Value
                        },
                        false);
                } else {
                    _features[i].Hide();
                }
            }

            // Same scheme as the features, but SetData is passed true instead of false.
            for (int i = 0; i < _drawbacks.Length; ++i) {
                if (i < _currentMarketModel.Drawbacks.Length) {
                    _drawbacks[i].SetData(
                        new FeatureState() {
                            Feature = _currentMarketModel.Drawbacks[i].Feature,
                            BlueprintValue = 0,
                            ProductTypeValue = _currentMarketModel.Drawbacks[i].Value
                        },
                        true);
                } else {
                    _drawbacks[i].Hide();
                }
            }
            _expectedPrice.text = _currentMarketModel.ExpectedPrice.ToMonetaryString();
            _demand.text = _currentMarketModel.Demand.ToString();
            // Phase is zero-based, so phase 0 is shown as the localized label followed by 1.
            _phaseLabel.text = string.Format("{0} {1}", Localizer.Instance["G_Phase"], (_currentMarketModel.Phase + 1).ToString());
            // Shown with a plus sign and the discovery icon, for example "+3" followed by the
            // icon.
            _discoveryPointsLabel.text = string.Format("+{0}<sprite=\"icons_common\" name=\"discovery\" tint>", _currentMarketModel.DiscoveryPoints);

            UpdateMarketProgress(_control.GetCurrentDay());
            UpdateMarketForecast();
        }

        public void DoUpdate() {
            if (!gameObject.activeSelf) {
                return;
            }
        }

        /// <summary>
        /// Ignored until a market has been selected.
        /// </summary>
        public void OnDayPassed(uint day) {
            if (_currentMarketProductType == null) {
                return;
            }
            UpdateMarketProgress(day);
        }

        public void ClearPanelContents() {
            _productFunctionIcon.gameObject.SetActive(false);
            for (int i = 0; i < _features.Length; i++) {
                _features[i].Hide();
            }
            for (int i = 0; i < _drawbacks.Length; i++) {
                _drawbacks[i].Hide();
            }
        }

        /// <summary>
        /// Example: PhaseStartDay 10, current day 25, duration 30 gives "15 / 30" plus the
        /// localized day label, and the bar is set to 15 of 30.
        /// </summary>
        private void UpdateMarketProgress(uint currentDay) {
            if (_currentMarketModel == null) {
                return;
            }
            _timeLabel.text = string.Format("{0} / {1} {2}",
                (currentDay - _currentMarketModel.PhaseStartDay).ToString(), _currentMarketModel.PhaseDurationInDays.ToString(), Localizer.Instance["G_Days"]);
            _progress.SetProgress((long)currentDay - _currentMarketModel.PhaseStartDay, (long)_currentMarketModel.PhaseDurationInDays, true);
            // The bar is hidden when the phase duration is zero.
            _progress.gameObject.SetActive(_currentMarketModel.PhaseDurationInDays > 0);
        }

        /// <summary>
        /// Adds one line for the price tendency and one for the demand tendency; a tendency value
        /// not listed in a switch adds no line.
        /// </summary>
        private void UpdateMarketForecast() {
            StringBuilder forecastString = new StringBuilder("");

            switch (_currentMarketModel.PriceForecast) {
                case engineflats.MarketSegmentExpectationsTendencies.RisesMuch:
                    forecastString.AppendFormat("{0} {1}\n", RISE_MUCH, Localizer.Instance["G_Price"]);
                    break;
                case engineflats.MarketSegmentExpectationsTendencies.RisesALittle:
                    forecastString.AppendFormat("{0} {1}\n", RISE_LITTLE, Localizer.Instance["G_Price"]);
                    break;
                case engineflats.MarketSegmentExpectationsTendencies.DeclinesALittle:
                    forecastString.AppendFormat("{0} {1}\n", DECLINE_LITTLE, Localizer.Instance["G_Price"]);
                    break;
                case engineflats.MarketSegmentExpectationsTendencies.DiclinesMuch:
                    forecastString.AppendFormat("{0} {1}\n", DECLINE_MUCH, Localizer.Instance["G_Price"]);
                    break;
            }

            switch (_currentMarketModel.DemandForecast) {
                case engineflats.MarketSegmentExpectationsTendencies.RisesMuch:
                    forecastString.AppendFormat("{0} {1}\n", RISE_MUCH, Localizer.Instance["MAR_Demand"]);
                    break;
                case engineflats.MarketSegmentExpectationsTendencies.RisesALittle:
                    forecastString.AppendFormat("{0} {1}\n", RISE_LITTLE, Localizer.Instance["MAR_Demand"]);
                    break;
                case engineflats.MarketSegmentExpectationsTendencies.DeclinesALittle:
                    forecastString.AppendFormat("{0} {1}\n", DECLINE_LITTLE, Localizer.Instance["MAR_Demand"]);
                    break;
                case engineflats.MarketSegmentExpectationsTendencies.DiclinesMuch:
                    forecastString.AppendFormat("{0} {1}\n", DECLINE_MUCH, Localizer.Instance["MAR_Demand"]);
                    break;
            }

            // EventForecast is read as bit flags: 8 and 4 give rising drawback and feature lines,
            // 2 and 1 give plus lines for a drawback and a feature. Example: 0b0101 adds the
            // rising feature line and the plus feature line.
            if (((byte)_currentMarketModel.EventForecast & 0b_1000) > 0) {
                forecastString.AppendFormat("{0} {1}\n", RISE_MUCH, Localizer.Instance["G_Drawback"]);
            }
            if (((byte)_currentMarketModel.EventForecast & 0b_0100) > 0) {
                forecastString.AppendFormat("{0} {1}\n", RISE_MUCH, Localizer.Instance["G_Feature"]);
            }

            if (((byte)_currentMarketModel.EventForecast & 0b_0010) > 0) {
                forecastString.AppendFormat("{0} {1}\n", PLUS, Localizer.Instance["G_Drawback"]);
            }
            if (((byte)_currentMarketModel.EventForecast & 0b_0001) > 0) {
                forecastString.AppendFormat("{0} {1}\n", PLUS, Localizer.Instance["G_Feature"]);
            }


            _forecasts.text = forecastString.ToString();
            // With no forecast lines the label shows "---" rather than staying blank.
            if (_forecasts.text.Length == 0) {
                _forecasts.text = "---";
            }
        }
    }
}
