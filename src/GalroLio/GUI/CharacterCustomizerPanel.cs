/*
 * Keeps the body, the look parts, three colour indices and the pet state, and lets the player
 * change them. Each button listener works out a new value from the character or pet manifests and
 * passes it through SetLook or SetPet. Those two store the state, send it to the control and
 * refresh the preview. The choices a button steps through are filtered and then sorted by ID, so
 * the order of options stays the same between clicks. InitializeCharacterCustomizer has to run
 * before any button click or SetCharacter call, because SetLook and SetPet use the control and
 * preview it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    /// <summary>
    /// The player's character and pet as the player makes them: name, body, a part for each look
    /// slot, skin and hair colour and clothing palette; the pet, its name, its behaviour and whether
    /// it is shown. Every change goes to the control at once. Each choice button steps to the next
    /// option and wraps around.
    /// </summary>
    public class CharacterCustomizerPanel : GUIPanel
    {
        /// <summary>
        /// Receives every change at once; SendCharacterLook gets the very arrays the panel then
        /// keeps as its state.
        /// </summary>
        public interface IControl
        {
            void SendPlayerNameChange(string name);
            void SendCharacterLook(uint characterModel, ushort[] lookParts, ushort[] colorStyles);
            void SendPetState(string assetString, engineflats.PetBehaviourState behaviour, bool visible);
            void SendPetName(string name);
        }

        /// <summary>
        /// Indices into _colors, which holds one entry for each of these three.
        /// </summary>
        private const int SkinColor = 0;
        private const int HairColor = 1;
        private const int ClothingPalette = 2;

        /// <summary>
        /// The empty delegate lets the confirm button invoke the event without a null check.
        /// </summary>
        public event Action Confirmed = delegate { };

        [SerializeField] private TMP_InputField _nameInput;
        [SerializeField] private GUIButton _bodyButton;
        /// <summary>
        /// One button per look slot, in the order of CharacterLookSlot.
        /// </summary>
        [SerializeField] private GUIButton[] _lookSlotButtons;
        [SerializeField] private GUIButton _skinColorButton;
        [SerializeField] private GUIButton _hairColorButton;
        [SerializeField] private GUIButton _clothingPaletteButton;

        [Header("Pet")]
        [SerializeField] private TMP_InputField _petNameInput;
        [SerializeField] private GUIButton _petButton;
        [SerializeField] private GUIButton _petBehaviourButton;
        [SerializeField] private GUIButton _petVisibleButton;

        [SerializeField] private GUIButton _randomButton;
        [SerializeField] private GUIButton _confirmButton;
        [SerializeField] private CharacterCustomizerPreview _preview;

        private IControl _control;
        /// <summary>
        /// Passed to LookPartHasTag for every part PartsFor considers.
        /// </summary>
        private string _lookTag;

        private uint _body;
        /// <summary>
        /// FirstParts, RandomizeCharacter and ChangePart never put a second part into a slot.
        /// </summary>
        private ushort[] _lookParts = new ushort[0];
        /// <summary>
        /// SetLook replaces this array. ChangeColor changes a copy, so the array sent earlier to
        /// the control and preview is not altered in place.
        /// </summary>
        private ushort[] _colors = new ushort[3];
        private string _pet = string.Empty;
        private engineflats.PetBehaviourState _petBehaviour;
        private bool _petVisible;

        private CharacterDataManifest Characters => _assetDB.CharacterData;

        public override string GetPanelName()
        {
            return Localizer.Instance["CC_Character"];
        }

        /// <summary>
        /// Only look parts carrying the tag are offered; an empty tag offers every part.
        /// </summary>
        public void InitializeCharacterCustomizer(IControl control, AssetCollection assets, string lookTag)
        {
            _control = control;
            _lookTag = lookTag;

            _nameInput.onValueChanged.AddListener(name => _control.SendPlayerNameChange(name));
            _petNameInput.onValueChanged.AddListener(name => _control.SendPetName(name));

            // Parts are reset to the new body's first parts, since PartsFor only matches parts
            // whose CharacterType is that body; colours are kept. With bodies 1, 2, 5 and body 5
            // current, Next gives (2 + 1) % 3 = 0, which is body 1.
            _bodyButton.OnClick.AddListener(() =>
            {
                List<uint> bodies = Bodies();
                SetLook(Next(bodies, _body), FirstParts(Next(bodies, _body)), _colors);
            });
            for (int i = 0; i < _lookSlotButtons.Length; i++)
            {
                // Copying the loop variable gives each listener its own slot; without it every
                // button would see the final value of i. Button i maps to enum value i.
                var slot = (CharacterLookSlot)i;
                _lookSlotButtons[i].OnClick.AddListener(() => ChangePart(slot));
            }
            // The colour counts are read from the manifest at click time, not stored.
            _skinColorButton.OnClick.AddListener(() => ChangeColor(SkinColor, Characters.NumSkinTones));
            _hairColorButton.OnClick.AddListener(() => ChangeColor(HairColor, Characters.NumHairColors));
            _clothingPaletteButton.OnClick.AddListener(() => ChangeColor(ClothingPalette, Characters.NumColorPalettes));

            _petButton.OnClick.AddListener(() => SetPet(Next(Pets(), _pet), _petBehaviour, _petVisible));
            // Toggles between FollowOwner and StayPut; any other behaviour value becomes
            // FollowOwner.
            _petBehaviourButton.OnClick.AddListener(() => SetPet(_pet, _petBehaviour == engineflats.PetBehaviourState.FollowOwner ? engineflats.PetBehaviourState.StayPut : engineflats.PetBehaviourState.FollowOwner, _petVisible));
            _petVisibleButton.OnClick.AddListener(() => SetPet(_pet, _petBehaviour, !_petVisible));

            _randomButton.OnClick.AddListener(RandomizeCharacter);
            _confirmButton.OnClick.AddListener(() => Confirmed());

            // The preview starts from the panel's current state; on a fresh panel that is body 0,
            // no parts and colour indices 0.
            _preview.Initialize(_assetDB, assets, _body, _lookParts, _colors);
        }

        /// <summary>
        /// Shows a stored character; the values go back to the control unchanged.
        /// </summary>
        public void SetCharacter(string name, int body, ushort[] lookParts, ushort[] colors, string petName, string pet, int petBehaviour, bool petVisible)
        {
            _nameInput.text = name;
            _petNameInput.text = petName;
            SetLook((uint)body, lookParts, colors);
            SetPet(pet, (engineflats.PetBehaviourState)petBehaviour, petVisible);
        }

        /// <summary>
        /// A random body with a random part in each of its look slots, random colours and a random
        /// pet; the names are kept.
        /// </summary>
        public void RandomizeCharacter()
        {
            List<uint> bodies = Bodies();
            // With no bodies the body is 0, and PartsFor then only matches parts whose
            // CharacterType is 0.
            uint body = bodies.Count > 0 ? bodies[UnityEngine.Random.Range(0, bodies.Count)] : 0;

            var parts = new List<ushort>();
            foreach (CharacterLookSlot slot in Enum.GetValues(typeof(CharacterLookSlot)))
            {
                List<ushort> options = PartsFor(body, slot);
                if (options.Count > 0)
                {
                    parts.Add(options[UnityEngine.Random.Range(0, options.Count)]);
                }
            }

            // The integer Random.Range excludes its upper bound, so each index lies from 0 to
            // count minus 1; a count of 0 gives 0.
            var colors = new ushort[]
            {
                (ushort)UnityEngine.Random.Range(0, Characters.NumSkinTones),
                (ushort)UnityEngine.Random.Range(0, Characters.NumHairColors),
                (ushort)UnityEngine.Random.Range(0, Characters.NumColorPalettes)
            };
            SetLook(body, parts.ToArray(), colors);

            List<string> pets = Pets();
            // With no pets in the manifest the current pet is kept.
            string pet = pets.Count > 0 ? pets[UnityEngine.Random.Range(0, pets.Count)] : _pet;
            // Range(0, 2) gives 0 or 1, cast to a behaviour; a randomized pet is always visible.
            SetPet(pet, (engineflats.PetBehaviourState)UnityEngine.Random.Range(0, 2), true);
        }

        protected override void Close_Impl()
        {
            // Only the two name fields' listeners are removed here.
            _nameInput.onValueChanged.RemoveAllListeners();
            _petNameInput.onValueChanged.RemoveAllListeners();
        }

        private void SetLook(uint body, ushort[] lookParts, ushort[] colors)
        {
            _body = body;
            _lookParts = lookParts;
            _colors = colors;
            _control.SendCharacterLook(_body, _lookParts, _colors);

            _preview.SetBody(_body);
            _preview.SetParts(_lookParts);
            _preview.SetColors(_colors);
            _preview.UpdatePreview(true, false);
        }

        private void SetPet(string pet, engineflats.PetBehaviourState behaviour, bool visible)
        {
            _pet = pet;
            _petBehaviour = behaviour;
            _petVisible = visible;
            _control.SendPetState(_pet, _petBehaviour, _petVisible);

            // The asset ID is looked up to get the manifest ID the preview takes; a hidden pet is
            // passed as 0.
            PetManifest manifest = _assetDB.PetData.GetPetWithAssetID(_pet);
            _preview.SetPet(_petVisible ? manifest.ID : 0);
            _preview.UpdatePreview(false, true);
        }

        /// <summary>
        /// The part of that slot steps to the next one fitting the body; the other slots keep theirs.
        /// </summary>
        private void ChangePart(CharacterLookSlot slot)
        {
            List<ushort> options = PartsFor(_body, slot);
            if (options.Count == 0)
            {
                return;
            }

            var parts = new List<ushort>(_lookParts);
            // The slot of each part comes from the asset database, as the look array itself is not
            // ordered by slot.
            int index = parts.FindIndex(id => _assetDB.GetCharacterLookSlot(id) == slot);
            if (index < 0)
            {
                // A look with no part in that slot gets the slot's first option.
                parts.Add(options[0]);
            }
            else
            {
                // With options 10, 14, 20 and current part 20, this wraps to 10. A part no longer
                // among the options, for example one filtered out by the tag, goes to 10, the
                // first option.
                parts[index] = Next(options, parts[index]);
            }
            SetLook(_body, parts.ToArray(), _colors);
        }

        private void ChangeColor(int which, int count)
        {
            var colors = (ushort[])_colors.Clone();
            // A count of 0 gives 0 instead of taking a modulo by zero, which would throw. With 4
            // skin tones, index 3 steps to 0.
            colors[which] = (ushort)(count == 0 ? 0 : (colors[which] + 1) % count);
            SetLook(_body, _lookParts, colors);
        }

        /// <summary>
        /// The first part of each slot the body has parts for: the look a body starts with.
        /// </summary>
        private ushort[] FirstParts(uint body)
        {
            // Slots with no fitting part are left out, so the array can be shorter than the number
            // of slots.
            var parts = new List<ushort>();
            foreach (CharacterLookSlot slot in Enum.GetValues(typeof(CharacterLookSlot)))
            {
                List<ushort> options = PartsFor(body, slot);
                if (options.Count > 0)
                {
                    parts.Add(options[0]);
                }
            }
            return parts.ToArray();
        }

        private List<uint> Bodies()
        {
            // Sorting the keys fixes the order that the body button steps through.
            return Characters.Characters.Keys.OrderBy(id => id).Select(id => (uint)id).ToList();
        }

        private List<ushort> PartsFor(uint body, CharacterLookSlot slot)
        {
            // A part qualifies only if it belongs to this body, sits in this slot and carries the
            // look tag.
            return Characters.CharacterLookParts
                .Where(part => part.Value.CharacterType == body && part.Value.LookSlot == (byte)slot && _assetDB.LookPartHasTag((ushort)part.Key, _lookTag))
                .OrderBy(part => part.Key)
                .Select(part => (ushort)part.Key)
                .ToList();
        }

        private List<string> Pets()
        {
            // Pets keep the manifest's order and are not sorted.
            return _assetDB.PetData.Pets.Select(pet => pet.AssetID).ToList();
        }

        /// <summary>
        /// The option after the current one, wrapping around; the first one when the current is not
        /// among them.
        /// </summary>
        private static T Next<T>(List<T> options, T current)
        {
            // An empty list leaves the current value as it is, so a button with nothing to choose
            // from changes nothing.
            if (options.Count == 0)
            {
                return current;
            }
            // IndexOf gives -1 for a missing value, which becomes index 0. Three options with the
            // current one at index 2 give (2 + 1) % 3 = 0.
            return options[(options.IndexOf(current) + 1) % options.Count];
        }
    }
}
