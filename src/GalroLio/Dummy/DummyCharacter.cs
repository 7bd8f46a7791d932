/*
 * Builds a preview character from numeric appearance IDs found in a GameAssetDB: a model, skin
 * tone, hair color, palette and one look part per slot. RebuildCharacter resolves LookPartIDs and
 * passes them to a CharacterBase child, which the Base property finds or creates and initializes
 * on demand. Randomizing picks new IDs from the database and then rebuilds. Every public operation
 * returns without effect when AssetDb is unset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.Dummy
{
    [SelectionBase]
    public class DummyCharacter : MonoBehaviour
    {
        public GameAssetDB AssetDb;

        public uint Model;
        public ushort SkinColor;
        public ushort HairColor;
        public ushort ColorPalette;

        /// <summary>
        /// Fixed slot order; RandomizeLookSlots writes LookPartIDs in this same order, one entry
        /// per slot.
        /// </summary>
        public static readonly CharacterLookSlot[] LookSlots = new CharacterLookSlot[]
        {
        CharacterLookSlot.Head,
        CharacterLookSlot.HeadWear,
        CharacterLookSlot.Glasses,
        CharacterLookSlot.Face,
        CharacterLookSlot.Gloves,
        CharacterLookSlot.Upper,
        CharacterLookSlot.Lower,
        CharacterLookSlot.Shoes
        };

        public ushort[] LookPartIDs = new ushort[0];

        private CharacterBase _base;

        /// <summary>
        /// Reuses a CharacterBase found among the children, or else creates a child named "base"
        /// with this object's position and rotation. Each time it is read while not yet
        /// initialized, it initializes it with AssetDb.
        /// </summary>
        public CharacterBase Base
        {
            get
            {
                if (_base == null)
                {
                    _base = GetComponentInChildren<CharacterBase>();
                    if (_base == null)
                    {
                        _base = new GameObject("base").AddComponent<CharacterBase>();
                        _base.transform.position = transform.position;
                        _base.transform.rotation = transform.rotation;
                        _base.transform.parent = transform;
                    }
                }
                if (!_base.IsInitialized())
                {
                    _base.Initialize(AssetDb);
                }
                return _base;
            }
        }

        private void Awake()
        {
            RebuildCharacter();
        }

        public void RandomizeCharacter()
        {
            if (AssetDb == null)
            {
                return;
            }
            Model = AssetDb.CharacterModels.GetRandom().Id;
            SkinColor = (ushort)AssetDb.CharacterSkinTones.GetRandom().StyleID;
            HairColor = (ushort)AssetDb.CharacterHairColors.GetRandom().StyleID;
            ColorPalette = (ushort)AssetDb.CharacterColorPalettes.GetRandom().PaletteID;
            // RandomizeLookSlots filters parts by Model, so the model has to be chosen first; that
            // call also triggers the rebuild.
            RandomizeLookSlots();
        }

        public void RandomizeLookSlots()
        {
            if (AssetDb == null)
            {
                return;
            }

            CharacterLookSlot[] slots = LookSlots;
            List<ushort> possibleParts = new List<ushort>();
            List<ushort> newLookParts = new List<ushort>(slots.Length);

            // For each slot, the candidates are the parts whose slot matches and whose character
            // type equals the current Model.
            foreach (var slot in slots)
            {
                possibleParts.Clear();
                for (int j = 0; j < AssetDb.CharacterLookParts.Count; j++)
                {
                    CharacterLookPart lookPart = AssetDb.CharacterLookParts[j];
                    if (AssetDb.GetCharacterLookSlot(lookPart.Id) == slot && AssetDb.GetCharacterType(lookPart.Id) == Model)
                    {
                        possibleParts.Add(lookPart.Id);
                    }
                }
                newLookParts.Add(possibleParts.GetRandom());
            }
            LookPartIDs = newLookParts.ToArray();
            RebuildCharacter();
        }

        public void RebuildCharacter()
        {
            if (AssetDb == null)
            {
                return;
            }
            CharacterBase characterBase = Base;
            // Old part objects are removed first so that repeated rebuilds don't stack copies.
            characterBase.transform.DestroyAllChildren();
            List<CharacterLookPart> parts = new List<CharacterLookPart>(LookPartIDs.Length);
            foreach (ushort partId in LookPartIDs)
            {
                CharacterLookPart lookPart = AssetDb.GetCharacterLookPart(partId);

                // An unknown ID is logged and skipped rather than stopping the rebuild.
                if (lookPart == null)
                {
                    Debug.LogErrorFormat("[DummyCharacter.RebuildCharacter] could not find look part with id={0}", partId);
                    continue;
                }

                // Parts whose asset ID ends in "none" add nothing to the character.
                if (lookPart.AssetId.EndsWith("none"))
                {
                    continue;
                }

                parts.Add(AssetDb.GetCharacterLookPart(partId));
            }
            characterBase.UpdateCharacterLook(Model, parts, SkinColor, HairColor, ColorPalette);
        }
    }
}
