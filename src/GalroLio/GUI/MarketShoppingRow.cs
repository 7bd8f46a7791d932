/*
 * Displays one material in the shopping cart: icon, name, stack size, price and a quantity widget
 * whose increment and decrement are reported with the row's current material. Initialize is
 * guarded by a flag so a pooled row subscribes to its widget only once. SetMaterial must come
 * before SetAmount, which reads the material's stack size.
 */
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class MarketShoppingRow : MonoBehaviour
    {
        [SerializeField] Image _icon;
        [SerializeField] TextMeshProUGUI _maxstacksize;
        [SerializeField] TextMeshProUGUI _itemName;
        [SerializeField] TextMeshProUGUI _price;
        [SerializeField] QuantityWidget _quantityWidget;

        public delegate void AmountForMaterialChanged(CraftingMaterial material);

        CraftingMaterial _material;

        AmountForMaterialChanged _amountIncreased;
        AmountForMaterialChanged _amountDecreased;
   
        InitializationFlag _initFlag;

        public void Initialize()
        {
            if (_initFlag)
                return;

            _initFlag.Set();

            _quantityWidget.Initialize();
            // The lambdas read the fields when clicked, so later SetMaterial and
            // SetAmountChangeCallbacks calls take effect on a reused row; a click before callbacks
            // are set invokes a null delegate.
            _quantityWidget.ValueIncremented += () => _amountIncreased(_material);
            _quantityWidget.ValueDecremented += () => _amountDecreased(_material);

            // Fixes the name label width at 290 while keeping its height.
            _itemName.rectTransform.sizeDelta = new Vector2(290, _itemName.rectTransform.sizeDelta.y);
        }

        public void SetAmountChangeCallbacks(AmountForMaterialChanged increaseCallback, AmountForMaterialChanged decreaseCallback)
        {
            _amountIncreased = increaseCallback;
            _amountDecreased = decreaseCallback;
        }

        public void SetMaterial(CraftingMaterial material)
        {
            _maxstacksize.text = material.StackSize.ToString();
            _icon.sprite = material.Icon;
            _itemName.text = material.Name;
            _material = material;
        }

        public void SetAmount(ushort amount)
        {
            // Example: amount 3 of a material with stack size 50 shows "3 (150)".
            var amountText = amount.ToString() + " (" + _material.StackSize * amount + ")";
            _quantityWidget.SetQuantityWithoutCallback(amount, amountText);
        }

        public void SetPrice(float price)
        {
            _price.text = price.ToSpaceSeparatedValue() + " <sprite=\"icons_common\" name=\"gredit\" color=#3D3327>";
        }
    }
}
