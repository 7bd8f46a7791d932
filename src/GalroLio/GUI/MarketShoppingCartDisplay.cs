/*
 * Shows the buy-place order as a list of material rows with totals and a looping delivery
 * countdown. Initialize must run first, creating the row dictionary and a pooled row list whose
 * rows are initialized on creation. UpdateBuyPlaceState rebuilds all rows from the model and
 * stores the order start time and interval, which DoUpdate turns into a progress bar and an mm:ss
 * countdown. Plus and minus clicks on rows are raised as material-ID events.
 */
using GalroLio.Assets;
using System;
using System.Collections.Generic;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class MarketShoppingCartDisplay : MonoBehaviour
    {
        [SerializeField] MarketShoppingRow _rowPrefab;
        [SerializeField] RectTransform _materialListConten;
        [SerializeField] ScrollRect _scrollRect;
        [SerializeField] ShoppingDeliveryProgress _deliveryProgress;
        [SerializeField] TextMeshProUGUI _deliveryTime;

        [Header("Total Amount Labels")]
        [SerializeField] TextMeshProUGUI _totalPriceLabel;
        [SerializeField] TextMeshProUGUI _totalItemsLabel;

        public event Action<ushort> MaterialAmountIncreased;
        public event Action<ushort> MaterialAmountDecreased;

        GUIList<MarketShoppingRow> _materialList;

        Dictionary<CraftingMaterial, MarketShoppingRow> _rowsByMaterial;

        /// <summary>
        /// Until the first model arrives, DoUpdate cycles over this 1-second default; an interval
        /// of 0 would make the modulo below NaN.
        /// </summary>
        float _orderArriveInterval = 1f;
        float _orderStartTime;

        public void Initialize()
        {
            _rowsByMaterial = new Dictionary<CraftingMaterial, MarketShoppingRow>();
            _materialList   = new GUIList<MarketShoppingRow>(_materialListConten, Lifetime.Pooled(_rowPrefab, item => item.Initialize()));
        }

        public void UpdateBuyPlaceState(BuyPlaceStateModel buyPlaceModel)
        {
            _orderStartTime     = buyPlaceModel.OrderStartTime;
            _orderArriveInterval = buyPlaceModel.OrderArriveInterval;

            // Rows are rebuilt from scratch on every model update rather than patched.
            _materialList.Clear();
            for (int i = 0; i < buyPlaceModel.Entries.Length; i++)
            {
                var entry = buyPlaceModel.Entries[i];
                AddTableEntry(entry.Material, entry.Quantity, entry.StackPrice);
            }

            _totalItemsLabel.text = "(" + buyPlaceModel.CalculateTotalStackAmount() + ")";
            _totalPriceLabel.text = Localizer.Instance["G_Total"] + " " + buyPlaceModel.CalculateTotalCost().ToSpaceSeparatedValue() + " <sprite=\"icons_common\" name=\"gredit\" color=#d5cfbb>";
        }

        public void DoUpdate(float currentTime)
        {
            //deliver animation
            float timeSinceRestock = (currentTime - _orderStartTime) % _orderArriveInterval; // calculate the current cycle progress
            // If currentTime is before the start time, the C# remainder is negative and
            // InverseLerp clamps progress to 0, while the remaining time exceeds one interval.
            float currentProgress = Mathf.InverseLerp(0, _orderArriveInterval, timeSinceRestock);
            _deliveryProgress.SetProgress(currentProgress);

            // Example: start 100, interval 60, current 250 gives 150 % 60 = 30, so progress 0.5
            // and 30 seconds remaining.
            var remainingTime = _orderArriveInterval - timeSinceRestock;
            int remainingSeconds = Mathf.RoundToInt(remainingTime);
            // Example: 75.4 seconds rounds to 75 and shows as "01:15"; minutes are not capped at
            // 99.
            _deliveryTime.text = (remainingSeconds / 60).ToString("00") + ":" + (remainingSeconds % 60).ToString("00");
        }

        void AddTableEntry(CraftingMaterial material, ushort amount, float price)
        {
            // The row is fully filled before it is activated at the end.
            MarketShoppingRow newRow    = _materialList.Add(false);
            newRow.SetMaterial(material);
            newRow.SetAmount(amount);
            newRow.SetPrice(price);
            newRow.SetAmountChangeCallbacks(OnAmountIncreased, OnAmountDecreased);
            newRow.gameObject.SetActive(true);

            _rowsByMaterial[material] = newRow;
        }

        void OnAmountIncreased(CraftingMaterial material)
        {
            MaterialAmountIncreased?.Invoke(material.ID);
        }

        void OnAmountDecreased(CraftingMaterial material)
        {
            MaterialAmountDecreased?.Invoke(material.ID);
        }
    }
}
