using System;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    /// <summary>
    /// Bit flags; values combine, and each new one needs an unused bit.
    /// </summary>
    [Flags]
    public enum ReservationType
    {
        None = 0,
        Output = 1 << 0,
        Input = 1 << 1,
        Inventory = 1 << 2,
        Transformation = 1 << 3,
        Soft = 1 << 4,
        ServedByLogistics = 1 << 5,
        ExecutionRequest = 1 << 6,

        /// <summary>
        /// All sets eight bits, more than the seven defined, so it still covers one more flag added
        /// later.
        /// </summary>
        All = 0b11111111
    }
}
