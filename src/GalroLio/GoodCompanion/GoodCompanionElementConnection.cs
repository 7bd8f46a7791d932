/*
 * Serializable mapping from an element type name to its element prefab.
 */
using System;

namespace GalroLio.GoodCompanion
{
    [Serializable]
    public struct GoodCompanionElementConnection
    {
        public string ElementType;
        public GoodCompanionElement ElementPrefab;
    }
}
