/*
 * Serializable cursor setting that keeps a texture together with a two-dimensional offset.
 */
using System;
using UnityEngine;

namespace GalroLio.Assets
{
    [Serializable]
    public struct CursorData
    {
        public Texture2D Texture;
        public Vector2 Offset;
    }
}
