using UnityEngine;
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
    }
}
