/*
 * Shows one sampling-data type as an icon, an amount and an optional tooltip with the type's name.
 * Initialize must supply the game database before any type ID is set, because every TypeID
 * assignment redraws the widget through a lookup in that database.
 */
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
#pragma warning disable CS0414, CS0169, CS0618
    public class SamplingDataWidget : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_Text _amountText;
        [SerializeField] private StaticGUITooltip _tooltip;
        [SerializeField] private UITheme _theme;

        ushort _typeID;

        GameDB _gameDB;

        /// <summary>
        /// Only UpdateSamplingData sets this value. The redraw reads it whenever TypeID changes.
        /// </summary>
        public uint CurrentAmount { get; private set; }

        public ushort TypeID
        {
            get
            {
                return _typeID;
            }
            set
            {
                _typeID = value;
                UpdateWidgetView();
            }
        }

        public void Initialize(GameDB gameDB)
        {
            _gameDB = gameDB;
        }

        /// <summary>
        /// The amount is stored before the type ID because setting TypeID redraws the widget. In
        /// the reverse order, the label would show the previous amount.
        /// </summary>
        public void UpdateSamplingData(SamplingDataAmount dataAmount)
        {
            CurrentAmount = dataAmount.Amount;
            TypeID = dataAmount.Type.ID;
        }

        private void UpdateWidgetView()
        {
            // An ID not in the database leaves the old icon and tooltip in place, but the amount
            // text is still updated.
            if (_gameDB.SamplingDataTypes.ContainsKey(_typeID))
            {
                SamplingDataType dataType = _gameDB.SamplingDataTypes[_typeID];
                _icon.sprite = dataType.Icon;

                // The tooltip reference may be left empty, in which case only the icon and amount
                // are set.
                if (_tooltip != null)
                {
                    _tooltip.Text = dataType.Name;
                }
            }

            _amountText.text = CurrentAmount.ToString();
        }
    }
}
