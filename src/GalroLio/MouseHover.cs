/*
 * What the mouse is over: an object, an optional raycast hit, and whether it is over UI.
 */
using System;
using GalroLio.GUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio
{
    public struct MouseHover
    {
        public GameObject Object;
        public RaycastResult? Raycast;
        public bool IsOverUI;
    }
}
