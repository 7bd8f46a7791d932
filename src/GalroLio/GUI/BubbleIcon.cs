/*
 * Sets up one bubble icon from an optional sprite, a background color and an optional overlay, and
 * hides each layer that has nothing to show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class BubbleIcon : MonoBehaviour
    {
        public Image IconImage;
        public Image IconBGImage;
        public Image IconOverlayImage;
        public void Initialize(Sprite icon, Color bgColor, Sprite overlay)
        {
            if (icon != null)
            {
                IconImage.sprite = icon;
            }

            // A null sprite hides the image, but the image keeps the sprite it had before.
            IconImage.gameObject.SetActive(icon != null);

            if (overlay != null)
            {
                IconOverlayImage.sprite = overlay;
            }

            IconOverlayImage.gameObject.SetActive(overlay != null);

            IconBGImage.color = bgColor;
            // A fully transparent color (alpha 0) hides the background layer.
            IconBGImage.gameObject.SetActive(bgColor.a != 0);
            transform.localScale = Vector3.one;
        }
    }
}
