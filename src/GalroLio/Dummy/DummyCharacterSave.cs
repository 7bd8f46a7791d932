/*
 * Asset holding the same model, color and look-part IDs as DummyCharacter, made from the
 * EditorSavefiles/Character asset menu.
 */
using UnityEngine;

namespace GalroLio.Dummy
{
    [CreateAssetMenu(fileName = "CharacterSettings", menuName = "EditorSavefiles/Character", order = 210)]
    public class DummyCharacterSave : ScriptableObject
    {
        public uint Model;
        public ushort SkinColor;
        public ushort HairColor;
        public ushort ColorPalette;
        public ushort[] LookPartIDs = new ushort[0];
    }

}
