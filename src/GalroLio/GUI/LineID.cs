using System;

namespace GalroLio.GUI
{
    /// <summary>
    /// Identifies a connection line by the entity it starts at and the entity it leads to.
    /// </summary>
    public struct LineID : IEquatable<LineID>
    {
        public readonly uint FromEntity;
        public readonly uint ToEntity;

        public LineID(uint fromEntity, uint toEntity)
        {
            FromEntity = fromEntity;
            ToEntity = toEntity;
        }

        public bool Equals(LineID other)
        {
            return FromEntity == other.FromEntity && ToEntity == other.ToEntity;
        }

        public override bool Equals(object obj)
        {
            return obj is LineID other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (int)(FromEntity * 397) ^ (int)ToEntity;
        }
    }
}
