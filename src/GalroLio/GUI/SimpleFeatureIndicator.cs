using GalroLio.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    // Shows a feature from the gameDB with an icon and a tooltip.
    public class SimpleFeatureIndicator : MonoBehaviour
    {
        [SerializeField]
        private Image _sprite;
        [SerializeField]
        private StaticGUITooltip _tooltip;
        /// <summary>
        /// Activates the indicator before filling it, so an indicator hidden by Hide reappears once
        /// given a feature.
        /// </summary>
        public void SetFeature(Feature feature)
        {
            gameObject.SetActive(true);
            _sprite.sprite = feature.Symbol;
            _tooltip.Text = feature.Name;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
