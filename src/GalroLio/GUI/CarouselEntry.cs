/*
 * Internal serializable record that pairs a carousel entry's name with the root object of its
 * content.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    [Serializable]
    internal struct CarouselEntry
    {
        public string EntryName;
        public GameObject ContentRoot;
    }
}
