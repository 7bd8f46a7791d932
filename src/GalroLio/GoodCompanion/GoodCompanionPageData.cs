/*
 * Serializable companion page made of an ID, a title and its elements in array order.
 */
using System;
using Newtonsoft.Json;

namespace GalroLio.GoodCompanion
{
    [Serializable]
    public struct GoodCompanionPageData
    {
        public string ID;
        public string Title;
        public GoodCompanionElementData[] Elements;
    }
}
