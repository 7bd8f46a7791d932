/*
 * Lets the player build a company brand and shows it in a live preview. Each brand attribute is
 * kept as an index into one of the branding asset arrays of the asset DB. The buttons wired in
 * Initialize_Impl move one index forward with Next and redraw. RandomizeBrand draws all the
 * indices at once, and SetBrand loads given values. Callers read the chosen name and indices from
 * the public properties; confirming only raises Confirmed.
 */
using System;
using TMPro;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    /// <summary>
    /// The company's brand as the player makes it: name, logo and logo colour, background shape and
    /// colour, text colour and alignment. Each choice button steps to the next of the branding
    /// assets and wraps around; the preview shows the brand as chosen.
    /// </summary>
    public class CompanyBrandingPanel : GUIPanel
    {
        /// <summary>
        /// The stored alignment index picks from these.
        /// </summary>
        private static readonly TextAlignmentOptions[] Alignments = { TextAlignmentOptions.Left, TextAlignmentOptions.Center, TextAlignmentOptions.Right };

        /// <summary>
        /// It starts with an empty delegate, so the confirm button can raise it without a null
        /// check.
        /// </summary>
        public event Action Confirmed = delegate { };

        [SerializeField] private TMP_InputField _nameInput;
        [SerializeField] private GUIButton _logoButton;
        [SerializeField] private GUIButton _logoColorButton;
        [SerializeField] private GUIButton _shapeButton;
        [SerializeField] private GUIButton _shapeColorButton;
        [SerializeField] private GUIButton _textColorButton;
        [SerializeField] private GUIButton _alignmentButton;
        [SerializeField] private GUIButton _randomButton;
        [SerializeField] private GUIButton _confirmButton;

        [Header("Preview")]
        [SerializeField] private CompanyBrandDisplay _preview;
        [SerializeField] private TMP_Text _previewName;

        /// <summary>
        /// This is read from the input field each time, so it is the text as currently typed.
        /// </summary>
        public string CompanyName => _nameInput.text;
        /// <summary>
        /// The index properties start at 0, the first asset of each array, until SetBrand,
        /// RandomizeBrand or a button changes them.
        /// </summary>
        public int CompanyLogo { get; private set; }
        public int CompanyLogoColor { get; private set; }
        public int CompanyLogoBGShape { get; private set; }
        public int CompanyLogoBGColor { get; private set; }
        public int CompanyTextColor { get; private set; }
        public int CompanyTextAlignment { get; private set; }

        private BrandingAssetDB Brands => _assetDB.BrandingAssets;

        public override string GetPanelName()
        {
            return Localizer.Instance["CC_Company"];
        }

        protected override void Initialize_Impl(GameAssetDB assetDB)
        {
            // Every change to the name text redraws the preview, including changes made by
            // SetBrand.
            _nameInput.onValueChanged.AddListener(_ => UpdatePreview());
            // Each button moves its own index forward by one and redraws. The logo colour,
            // background colour and text colour each keep a separate index into the same
            // BrandColors array.
            _logoButton.OnClick.AddListener(() => { CompanyLogo = Next(CompanyLogo, Brands.BrandLogos.Length); UpdatePreview(); });
            _logoColorButton.OnClick.AddListener(() => { CompanyLogoColor = Next(CompanyLogoColor, Brands.BrandColors.Length); UpdatePreview(); });
            _shapeButton.OnClick.AddListener(() => { CompanyLogoBGShape = Next(CompanyLogoBGShape, Brands.BrandShapes.Length); UpdatePreview(); });
            _shapeColorButton.OnClick.AddListener(() => { CompanyLogoBGColor = Next(CompanyLogoBGColor, Brands.BrandColors.Length); UpdatePreview(); });
            _textColorButton.OnClick.AddListener(() => { CompanyTextColor = Next(CompanyTextColor, Brands.BrandColors.Length); UpdatePreview(); });
            _alignmentButton.OnClick.AddListener(() => { CompanyTextAlignment = Next(CompanyTextAlignment, Alignments.Length); UpdatePreview(); });
            _randomButton.OnClick.AddListener(RandomizeBrand);
            _confirmButton.OnClick.AddListener(() => Confirmed());
        }

        /// <summary>
        /// Each index must lie inside its asset array, and alignment must be 0 to 2, because
        /// UpdatePreview indexes the arrays directly.
        /// </summary>
        public void SetBrand(string name, int logo, int logoColor, int shape, int shapeColor, int textColor, int alignment)
        {
            _nameInput.text = name;
            CompanyLogo = logo;
            CompanyLogoColor = logoColor;
            CompanyLogoBGShape = shape;
            CompanyLogoBGColor = shapeColor;
            CompanyTextColor = textColor;
            CompanyTextAlignment = alignment;
            UpdatePreview();
        }

        /// <summary>
        /// A random look; the name is kept.
        /// </summary>
        public void RandomizeBrand()
        {
            // Random.Range with int arguments excludes the upper bound, so every result is a valid
            // index; with 5 colours it yields 0 to 4. The three colours are drawn independently
            // and may be the same.
            int colors = Brands.BrandColors.Length;
            CompanyLogo = UnityEngine.Random.Range(0, Brands.BrandLogos.Length);
            CompanyLogoBGShape = UnityEngine.Random.Range(0, Brands.BrandShapes.Length);
            CompanyLogoBGColor = UnityEngine.Random.Range(0, colors);
            CompanyLogoColor = UnityEngine.Random.Range(0, colors);
            CompanyTextColor = UnityEngine.Random.Range(0, colors);
            CompanyTextAlignment = UnityEngine.Random.Range(0, Alignments.Length);
            UpdatePreview();
        }

        /// <summary>
        /// Wraps to 0 after the last index: with count 3, index 2 gives 0. A count of 0 returns 0
        /// instead of taking a modulo by zero.
        /// </summary>
        private static int Next(int index, int count)
        {
            return count == 0 ? 0 : (index + 1) % count;
        }

        private void UpdatePreview()
        {
            // The whole preview is rebuilt from the current indices each time, so it does not
            // matter which setter ran last.
            _preview.SetCompanyBrand(Brands.BrandLogos[CompanyLogo], Brands.BrandColors[CompanyLogoColor], Brands.BrandShapes[CompanyLogoBGShape], Brands.BrandColors[CompanyLogoBGColor]);
            _previewName.text = CompanyName;
            _previewName.color = Brands.BrandColors[CompanyTextColor];
            _previewName.alignment = Alignments[CompanyTextAlignment];
        }
    }
}
