/*
 * Defines the arguments of a build request and the GUI enums around construction: the results of a
 * buildability check, the hologram modes and the kinds of construction.
 */
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;
using GalroLio.Assets;

namespace GalroLio
{
    /// <summary>
    /// X and Y are signed 16-bit values, so each ranges from -32768 to 32767, and the rotation fits
    /// in one byte.
    /// </summary>
    public struct BuildArgs
    {
        public ushort BuildingTypeID;
        public short X;
        public short Y;
        public byte Rotation;
    }
}

namespace GalroLio.GUI
{
    public enum BuildableRequestResult
    {
        /// <summary>
        /// Zero means the request can go ahead, and every other value names one reason it can't.
        /// </summary>
        Success = 0,
        TileIsBlocked = 1,
        OutOfRange = 2,
        MaterialsMissing = 3,
        InvalidObjectType = 4,
        NotInsideABuilding = 5,
        BuilderMissingPosition = 6,
        DifferentBuildings = 7,
        NotEnoughMoney = 8,
    }

    public enum BuilderHologramMode
    {
        BuildConstruct = 0,
        MoveConstruct = 1,
    }

    public enum ConstructionType
    {
        Buildable = 0,
        Conveyor = 1,
        Workplace = 2,
    }
}
