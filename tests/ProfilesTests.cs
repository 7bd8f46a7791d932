using System.IO;
using GalroLio;
using GalroLio.GUI;
using PlayerStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Making a profile on the start screen with the profile editor's branding and character panels, kept
    /// by the backend stand-in and resumed on the next start; all through the player's lines.
    /// </summary>
    [Collection("Engine")]
    public class ProfilesTests : PlayerRun
    {
        /// <summary>
        /// The start as the player runs it, from scene 0 until the start screen with its profile slots shows.
        /// </summary>
        private static void ToProfileSelection()
        {
            Scenes.Install();
            EngineHost.LoadScene(0);
            PlayerStart.RunUntil(() => Object.FindObjectOfType<ProfileSelection>() != null);
        }

        private static ProfileSlot Slot(int index)
        {
            return Fields.Get<ProfileSlot[]>(Object.FindObjectOfType<ProfileSelection>(), "_profileSlots")[index];
        }

        [Fact]
        public void ANewProfileMadeWithTheEditorsControlsIsStoredAndResumedOnTheNextStart()
        {
            ToProfileSelection();
            // The slots show after a key; an empty slot opens the editor with a random brand.
            PlayerStart.Type(">ProfileSlot (1)");
            Assert.Null(Object.FindObjectOfType<CompanyBrandingPanel>());
            PlayerStart.Type("", ">ProfileSlot (1)", ">_nameInput", "Acme Works", ">_shapeButton");
            var brand = Object.FindObjectOfType<CompanyBrandingPanel>();
            int shape = brand.CompanyLogoBGShape;
            int logoColor = brand.CompanyLogoColor;
            // Then the character: a random look and pet, the names typed in, the other of the two bodies.
            PlayerStart.Type(">CompanyBrandingPanel(Clone)/_confirmButton", ">CharacterCustomizerPanel(Clone)/_nameInput", "Ada");
            int body = ProfileHelper.GetIntValue("charbody", -1);
            PlayerStart.Type(">_bodyButton", ">_skinColorButton", ">_petNameInput", "Lumo", ">CharacterCustomizerPanel(Clone)/_confirmButton");
            PlayerStart.RunUntil(() => Object.FindObjectOfType<MainMenu>() != null);

            Assert.Null(Object.FindObjectOfType<ProfileSelection>());
            Assert.Equal(1, PlayerPrefs.GetInt("lastprofile"));
            Assert.True(DLLInterface.HasProfile(1));
            Assert.False(DLLInterface.HasProfile(0));

            // The next start: the store is read from its files again, and a key resumes the stored profile.
            PlayerStart.End(Object.FindObjectOfType<GameRoot>());
            EngineHost.DataPath = GameFolder.DataPath;
            EngineHost.PersistentDataPath = _folder;
            BackendStandIn.Backend.Register(Path.Combine(_folder, "backend"));
            ToProfileSelection();
            Assert.Equal("Acme Works", Fields.Get<TMP_Text>(Slot(1), "_companyName").text);
            Assert.Equal("Ada", Fields.Get<TMP_Text>(Slot(1), "_characterName").text);
            Assert.False(Slot(0).ProfileExists);

            PlayerStart.Type("");
            PlayerStart.RunUntil(() => Object.FindObjectOfType<MainMenu>() != null);
            _root = Object.FindObjectOfType<GameRoot>();
            Assert.Equal(1, DLLInterface.GetActiveProfile());
            Assert.Equal("Acme Works", ProfileHelper.GetStringValue("companyname", "noname"));
            Assert.Equal(shape, ProfileHelper.GetIntValue("logobgshape"));
            Assert.Equal(logoColor, ProfileHelper.GetIntValue("logocolor"));
            Assert.Equal("Ada", ProfileHelper.GetStringValue("charname", "???"));
            Assert.Equal("Lumo", ProfileHelper.GetStringValue("petname", "???"));
            Assert.Equal(3, ProfileHelper.GetUshortArray("charcolors").Length);
            Assert.Equal(1 - body, ProfileHelper.GetIntValue("charbody", -1));
            Assert.Equal(body == 0 ? new ushort[] { 3, 4, 5 } : new ushort[] { 0, 1, 2 }, ProfileHelper.GetUshortArray("charlook"));
        }

        [Fact]
        public void BrandingChoicesStepThroughTheBrandingAssetsAndThePreviewShowsThem()
        {
            ToProfileSelection();
            PlayerStart.Type("", ">ProfileSlot (0)", ">_nameInput", "Acme");
            _root = Object.FindObjectOfType<GameRoot>();
            BrandingAssetDB assets = _root.AssetDB.BrandingAssets;
            var brand = Object.FindObjectOfType<CompanyBrandingPanel>();
            var preview = Fields.Get<CompanyBrandDisplay>(brand, "_preview");
            var logo = Fields.Get<Image>(preview, "_logo");
            var background = Fields.Get<Image>(preview, "_background");
            var name = Fields.Get<TMP_Text>(brand, "_previewName");
            int firstLogo = brand.CompanyLogo;
            int firstShape = brand.CompanyLogoBGShape;
            int firstAlignment = brand.CompanyTextAlignment;

            // Each choice steps to the next entry of the branding assets, wrapping around at the end, and the preview
            // shows it.
            PlayerStart.Type(">_logoButton", ">_shapeButton", ">_shapeColorButton", ">_textColorButton");
            Assert.Equal((firstLogo + 1) % assets.BrandLogos.Length, brand.CompanyLogo);
            Assert.Same(assets.BrandLogos[brand.CompanyLogo], logo.sprite);
            Assert.Equal((firstShape + 1) % assets.BrandShapes.Length, brand.CompanyLogoBGShape);
            Assert.Same(assets.BrandShapes[brand.CompanyLogoBGShape], background.sprite);
            Assert.Equal(assets.BrandColors[brand.CompanyLogoBGColor], background.color);
            Assert.Equal("Acme", name.text);

            // Text alignment: left, centre, right, and round again.
            PlayerStart.Type(">_alignmentButton");
            Assert.Equal((firstAlignment + 1) % 3, brand.CompanyTextAlignment);
            PlayerStart.Type(">_alignmentButton", ">_alignmentButton");
            Assert.Equal(firstAlignment, brand.CompanyTextAlignment);

            // A random brand keeps the name.
            PlayerStart.Type(">_randomButton");
            Assert.Equal("Acme", brand.CompanyName);
            Assert.Equal("Acme", name.text);
        }
    }
}
