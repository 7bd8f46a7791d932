using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Draws a company's logo with its name into a texture, for the company's signs in the world.
    /// </summary>
    public class CompanyLogoCreator : MonoBehaviour
    {
        private const int Width = 512;
        private const int Height = 256;

        [SerializeField] private Camera _camera;
        [SerializeField] private CompanyBrandDisplay _brand;
        [SerializeField] private TMP_Text _companyName;

        private void Awake()
        {
            // Draws only when a logo is asked for.
            _camera.enabled = false;
        }

        /// <summary>
        /// Each call gives a new texture; the ones given before stay as they are.
        /// </summary>
        public Texture2D RenderLogo(string name, Color textColor, Sprite logo, Color logoColor, Sprite backgroundShape, Color backgroundColor)
        {
            _brand.SetCompanyBrand(logo, logoColor, backgroundShape, backgroundColor);
            _companyName.text = name;
            _companyName.color = textColor;

            var target = new RenderTexture(Width, Height, 16);
            _camera.targetTexture = target;
            _camera.Render();

            var texture = new Texture2D(Width, Height);
            RenderTexture.active = target;
            texture.ReadPixels(new Rect(0, 0, Width, Height), 0, 0);
            texture.Apply();
            RenderTexture.active = null;
            _camera.targetTexture = null;
            return texture;
        }
    }
}
