/*
 * Describes a reward by its kind of icon, an icon path, a tooltip string identifier and an
 * unsigned parameter.
 */
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public struct Reward
    {
        public IconType IconType;
        public string IconPath;
        public string TooltipStringIdentifier;
        public uint Parameter;
    }
}
