/*
 * Names one info item as an ItemType tag plus a single uint payload. It is built through the
 * static factories, and its accessors return zero unless the tag matches; equality and hashing use
 * both tag and payload.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public struct InfoItemIdentifier : System.IEquatable<InfoItemIdentifier>
    {
        public enum ItemType
        {
            /// <summary>
            /// Zero, so that default(InfoItemIdentifier), which Invalid returns, has this type.
            /// </summary>
            Invalid = 0,
            Material = 1,
            Blueprint = 2,
            Category = 3,
        }

        public readonly ItemType Type;

        private readonly uint _data;

        private InfoItemIdentifier(ItemType itemType, uint data)
        {
            Type = itemType;
            _data = data;
        }

        public bool IsInvalid => Type == ItemType.Invalid;

        /// <summary>
        /// Any other type yields 0, so blueprint ID 0 reads like a non-blueprint; check Type to
        /// tell them apart.
        /// </summary>
        public uint BlueprintID => Type == ItemType.Blueprint ? _data : 0;

        /// <summary>
        /// MakeMaterial stores a ushort, so this cast loses nothing.
        /// </summary>
        public ushort MaterialID => Type == ItemType.Material ? (ushort) _data : (ushort) 0;

        public static InfoItemIdentifier MakeBlueprint(uint entityID)
        {
            return new InfoItemIdentifier(ItemType.Blueprint, entityID);
        }

        public static InfoItemIdentifier MakeMaterial(ushort material)
        {
            return new InfoItemIdentifier(ItemType.Material, material);
        }

        public static InfoItemIdentifier Invalid { get { return default(InfoItemIdentifier); } }

        public override bool Equals(object obj)
        {
            return obj is InfoItemIdentifier && Equals((InfoItemIdentifier)obj);
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ _data.GetHashCode();
        }

        /// <summary>
        /// The tag is compared too, so MakeBlueprint(5) differs from MakeMaterial(5).
        /// </summary>
        public bool Equals(InfoItemIdentifier other)
        {
            return Type == other.Type && _data == other._data;
        }

        public static bool operator ==(InfoItemIdentifier lhs, InfoItemIdentifier rhs)
        {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(InfoItemIdentifier lhs, InfoItemIdentifier rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
