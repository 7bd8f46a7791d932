using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A company's brand: its logo in the logo colour on a background shape in the background
    /// colour.
    /// </summary>
    public class CompanyBrandDisplay : MonoBehaviour
    {
        [SerializeField] private Image _logo;
        [SerializeField] private Image _background;

        /// <summary>
        /// A null background keeps the shape the display has, only its colour changes.
        /// </summary>
        public void SetCompanyBrand(Sprite logo, Color logoColor, Sprite background, Color backgroundColor)
        {
            _logo.sprite = logo;
            _logo.color = logoColor;
            if (background != null)
            {
                _background.sprite = background;
            }
            _background.color = backgroundColor;
        }
    }
}
