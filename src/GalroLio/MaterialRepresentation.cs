/*
 * Applies one sprite to every renderer in the public Sprites array; an empty array changes
 * nothing.
 */
using UnityEngine;

namespace GalroLio
{
    public class MaterialRepresentation : MonoBehaviour
    {
        public SpriteRenderer[] Sprites;

        public void SetSprite( Sprite newSprite )
        {
            foreach( var spR in Sprites )
            {
                spR.sprite = newSprite;
            }
        }
    }
}
