/*
 * Shows progress between the previous and next sell day and a countdown to the next one, converted
 * to seconds by the day length. UpdateTime does nothing until a sell-time model has been set.
 */
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    public class ShipmentDisplay : MonoBehaviour
    {
        [SerializeField] ShoppingDeliveryProgress _shipmentProgess;
        [SerializeField] TextMeshProUGUI _shipmentTime;
            
        SellTimeModel SellTime;

        public void UpdateSellTimeModel(SellTimeModel sellTime)
        {
            SellTime = sellTime;
        }

        public void UpdateTime(float dayPrecise, float dayDuration)
        {
            if (SellTime == null)
                return;

            // Example: previous day 4, next day 6, dayPrecise 5.5, day length 120 seconds gives
            // progress 0.75 and 0.5 day = 60 seconds left, shown as "01:00".
            float numerator = dayPrecise - (float)SellTime.PreviousSellDay;
            float denominator = (float)(SellTime.NextSellDay - SellTime.PreviousSellDay);

            float progress = numerator / denominator;
            _shipmentProgess.SetProgress(progress);

            float passed = (float)SellTime.NextSellDay - dayPrecise;
            float seconds = passed * dayDuration;

            // The float is truncated to whole seconds before splitting into minutes and seconds.
            int minutesPassed = (int)seconds / 60;
            int remainingSeconds = (int)seconds - (minutesPassed * 60);

            _shipmentTime.text = minutesPassed.ToString("D2") + ":" + remainingSeconds.ToString("D2");
        }
    }
}
