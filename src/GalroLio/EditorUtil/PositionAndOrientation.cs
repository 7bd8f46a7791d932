/*
 * Serializable grid coordinate paired with an orientation stored in a single byte.
 */
using System;
using UnityEngine;

namespace GalroLio.EditorUtil
{
    [Serializable]
    public struct PositionAndOrientation
    {
        public Coordinate2 Position;
        public byte Orientation;
    }
}
