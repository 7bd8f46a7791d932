using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// GUI for the company's balance and whether it is rising or falling.
    /// </summary>
    public class MoneyDisplay : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _textMoney;

        /// <summary>
        /// Shown while the tendency is above zero
        /// </summary>
        [SerializeField]
        private GameObject _tendencyUp;

        /// <summary>
        /// Shown while the tendency is below zero
        /// </summary>
        [SerializeField]
        private GameObject _tendencyDown;

        public void SetMoney(int money)
        {
            _textMoney.text = money.ToMonetaryString();
        }

        /// <summary>
        /// A tendency of zero shows neither arrow.
        /// </summary>
        public void SetTendency(int tendency)
        {
            _tendencyUp.SetActive(tendency > 0);
            _tendencyDown.SetActive(tendency < 0);
        }
    }
}
