using System;
using System.Collections.Generic;
using System.IO;
using BackendStandIn;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// [profiles]: choosing, making, switching and deleting profiles through the start screen, the profile editor with
    /// its branding and character panels, and the profile list; kept by the backend stand-in in a folder of the test.
    /// </summary>
    [Collection("Engine")]
    public class ProfilesTests : IDisposable
    {
        private static readonly Color[] Colors = { Color.red, Color.green, Color.blue, Color.white };

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid().ToString("N"));
        private readonly string _persistentDataPath = EngineHost.PersistentDataPath;

        private GameAssetDB _assetDB;
        private GUIElementsCollection _guiElements;
        private DynamicImageGenerator _characterImages;

        public ProfilesTests()
        {
            EngineHost.PersistentDataPath = Path.Combine(_folder, "prefs");
            EngineHost.Reset();
            Backend.Register(_folder);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            EngineHost.PersistentDataPath = _persistentDataPath;
            Directory.Delete(_folder, true);
        }

        private static Sprite Art()
        {
            return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        }

        private static GUIElementsCollection.GUIPanel PanelElement(GalroLio.GUI.GUIPanel prefab)
        {
            return new GUIElementsCollection.GUIPanel { TypeKey = prefab.GetType().ToString(), Data = new[] { prefab } };
        }

        /// <summary>
        /// What GameRoot's scene holds for the profile screens: the asset databases, the GUI element prefabs, a main
        /// camera with its blur, the character image generator.
        /// </summary>
        private void SetUpGame()
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.gameObject.AddComponent<SuperBlur.SuperBlur>();

            _assetDB = ScriptableObject.CreateInstance<GameAssetDB>();
            _assetDB.BrandingAssets = ScriptableObject.CreateInstance<BrandingAssetDB>();
            _assetDB.BrandingAssets.BrandLogos = new[] { Art(), Art(), Art() };
            _assetDB.BrandingAssets.BrandShapes = new[] { Art(), Art() };
            _assetDB.BrandingAssets.BrandColors = Colors;
            _assetDB.CharacterModels = new List<CharacterModelEntry>();
            _assetDB.CharacterLookParts = new List<CharacterLookPart>();
            _assetDB.SetManifest(new CharacterDataManifest
            {
                NumSkinTones = 3,
                NumHairColors = 3,
                NumColorPalettes = 3,
                Characters = new Dictionary<int, CharacterManifest> { { 0, new CharacterManifest() }, { 1, new CharacterManifest() } },
                CharacterLookParts = new Dictionary<int, CharacterLookPartManifest>()
            });
            _assetDB.SetManifest(new PetDataManifest { Pets = new List<PetManifest>() });
            _assetDB.DynamicImageSettings = ScriptableObject.CreateInstance<DynamicImageSettings>();
            _assetDB.DynamicImageSettings.Poses = new[] { new DynamicImageSettings.AnimationFrame { AnimationState = "idle", AnimationTime = 0.5f } };
            _assetDB.DynamicImageSettings.CharacterImageGenerator = EngineHost.BuildPrefab(typeof(DynamicImageGenerator)).GetComponent<DynamicImageGenerator>();
            _characterImages = DynamicImageGenerator.GetGenerator(_assetDB.DynamicImageSettings.CharacterImageGenerator);

            _guiElements = ScriptableObject.CreateInstance<GUIElementsCollection>();
            _guiElements.Panels = new GUIElementsCollection.GUIPanelList
            {
                Elements = new List<GUIElementsCollection.GUIPanel> { PanelElement(Prefabs.Build<CompanyBrandingPanel>()), PanelElement(Prefabs.Build<CharacterCustomizerPanel>()) }
            };
            ((ISerializationCallbackReceiver)_guiElements.Panels).OnAfterDeserialize();
        }

        private ProfileEditor OpenEditor()
        {
            ProfileEditor editor = Object.Instantiate(Prefabs.Build<ProfileEditor>());
            editor.Initialize(_assetDB, ScriptableObject.CreateInstance<AssetCollection>(), _guiElements, _characterImages);
            return editor;
        }

        private ProfileSlot[] Slots(int count)
        {
            var slots = new ProfileSlot[count];
            for (int i = 0; i < count; i++)
            {
                slots[i] = Prefabs.Build<ProfileSlot>();
            }
            return slots;
        }

        private ProfileSelection OpenSelection(ProfileEditor editor)
        {
            ProfileSelection selection = Prefabs.Instantiate<ProfileSelection>();
            Fields.Get<GameObject>(selection, "_profileList").SetActive(false);
            selection.Initialize(editor, _assetDB, _characterImages);
            return selection;
        }

        private static void PressAnyKey()
        {
            EngineHost.PressKey(KeyCode.Return);
            EngineHost.RunFrame(0.02f);
        }

        [Fact]
        public void ANewProfileMadeWithTheEditorsControlsIsStoredAndResumedOnTheNextStart()
        {
            SetUpGame();
            ProfileEditor editor = OpenEditor();
            ProfileSelection selection = OpenSelection(editor);
            int done = 0;
            selection.OnProfileSelectionDone += () => done++;

            PressAnyKey();
            Assert.True(Fields.Get<GameObject>(selection, "_profileList").activeSelf);
            Assert.Equal(0, done);

            // An empty slot opens the editor with a random brand.
            ((IPointerClickHandler)selection.GetComponentsInChildren<ProfileSlot>()[1]).OnPointerClick(new PointerEventData(null));
            var brand = Object.FindObjectOfType<CompanyBrandingPanel>();
            Fields.Get<TMP_InputField>(brand, "_nameInput").text = "Acme Works";
            Buttons.Click(Fields.Get<GUIButton>(brand, "_shapeButton"));
            int shape = brand.CompanyLogoBGShape;
            int logoColor = brand.CompanyLogoColor;
            Buttons.Click(Fields.Get<GUIButton>(brand, "_confirmButton"));
            EngineHost.RunFrame(0.02f);

            // Then the character: a random look and pet, the name typed in.
            var character = Object.FindObjectOfType<CharacterCustomizerPanel>();
            Fields.Get<TMP_InputField>(character, "_nameInput").text = "Ada";
            Buttons.Click(Fields.Get<GUIButton>(character, "_skinColorButton"));
            Fields.Get<TMP_InputField>(character, "_petNameInput").text = "Lumo";
            Buttons.Click(Fields.Get<GUIButton>(character, "_confirmButton"));
            EngineHost.RunFrame(0.02f);

            Assert.Equal(1, done);
            Assert.Equal(1, PlayerPrefs.GetInt("lastprofile"));
            Assert.True(DLLInterface.HasProfile(1));
            Assert.False(DLLInterface.HasProfile(0));

            // The next start: the store is read from its files again, and a key resumes the stored profile.
            EngineHost.Reset();
            Backend.Register(_folder);
            SetUpGame();
            selection = OpenSelection(OpenEditor());
            done = 0;
            selection.OnProfileSelectionDone += () => done++;
            Assert.Equal("Acme Works", Fields.Get<TMP_Text>(selection.GetComponentsInChildren<ProfileSlot>()[1], "_companyName").text);
            Assert.Equal("Ada", Fields.Get<TMP_Text>(selection.GetComponentsInChildren<ProfileSlot>()[1], "_characterName").text);
            Assert.False(selection.GetComponentsInChildren<ProfileSlot>()[0].ProfileExists);

            PressAnyKey();

            Assert.Equal(1, done);
            Assert.Equal(1, DLLInterface.GetActiveProfile());
            Assert.Equal("Acme Works", ProfileHelper.GetStringValue("companyname", "noname"));
            Assert.Equal(shape, ProfileHelper.GetIntValue("logobgshape"));
            Assert.Equal(logoColor, ProfileHelper.GetIntValue("logocolor"));
            Assert.Equal("Ada", ProfileHelper.GetStringValue("charname", "???"));
            Assert.Equal("Lumo", ProfileHelper.GetStringValue("petname", "???"));
            Assert.Equal(3, ProfileHelper.GetUshortArray("charcolors").Length);
            Assert.True(ProfileHelper.GetIntValue("charbody", -1) is 0 or 1);
        }

        private void StoreProfile(int slot, string company, string character)
        {
            DLLInterface.ActivateProfile(slot);
            ProfileHelper.SetValue("companyname", company);
            ProfileHelper.SetValue("logobgcolor", 2);
            ProfileHelper.SetValue("charname", character);
            ProfileHelper.SetValue("charcolors", new ushort[] { 1, 2, 0 });
            DLLInterface.SaveActiveProfile();
        }

        private ProfileList OpenList(ProfileSlot[] slots)
        {
            ProfileList prefab = Prefabs.Build<ProfileList>();
            Fields.Set(prefab, "_slots", slots);
            foreach (ProfileSlot slot in slots)
            {
                slot.transform.SetParent(prefab.transform);
            }
            ProfileList list = Object.Instantiate(prefab);
            list.Initialize(_assetDB, _characterImages);
            return list;
        }

        [Fact]
        public void AProfileSwitchedToInTheListIsActiveAndADeletedOneIsGoneFromItsSlot()
        {
            SetUpGame();
            StoreProfile(0, "First Co", "Ann");
            StoreProfile(2, "Third Co", "Cy");
            ProfileList list = OpenList(Slots(3));
            ProfileSlot[] slots = list.GetComponentsInChildren<ProfileSlot>();
            var selected = new List<int>();
            var deleteRequested = new List<int>();
            list.SlotSelected += selected.Add;
            list.SlotEditPressed += deleteRequested.Add;
            list.SetCurrentSlot(0);

            // Both profiles have the same look: the image generator draws it once and gives both slots that image.
            Sprite portrait = Fields.Get<Image>(slots[0], "_characterImage").sprite;
            Assert.NotNull(portrait);
            Assert.Same(portrait, Fields.Get<Image>(slots[2], "_characterImage").sprite);

            // Switch: the list reports the slot; the slot's profile is the one activated.
            ((IPointerClickHandler)slots[2]).OnPointerClick(new PointerEventData(null));
            Assert.Equal(new[] { 2 }, selected);
            DLLInterface.ActivateProfile(selected[0]);
            Assert.Equal("Third Co", ProfileHelper.GetStringValue("companyname", "noname"));
            Assert.False(slots[0].DeleteButtonInteractable);
            Assert.True(slots[2].DeleteButtonInteractable);

            // Delete: the slot's delete button asks, the profile is removed, the slot shows empty.
            Buttons.Click(Fields.Get<GUIButton>(slots[2], "_deleteButton"));
            Assert.Equal(new[] { 2 }, deleteRequested);
            DLLInterface.RemoveProfile(deleteRequested[0]);
            list.UpdateList();

            Assert.False(slots[2].ProfileExists);
            Assert.False(Fields.Get<GameObject>(slots[2], "_profileFields").activeSelf);
            Assert.True(Fields.Get<GameObject>(slots[2], "_newProfileIndicator").activeSelf);
            Assert.True(slots[0].ProfileExists);
            Assert.Equal("First Co", Fields.Get<TMP_Text>(slots[0], "_companyName").text);
            Backend.Register(_folder);
            Assert.False(DLLInterface.HasProfile(2));
            Assert.True(DLLInterface.HasProfile(0));
        }

        [Fact]
        public void BrandingChoicesStepThroughTheBrandingAssetsAndThePreviewShowsThem()
        {
            SetUpGame();
            CompanyBrandingPanel brand = Object.Instantiate(Prefabs.Build<CompanyBrandingPanel>());
            brand.Initialize(_assetDB, ScriptableObject.CreateInstance<AssetCollection>());
            brand.SetBrand("Acme", 2, 1, 1, 3, 0, 0);
            var preview = Fields.Get<CompanyBrandDisplay>(brand, "_preview");
            var logo = Fields.Get<Image>(preview, "_logo");
            var background = Fields.Get<Image>(preview, "_background");
            var name = Fields.Get<TMP_Text>(brand, "_previewName");

            // Colours and shapes: each the chosen entry of the branding assets.
            Assert.Same(_assetDB.BrandingAssets.BrandLogos[2], logo.sprite);
            Assert.Equal(Color.green, logo.color);
            Assert.Same(_assetDB.BrandingAssets.BrandShapes[1], background.sprite);
            Assert.Equal(Color.white, background.color);
            Assert.Equal(Color.red, name.color);
            Assert.Equal("Acme", name.text);

            // Stepping wraps around at the end of each list.
            Buttons.Click(Fields.Get<GUIButton>(brand, "_logoButton"));
            Assert.Equal(0, brand.CompanyLogo);
            Assert.Same(_assetDB.BrandingAssets.BrandLogos[0], logo.sprite);
            Buttons.Click(Fields.Get<GUIButton>(brand, "_shapeButton"));
            Assert.Equal(0, brand.CompanyLogoBGShape);
            Assert.Same(_assetDB.BrandingAssets.BrandShapes[0], background.sprite);
            Buttons.Click(Fields.Get<GUIButton>(brand, "_shapeColorButton"));
            Assert.Equal(0, brand.CompanyLogoBGColor);
            Assert.Equal(Color.red, background.color);
            Buttons.Click(Fields.Get<GUIButton>(brand, "_textColorButton"));
            Assert.Equal(Color.green, name.color);

            // Text alignment: left, centre, right, and round again.
            Assert.Equal(TextAlignmentOptions.Left, name.alignment);
            var alignments = new List<TextAlignmentOptions>();
            for (int i = 0; i < 3; i++)
            {
                Buttons.Click(Fields.Get<GUIButton>(brand, "_alignmentButton"));
                alignments.Add(name.alignment);
            }
            Assert.Equal(new[] { TextAlignmentOptions.Center, TextAlignmentOptions.Right, TextAlignmentOptions.Left }, alignments);

            // A random brand keeps the name and shows its logo colour.
            Buttons.Click(Fields.Get<GUIButton>(brand, "_randomButton"));
            Assert.Equal(Colors[brand.CompanyLogoColor], logo.color);
            Assert.Equal("Acme", brand.CompanyName);

            // Where a display is given no shape (the profile slots), it keeps its own and takes the colour.
            Sprite ownShape = background.sprite;
            preview.SetCompanyBrand(_assetDB.BrandingAssets.BrandLogos[1], Color.blue, null, Color.green);
            Assert.Same(ownShape, background.sprite);
            Assert.Equal(Color.green, background.color);
        }
    }
}
