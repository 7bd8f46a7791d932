// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): the renderer pieces the game's own effect and
// camera use; nothing is drawn. The attributes and the three parameter types in src/UnityEngine/Rendering/PostProcessing are not repeated.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent
    {
        AfterStack = 2,
    }

    // Named by the parameter types in src; no value of them is used.
    public enum AmbientOcclusionMode
    {
    }

    public enum AmbientOcclusionQuality
    {
    }

    public enum EyeAdaptation
    {
    }

    [Serializable]
    public class ParameterOverride<T>
    {
        public T value;

        public static implicit operator T(ParameterOverride<T> prop)
        {
            return prop.value;
        }
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
    }

    public abstract class PostProcessEffectRenderer
    {
        public virtual DepthTextureMode GetCameraFlags()
        {
            return DepthTextureMode.None;
        }

        public abstract void Render(PostProcessRenderContext context);
    }

    public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }
    }

    public sealed class PostProcessRenderContext
    {
        public CommandBuffer command { get; set; }
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public PropertySheetFactory propertySheets { get; set; }
    }

    public sealed class PropertySheetFactory
    {
        private readonly Dictionary<Shader, PropertySheet> _sheets = new Dictionary<Shader, PropertySheet>();

        // One sheet per shader, made on first request.
        public PropertySheet Get(Shader shader)
        {
            PropertySheet sheet;
            if (!_sheets.TryGetValue(shader, out sheet))
            {
                sheet = new PropertySheet(new Material(shader));
                _sheets.Add(shader, sheet);
            }
            return sheet;
        }
    }

    // The product keeps material internal; the game reads it from its own effect, so it is public here.
    public sealed class PropertySheet
    {
        internal PropertySheet(Material material)
        {
            this.material = material;
            properties = new MaterialPropertyBlock();
        }

        public MaterialPropertyBlock properties { get; private set; }

        public Material material { get; private set; }
    }

    public static class RuntimeUtilities
    {
        // Draws nothing.
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass)
        {
        }
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
    }
}
