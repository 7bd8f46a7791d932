/*
 * Serializable carousel item that holds a sprite, a model object and text, and whose getters
 * return the image and model fields as they are.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    [System.Serializable]
    public class CarouselItem
    {
        public Sprite Image;
        public GameObject Model;
        public string Text;

        public Sprite GetImage()
        {
            return Image;
        }

        public GameObject GetModel()
        {
            return Model;
        }
    }
}
