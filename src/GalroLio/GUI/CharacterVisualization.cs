using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A character put together from a requested look, held in a pose in front of a background, for
    /// an image generator to draw.
    /// </summary>
    public class CharacterVisualization : MonoBehaviour
    {
        private GameAssetDB _assetDB;
        private CharacterBase _base;
        private GameObject _background;

        public void Initialize(GameAssetDB assetDB)
        {
            _assetDB = assetDB;
            if (_base != null)
            {
                DestroyImmediate(_base.gameObject);
            }
            _base = new GameObject("base").AddComponent<CharacterBase>();
            _base.transform.SetParent(transform, false);
            _base.Initialize(assetDB);
        }

        public void Show(DynamicCharacterImage image)
        {
            // As on characters in the world, parts whose asset ends in "none" stand for an empty slot.
            var parts = new List<CharacterLookPart>(image.LookPartIds.Length);
            foreach (ushort id in image.LookPartIds)
            {
                CharacterLookPart part = _assetDB.GetCharacterLookPart(id);
                if (part != null && !part.AssetId.EndsWith("none"))
                {
                    parts.Add(part);
                }
            }

            CharacterMesh mesh = _base.UpdateCharacterLook(image.Model, parts, image.SkinColor, image.HairColor, image.ClothingPalette);
            if (mesh != null && mesh.Animator != null)
            {
                mesh.Animator.Play(image.AnimationName, 0, image.AnimationTime);
            }

            if (_background != null)
            {
                DestroyImmediate(_background);
            }
            if (image.BackgroundPrefab != null)
            {
                _background = Instantiate(image.BackgroundPrefab, transform);
            }
        }
    }
}
