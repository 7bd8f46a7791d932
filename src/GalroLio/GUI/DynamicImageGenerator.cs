using DarkTonic.MasterAudio;
using TMPro;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace GalroLio.GUI
{
    /// <summary>
    /// Dynamically generates an Image representation for a character constructed by <see cref="Character"/>.
    /// This will contain a reference for both a 2D image-plane representation (Canvas Image), and a 3D representation.
    /// Cameras with both the 2D RenderTexture representation containing the character, and the 3D representation will
    /// be provided when the generator is initialized.
    /// </summary>
    public class DynamicImageGenerator : MonoBehaviour
    {
        /// <summary>
        /// Images are produced in chunks of this many at a time.
        /// </summary>
        public static readonly int NumImagesInChunk = 10;
        /// <summary>
        /// Aspect ratio of generated images, width over height: 1280 / 1023 ≈ 1.2512.
        /// </summary>
        public static readonly float WidthHeightRatio = 1280 / 1023f;

        /// <summary>
        /// Pixel size of one generated image.
        /// </summary>
        private static readonly int ImageHeight = 128;
        private static readonly int ImageWidth = Mathf.RoundToInt(ImageHeight * WidthHeightRatio);

        /// <summary>
        /// One generator per prefab, made on the first request and shared by every caller after.
        /// </summary>
        private static readonly Dictionary<DynamicImageGenerator, DynamicImageGenerator> _generators = new Dictionary<DynamicImageGenerator, DynamicImageGenerator>();

        /// <summary>
        /// Whether or not this is being used for a DynamicImageCarousel or a DynamicLongList
        /// </summary>
        private bool _usedForCarousel = true;

        /// <summary>
        /// The character visualization used as a handle for generating character images.
        /// </summary>
        private CharacterVisualization _handle;

        /// <summary>
        /// Reference to pooled cameras used to render different character looks.
        /// </summary>
        private CameraPoses _cameras;

        /// <summary>
        /// Assets needed to construct character data.
        /// </summary>
        private GameAssetDB _assets;

        /// <summary>
        /// Every image asked for, by what it shows: asking again for the same look gives the same
        /// sprite. There is no renderer, so the images stay blank.
        /// </summary>
        private readonly Dictionary<(UnityEngine.Object, string), Sprite> _images = new Dictionary<(UnityEngine.Object, string), Sprite>();

        /// <summary>
        /// The texture of the current chunk's images, side by side.
        /// </summary>
        private Texture2D _chunk;
        private int _chunkUsed;

        /// <summary>
        /// The model shown live into a render texture (SetImage / SetRenderTexture), if any.
        /// </summary>
        private GameObject _liveModel;

        /// <summary>
        /// Raised whenever the live model is placed or turned.
        /// </summary>
        public event Action OnMove = delegate { };

        public static DynamicImageGenerator GetGenerator(DynamicImageGenerator prefab)
        {
            DynamicImageGenerator generator;
            if (!_generators.TryGetValue(prefab, out generator) || generator == null)
            {
                generator = Instantiate(prefab);
                DontDestroyOnLoad(generator.gameObject);
                _generators[prefab] = generator;
            }
            return generator;
        }

        private void Awake()
        {
            _cameras = GetComponentInChildren<CameraPoses>();
            // The camera draws only live, once a render texture is set.
            _cameras.Camera.enabled = false;
        }

        public Sprite GetImage(DynamicCharacterImage image)
        {
            var key = ((UnityEngine.Object)image.BackgroundPrefab, $"character {image.Model} {image.SkinColor} {image.HairColor} {image.ClothingPalette} [{string.Join(",", image.LookPartIds)}] {image.AnimationName} {image.AnimationTime}");
            return GetImage(key);
        }

        public Sprite GetImage(DynamicPetImage image)
        {
            var key = ((UnityEngine.Object)null, "pet " + image.AssetName);
            return GetImage(key);
        }

        public Sprite GetImage(DynamicProductVisualizationImage image)
        {
            var key = ((UnityEngine.Object)image.Prefab, $"product [{string.Join(",", image.Tags)}] {image.ColorVariance} {image.Rotation} {image.Scale}");
            return GetImage(key);
        }

        /// <summary>
        /// Shows the product live (see SetRenderTexture) in place of the one shown before.
        /// </summary>
        public void SetImage(DynamicProductVisualizationImage image)
        {
            if (_liveModel != null)
            {
                Destroy(_liveModel);
            }
            _liveModel = StageProduct(image);
            OnMove();
        }

        /// <summary>
        /// The camera draws into the texture every frame from now on.
        /// </summary>
        public void SetRenderTexture(RenderTexture renderTexture)
        {
            _cameras.Camera.targetTexture = renderTexture;
            _cameras.Camera.enabled = true;
        }

        public void StopRendering()
        {
            _cameras.Camera.enabled = false;
            _cameras.Camera.targetTexture = null;
            if (_liveModel != null)
            {
                Destroy(_liveModel);
                _liveModel = null;
            }
        }

        /// <summary>
        /// Turns the live model: sideways movement around the vertical axis, upward movement around
        /// the horizontal one.
        /// </summary>
        public void Rotate(float x, float y)
        {
            if (_liveModel == null)
            {
                return;
            }
            Transform model = _liveModel.transform;
            model.rotation = Quaternion.AngleAxis(-x, Vector3.up) * Quaternion.AngleAxis(y, Vector3.right) * model.rotation;
            OnMove();
        }

        public Matrix4x4 GetModelMatrix()
        {
            return _liveModel.transform.localToWorldMatrix;
        }

        private Sprite GetImage((UnityEngine.Object, string) key)
        {
            Sprite sprite;
            if (_images.TryGetValue(key, out sprite))
            {
                return sprite;
            }

            if (_chunk == null || _chunkUsed == NumImagesInChunk)
            {
                _chunk = new Texture2D(ImageWidth * NumImagesInChunk, ImageHeight);
                _chunkUsed = 0;
            }
            sprite = Sprite.Create(_chunk, new Rect(ImageWidth * _chunkUsed, 0, ImageWidth, ImageHeight), new Vector2(0.5f, 0.5f));
            _chunkUsed++;

            _images[key] = sprite;
            return sprite;
        }

        private GameObject StageProduct(DynamicProductVisualizationImage image)
        {
            ProductVisualization product = Instantiate(image.Prefab, transform);
            product.SetActiveTags(image.Tags);
            product.SetColorVariance(image.ColorVariance);
            product.transform.localRotation = image.Rotation;
            product.transform.localScale = Vector3.one * image.Scale;
            _cameras.TakeObjectPose();
            return product.gameObject;
        }
    }
}
