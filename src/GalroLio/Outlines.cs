/*
 * A post-processing effect that draws colored outlines around every enabled OutlinedObject.
 * Outlines holds the tunable settings. OutlineRenderer draws each object's silhouette in its color
 * into a temporary texture and turns that texture into an outline texture. It then draws object
 * and occluder shapes into the outline texture with a second mask pass and composites the result
 * over the camera image. Both temporary textures are created and released within a single Render
 * call, and the shaders are looked up by name there as well.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace GalroLio
{
    [Serializable]
    [PostProcess(typeof(OutlineRenderer), PostProcessEvent.AfterStack, "Custom/Outlines")]
    public sealed class Outlines : PostProcessEffectSettings
    {
        [Tooltip("Amount of antialiasing for texture rendering")]
        public AntialiasingParameter AntiAliasing = new AntialiasingParameter { value = AntialiasingLevels.x1 };

        [Tooltip("Thickness of the outlines")]
        [Range(0f, 0.01f)] public FloatParameter Thickness = new FloatParameter { value = 0.005f };

        [Tooltip("Opacity of the outlines when object is hidden")]
        [Range(0f, 1f)] public FloatParameter HiddenOpacity = new FloatParameter
            {value = 0.5f};

        [Serializable]
        public class AntialiasingParameter : ParameterOverride<AntialiasingLevels>
        {
        }

        public enum AntialiasingLevels
        {
            /// <summary>
            /// These numeric values are passed directly as the MSAA sample count of the temporary
            /// render textures.
            /// </summary>
            x1 = 1,
            x2 = 2,
            x4 = 4,
            x8 = 8
        }
    }

    public sealed class OutlineRenderer : PostProcessEffectRenderer<Outlines>
    {
        public override void Render(PostProcessRenderContext context)
        {
            int silhouetteMapID = Shader.PropertyToID("_SilouetteTex");
            // GetTemporaryRT also binds the texture globally under the _SilouetteTex name so later
            // shaders can read it. The texture is cleared to transparent black, so only outlined
            // objects leave color in it.
            context.command.GetTemporaryRT(silhouetteMapID, context.width, context.height, 24, FilterMode.Point,
                RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Default, (int) settings.AntiAliasing.value);
            context.command.SetRenderTarget(silhouetteMapID);
            context.command.ClearRenderTarget(true, true, new Color(0, 0, 0, 0));
            var maskForOutlineSheet = context.propertySheets.Get(Shader.Find("_GalroLio/GC_MaskForOutline"));

            maskForOutlineSheet.properties.SetFloat("_HiddenOpacity", settings.HiddenOpacity);

            var outlinedObjects = OutlinedObject.ActiveOutlinedObjects;
            foreach (var thing in outlinedObjects)
            {
                // The color is set on the shared sheet properties and copied into each renderer's
                // property block before that renderer's draws are queued.
                maskForOutlineSheet.properties.SetColor("_Color", thing.color);


                var renderers = thing.GetRenderer();
                if (renderers != null)
                {
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        renderers[i].SetPropertyBlock(maskForOutlineSheet.properties);
                        for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
                        {
                            // One draw is queued per material slot, using submesh index j with
                            // pass 0 of the mask shader.
                            context.command.DrawRenderer(renderers[i], maskForOutlineSheet.material, j, 0);
                        }
                    }
                }
            }

            {
                int outlineID = Shader.PropertyToID("_OutlineTex");
                context.command.GetTemporaryRT(outlineID, context.width, context.height, 24, FilterMode.Point,
                    RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Default, (int) settings.AntiAliasing.value);
                {
                    var sheetOutline = context.propertySheets.Get(Shader.Find("_GalroLio/GC_OutlineShader"));
                    sheetOutline.properties.SetFloat("_Thickness", settings.Thickness);
                    // Pass 0 of the outline shader reads the silhouette texture and writes to the
                    // outline texture, using the Thickness setting.
                    context.command.BlitFullscreenTriangle(silhouetteMapID, outlineID, sheetOutline, 0);
                    context.command.SetRenderTarget(outlineID);
                    for (int k = 0; k < outlinedObjects.Count; k++)
                    {
                        var renderers = outlinedObjects[k].GetRenderer();
                        if (renderers != null)
                        {
                            for (int i = 0; i < renderers.Length; i++)
                            {
                                for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
                                {
                                    // Pass 1 of the mask shader is drawn into the outline texture
                                    // for these same objects, and after them for each active
                                    // occluder.
                                    context.command.DrawRenderer(renderers[i], maskForOutlineSheet.material, j, 1);
                                }
                            }
                        }
                    }

                    var occluders = OutlineOccluder.ActiveOutlineOccluders;
                    foreach (var thing in occluders)
                    {
                        var renderer = thing.GetRenderer();
                        for (int i = 0; i < renderer.materials.Length; i++)
                        {
                            context.command.DrawRenderer(renderer, maskForOutlineSheet.material, i, 1);
                        }
                    }

                    {
                        var sheetApplyOutline =
                            context.propertySheets.Get(Shader.Find("_GalroLio/GC_ApplyOutlineShader"));
                        // The final blit composites from the source image into the destination.
                        // Both temporaries are released after it, because it is the last step of
                        // the effect.
                        context.command.BlitFullscreenTriangle(context.source, context.destination, sheetApplyOutline, 0);
                        context.command.ReleaseTemporaryRT(silhouetteMapID);
                        context.command.ReleaseTemporaryRT(outlineID);
                    }
                }
            }
        }

        public override DepthTextureMode GetCameraFlags()
        {
            // Requests a depth texture from the camera while this effect is active, so the
            // effect's shaders can sample scene depth.
            return DepthTextureMode.Depth;
        }
    }
}
