/*
 * Fills a market product detail panel from a BlueprintModel: icon, name, price, sales, revenue,
 * features, star ratings, a price-adjustment slider and an estimated sales figure, then asks the
 * control for weekly graph data and draws it when the JSON reply arrives. Initialize must run
 * first because it stores the control and hooks the slider events that the other methods rely on.
 * The slider shows the price as a percent deviation from the market's expected price, and a
 * committed slider value goes back to the control as a discount for the current blueprint.
 * OnWeekPassed refreshes only the graph.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class MarketPanel_ProductOverview : MonoBehaviour
    {
        [Header("Main Information")]
        [SerializeField] private Image _productImage;
        [SerializeField] private TextMeshProUGUI _productName;

        [Header("Product Details")]
        [SerializeField] private TextMeshProUGUI _marketPrice;
        [SerializeField] private SettingSlider _priceAdjustment;
        [SerializeField] private TMP_Text _priceAdjustmentText;
        [SerializeField] private TextMeshProUGUI _soldUnits;
        [SerializeField] private TextMeshProUGUI _revenue;
        [SerializeField] private TextMeshProUGUI _currentShareText;
        [SerializeField] private MarketPanel_ProductGraph _productGraph;
        [SerializeField] private ProductFeaturesPanel _productFeatures;

        [Header("Rating")]
        [SerializeField] private MarketRatingWidget _marketAppeal;
        [SerializeField] private MarketRatingWidget _priceRating;
        [SerializeField] private MarketRatingWidget _ratingAppealPart;
        [SerializeField] private MarketRatingWidget _rating;
        [SerializeField] private TMP_Text _potentialSales;

        private BlueprintModel _currentBlueprint;
        private MarketPanel.IControl _control;

        /// <summary>
        /// The same range also scales the price rating in UpdateProductRating, so an adjustment of
        /// -75 gives a price rating of 1 and +75 gives -1.
        /// </summary>
        private const float PRICE_ADJUSTMENT_RANGE = 75;
        /// <summary>
        /// One weight for each 0.1 band of MarketRating from 0 to 1. The ten weights add up to 1.0,
        /// so a rating of 1 gives potential sales equal to the market's full Demand.
        /// </summary>
        private readonly float[] DEMAND_PER_CHUNK = new float[] { 0.05f, 0.07f, 0.085f, 0.095f, 0.1f, 0.1f, 0.105f, 0.115f, 0.13f, 0.15f };
        private readonly float CHUNK_RATING_RANGE = 0.1f;

        public void Initialize(MarketPanel.IControl control)
        {
            _control = control;

            _productGraph.Initialize();
            _productFeatures.Initialize();

            _priceAdjustment.Initialize(
                null,
                -PRICE_ADJUSTMENT_RANGE,
                0,
                Mathf.RoundToInt(PRICE_ADJUSTMENT_RANGE) + 1,
                1f, 0,
                "F0",
                string.Empty
            );
            // The live text handler is attached and run once to show the starting value before the
            // commit handler is attached, so that first call sends no discount.
            _priceAdjustment.OnSettingIsChangingInt += SetPriceSliderText;
            SetPriceSliderText(_priceAdjustment.IntSliderValue);
            _priceAdjustment.OnSettingChangedInt += OnPriceSliderChanged;

            ClearPanelContents();
        }

        /// <summary>
        /// A null blueprint resets the panel to its empty state; any other blueprint fills every
        /// field and then requests fresh graph data.
        /// </summary>
        public void SetCurrentProduct(BlueprintModel blueprint)
        {
            if (blueprint == null)
            {
                _currentBlueprint = null;
                ClearPanelContents();
            }
            else
            {
                _currentBlueprint = blueprint;

                if (!_productImage.gameObject.activeSelf)
                {
                    _productImage.gameObject.SetActive(true);
                }

                _productImage.sprite = blueprint.Icon;

                _productName.text = blueprint.Name;
                _marketPrice.text = blueprint.Price.ToMonetaryString();
                _soldUnits.text = blueprint.TotalSold.ToSpaceSeparatedValue();
                _revenue.text = blueprint.TotalRevenue.ToMonetaryString();

                _productFeatures.SetModel(blueprint);

                var marketModel = _control.GetMarketModelForProductType(blueprint.Type.ID);

                // The float cast keeps the division from being done in integers. For example, a
                // price of 120 against an expected price of 100 gives 120 / 100 * 100 - 100 = +20,
                // and a price of 90 gives -10.
                var adjustment = Mathf.RoundToInt((float)blueprint.Price / marketModel.ExpectedPrice * 100 - 100);
                _priceAdjustment.SetSliderValue(adjustment);

                UpdateProductRating(blueprint, adjustment);

                float potentialSales = 0;
                // Walks the bands from the top down. Bands at or above the rating are skipped, a
                // partly covered band counts pro rata and lower bands count in full. For example,
                // a rating of 0.25 with Demand 1000 gives 0.5 * 85 + 70 + 50 = 162.5, shown as
                // 162. A rating of 0 or less gives 0.
                for (int i = DEMAND_PER_CHUNK.Length - 1; i >= 0; i--)
                {
                    var lowerBound = CHUNK_RATING_RANGE * i;
                    if (blueprint.MarketRating <= lowerBound)
                    {
                        continue;
                    }

                    var part = marketModel.Demand * DEMAND_PER_CHUNK[i];
                    var multiplier = Mathf.Min(1, (blueprint.MarketRating - lowerBound) / CHUNK_RATING_RANGE);

                    potentialSales += part * multiplier;
                }
                _potentialSales.text = Mathf.FloorToInt(potentialSales).ToString();

                // The reply arrives later through the callback, which fills the graph and replaces
                // its static labels.
                _control.RequestProductWeekGraph(OnProductMonthGraphDataReceived, _currentBlueprint.ID);
            }
        }

        public void OnWeekPassed()
        {
            if (_currentBlueprint != null)
            {
                _control.RequestProductWeekGraph(OnProductMonthGraphDataReceived, _currentBlueprint.ID);
            }
        }

        /// <summary>
        /// Negative values already carry their minus sign; zero and positive values get a plus, so
        /// zero shows as "+0%".
        /// </summary>
        private void SetPriceSliderText(int value) => _priceAdjustmentText.text = value < 0 ? $"{value}%" : $"+{value}%";

        private void OnPriceSliderChanged(int value)
        {
            if (_currentBlueprint != null)
            {
                _control.SetProductDiscount(_currentBlueprint.ID, value);
            }
        }

        /// <summary>
        /// Zeros the numeric fields and hides the image. The ratings are cleared without playing
        /// their change effects.
        /// </summary>
        public void ClearPanelContents()
        {
            _productImage.gameObject.SetActive(false);
            _marketPrice.text = 0.ToMonetaryString();
            _priceAdjustment.SetSliderValue(0);
            _soldUnits.text = "0";
            _revenue.text = 0.ToMonetaryString();
            UpdateProductRating(null, 0);
            _currentShareText.text = "0%";
            _potentialSales.text = "0";
        }

        /// <summary>
        /// The appeal part and the market appeal widgets both show MarketAppeal. The price rating
        /// is the negated share of the range, so a -15 adjustment gives 0.2, which a five-star
        /// widget shows as 1.0. A null blueprint zeros all four widgets with effects off.
        /// </summary>
        private void UpdateProductRating(BlueprintModel blueprint, int discount)
        {
            if (blueprint != null)
            {
                _rating.SetRatingValue(blueprint.MarketRating);
                _ratingAppealPart.SetRatingValue(blueprint.MarketAppeal);
                _marketAppeal.SetRatingValue(blueprint.MarketAppeal);
                _priceRating.SetRatingValue(discount / -PRICE_ADJUSTMENT_RANGE);
            }
            else
            {
                _rating.SetRatingValue(0, false);
                _ratingAppealPart.SetRatingValue(0, false);
                _marketAppeal.SetRatingValue(0, false);
                _priceRating.SetRatingValue(0, false);
            }
        }

        private void OnProductGraphDataReceived(string dataString)
        {
            if (dataString.Length == 0)
            {
                Debug.LogError("Failed to retrieve product graph dataString.");
            }
            else
            {
                var dataPoints = JsonConvert.DeserializeObject<StatisticsData.ProductGraphData>(dataString);

                if (dataPoints.days.Length < 180)
                {
                    // Left-pad the data arrays
                    int[] paddedDays = new int[180];
                    int[] paddedUnitsSold = new int[180];
                    int[] paddedMarketShares = new int[180];
                    int[] paddedRevenue = new int[180];
                    int[] paddedSupply = new int[180];

                    var copyIndex = 180 - dataPoints.days.Length;
                    dataPoints.days.CopyTo(paddedDays, copyIndex);
                    dataPoints.unitssold.CopyTo(paddedUnitsSold, copyIndex);
                    dataPoints.marketshare.CopyTo(paddedMarketShares, copyIndex);
                    dataPoints.revenue.CopyTo(paddedRevenue, copyIndex);
                    dataPoints.supply.CopyTo(paddedSupply, copyIndex);

                    var currentDay = dataPoints.days[0];
                    for (int i = copyIndex - 1; i >= 0; i--)
                    {
                        currentDay--;
                        paddedDays[i] = currentDay;
                    }

                    dataPoints.days = paddedDays;
                    dataPoints.unitssold = paddedUnitsSold;
                    dataPoints.marketshare = paddedMarketShares;
                    dataPoints.revenue = paddedRevenue;
                    dataPoints.supply = paddedSupply;
                }

                dataPoints.CalculateWeeklyData();

                _currentShareText.text = $"{dataPoints.CurrentMonthMarketShare.ToString("0")}%";
            }
        }

        /// <summary>
        /// Right-aligns the array in a new array of length 6 by copying it in at copyIndex, so the
        /// original length plus copyIndex must not exceed 6 or CopyTo throws. The leading slots
        /// keep default(T) unless initializePad fills them with padValue.
        /// </summary>
        private void PadArray<T>(ref T[] array, int copyIndex, bool initializePad, T padValue)
        {
            var adjusted = new T[6];
            array.CopyTo(adjusted, copyIndex);
            array = adjusted;

            if (!initializePad)
            {
                return;
            }

            for (int i = 0; i < copyIndex; i++)
            {
                array[i] = padValue;
            }
        }

        /// <summary>
        /// An empty reply is logged and the graph is left unchanged. Otherwise the week, units sold
        /// and market share arrays are brought to six entries, labelled and handed to the graph.
        /// </summary>
        private void OnProductMonthGraphDataReceived(string data)
        {
            if (data.Length == 0)
            {
                Debug.LogError("Product month graph data was empty");
                return;
            }
            
            var dataPoints = JsonConvert.DeserializeObject<StatisticsData.ProductWeekGraphData>(data);

            var count = dataPoints.unitssold.Length;
            // The count comes from unitssold only, and the same copyIndex is used for months and
            // marketshare. A reply with more than six entries is not shortened, so only its first
            // six weeks get labels.
            if (count < 6)
            {
                var copyIndex = 6 - count;
                this.PadArray(ref dataPoints.months, copyIndex, false, 0);
                this.PadArray(ref dataPoints.unitssold, copyIndex, true, 0f);
                this.PadArray(ref dataPoints.marketshare, copyIndex, true, 0f);

                // With no data at all, the weeks count back from the current week; week 20 gives
                // 15, 16, 17, 18, 19, 20.
                if (count == 0)
                {
                    var currentWeek = _control.GetCurrentWeek();
                    for (int i = dataPoints.months.Length - 1; i >= 0; i--)
                    {
                        dataPoints.months[i] = currentWeek;
                        currentWeek--;
                    }
                }
                else
                {
                    // Otherwise the week numbers go back one at a time from the first real week;
                    // weeks 10 and 11 give 6, 7, 8, 9, 10, 11.
                    for (int i = copyIndex - 1; i >= 0; i--)
                    {
                        dataPoints.months[i] = dataPoints.months[i + 1] - 1;
                    }
                }
            }

            // Labels is static, so every graph shares it and each reply overwrites it.
            MarketPanel_ProductGraph.MarketPanel_ProductGraphData.Labels = new string[6];
            for (int i = 0; i < 6; i++)
            {
                // Each label is the localized text for the key G_week followed by that entry's
                // week number.
                var line = $"{Localizer.Instance["G_week"]} {dataPoints.months[i]}";
                MarketPanel_ProductGraph.MarketPanel_ProductGraphData.Labels[i] = line;
            }

            // Each series carries its own maximum, taken from the padded array, so padded zeros
            // never raise it.
            var product1Data = new MarketPanel_ProductGraph.MarketPanel_ProductGraphData
            {
                Header = "Hüte", 
                Values = dataPoints.unitssold,
                Max = dataPoints.unitssold.Max()
            };
            var product2Data = new MarketPanel_ProductGraph.MarketPanel_ProductGraphData
            {
                Header = "Haustiere",
                Values = dataPoints.marketshare,
                Max = dataPoints.marketshare.Max()
            };

            _productGraph.UpdateGraphData(product1Data, product2Data);
            _productGraph.Initialize();
        }
    }
}
