/*
 * Loads an image from the element's file path into a runtime texture and keeps the image's aspect
 * ratio when the layout sets its width.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
namespace GalroLio.GoodCompanion
{
    [RequireComponent(typeof(RawImage))]
    public class GoodCompanionImageElement : GoodCompanionElement
    {
        private RawImage _image;
        private float _imageRatio;
        private Texture2D _texture;

        protected override void InitializeImpl()
        {
            _image = GetComponent<RawImage>();

            //load the image
            Texture2D texture = new Texture2D(1, 1);
            _texture = texture;
            byte[] bytes = File.ReadAllBytes(_elementData.File);

            texture.LoadImage(bytes);
            _image.texture = texture;
            // The native size gives the rect the image's own size, from which the height-to-width
            // ratio is taken. For example, a 200×100 image gives 0.5.
            _image.SetNativeSize();

            Rect rect = _rectTransform.rect;
            _imageRatio = rect.height / rect.width;
        }

        public override void SetWidth(float width)
        {
            // With a ratio of 0.5, a width of 400 gives a height of 200.
            _rectTransform.sizeDelta = new Vector2(width, width * _imageRatio);
        }

        /// <summary>
        /// Textures created at runtime are not freed along with the GameObject, so this one is
        /// destroyed here.
        /// </summary>
        private void OnDestroy()
        {
            if (_texture != null)
            {
                Destroy(_texture);
            }
        }
    }
}
