/*
 * Serializable placement of a module: a grid position and a rotation stored in one byte.
 */
using System;
using UnityEngine;

namespace GalroLio.Assets
{
    [Serializable]
    public struct ModuleOnGrid
    {
        public Module Module;
        public Coordinate2 Position;
        public byte Rotation;
    }
}
