/*
 * Bit flags for a Noddy event. Each member is its own bit, so members can be combined, and None is
 * zero.
 */
using System;
using GalroLio.Backend;
using UnityEngine;
using Newtonsoft.Json;

namespace GalroLio
{
    [Flags]
    public enum NoddyEventFlags
    {
        None = 0,
        Freeplay = 1 << 0,
        Success = 1 << 1,
        ContinueButton = 1 << 2,
        MainMenuButton = 1 << 3,
        BackToMapButton = 1 << 4
    }
}
