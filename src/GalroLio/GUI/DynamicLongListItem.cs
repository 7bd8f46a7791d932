using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Dreamteck.Splines;
using Image = UnityEngine.UI.Image;

namespace GalroLio.GUI
{
    /// <summary>
    /// A single item in the carousel with name, 2D representation and 3D GameObject.
    /// Everything is optional, but at least one of the 2D or 3D representations should usually be set.
    /// </summary>
    [Serializable]
    public class DynamicLongListItem
    {
        /// <summary>
        /// Texture, sprite and model are alternative visuals; any may be null.
        /// </summary>
        public Texture2D TexImageRepresentation;
        public Sprite ImageRepresentation;
        public GameObject ModelRepresentation;
        public string Name;
        /// <summary>
        /// Returns Name unchanged, so it can be null.
        /// </summary>
        public string GetName()
        {
            return Name;
        }
    }
}
