/*
 * Carries a list's scroll position as a normalized float.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Rendering;

namespace GalroLio.GUI
{
    public struct ListScrollInfo
    {
        public float NormalizedScrollPosition;
    }
}
