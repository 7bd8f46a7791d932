/*
 * Each instance stays in CompanyBrandingManager.BrandingObjects from Awake to OnDestroy, so
 * rendered logos reach it; SetBrandTexture applies the texture to whichever of the UI image and
 * renderer are assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio
{
    public class CompanyBrandingObject : MonoBehaviour
    {
        public RawImage UiImage;
        public Renderer Renderer;

        private void Awake()
        {
            CompanyBrandingManager.BrandingObjects.Add(this);
        }

        private void OnDestroy()
        {
            CompanyBrandingManager.BrandingObjects.Remove(this);
        }

        public void SetBrandTexture(Texture2D tex)
        {
            if(UiImage != null)
                UiImage.texture = tex;

            if (Renderer != null)
                Renderer.material.mainTexture = tex;
        }
    }
}
