/*
 * Kinds of reward icon: unlock, money or custom.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace GalroLio.GUI
{
    public enum IconType
    {
        Unlock,
        Money,
        Custom,
    }
}
