/*
 * Serializable data for one companion page element, read from JSON.
 */
using System;
using TMPro;
using UnityEngine.UI;

namespace GalroLio.GoodCompanion
{
    [Serializable]
    public struct GoodCompanionElementData
    {
        public string Type;

        /// <summary>
        /// With Populate, Json.NET sets GridWidth to 8 when the JSON leaves it out, instead of
        /// leaving it at 0; LineHeight has no such default.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Populate
        )]
        [System.ComponentModel.DefaultValue(8)]
        public int GridWidth;
        public int LineHeight;

        public string Text;
        public string File;
    }
}
