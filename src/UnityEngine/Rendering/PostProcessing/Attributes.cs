using System;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Specifies the display name of a property in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DisplayNameAttribute : Attribute
    {
        /// <summary>
        /// The display name.
        /// </summary>
        public readonly string displayName;

        /// <summary>
        /// Specifies the display name of a property in the editor.
        /// </summary>
        /// <param name="displayName">Display name</param>
        public DisplayNameAttribute(string displayName)
        {
            this.displayName = displayName;
        }
    }

    /// <summary>
    /// Specifies the maximum value a property can be in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class MaxAttribute : Attribute
    {
        /// <summary>
        /// The max value.
        /// </summary>
        public readonly float max;

        /// <summary>
        /// Specifies the maximum value a property can be in the editor.
        /// Only applies on Float and Integer properties.
        /// </summary>
        /// <param name="max">Max value</param>
        public MaxAttribute(float max)
        {
            // Stored as a float even when the target property is an integer.
            this.max = max;
        }
    }

    /// <summary>
    /// Specifies the minimum value a property can be in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class MinAttribute : Attribute
    {
        /// <summary>
        /// The min value.
        /// </summary>
        public readonly float min;

        /// <summary>
        /// Specifies the minimum value a property can be in the editor.
        /// Only applies on Float and Integer properties.
        /// </summary>
        /// <param name="min">Min value</param>
        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    /// <summary>
    /// Specifies minimum and maximum values a property can be in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class MinMaxAttribute : Attribute
    {
        /// <summary>
        /// The min value.
        /// </summary>
        public readonly float min;

        /// <summary>
        /// The max value.
        /// </summary>
        public readonly float max;

        /// <summary>
        /// Specifies minimum and maximum values a property can be in the editor.
        /// Only applies on Float and Integer properties.
        /// </summary>
        /// <param name="min">Min value</param>
        /// <param name="max">Max value</param>
        public MinMaxAttribute(float min, float max)
        {
            // Both values are stored as given, and nothing checks that min does not exceed max.
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>
    /// Attach this attribute to an <see cref="AmbientOcclusion"/>, <see cref="AutoExposure"/>, <see cref="Bloom"/>, <see cref="ColorGrading"/>,
    /// <see cref="DepthOfField"/>, <see cref="MotionBlur"/>, <see cref="Vignette"/>, or related class to tell the post-processing stack renderer linked to it.
    /// </summary>
    /// <code>
    /// [PostProcess(typeof(MyEffectRenderer), PostProcessEvent.AfterStack, "Custom/MyEffect")]
    /// public class MyEffect : PostProcessEffectSettings
    /// {
    /// }
    /// </code>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        /// <summary>
        /// The renderer assigned to this effect.
        /// </summary>
        public readonly Type renderer;

        /// <summary>
        /// The event type of this effect.
        /// </summary>
        public readonly PostProcessEvent eventType;

        /// <summary>
        /// The name of this effect as it appears in the editor. If a backslash is present, the effect will be put in a sub-menu.
        /// </summary>
        public readonly string menuItem;

        /// <summary>
        /// True if you want the effect to run in the scene view.
        /// </summary>
        public readonly bool allowInSceneView;

        /// <summary>
        /// Set only by the constructor used: the public one gives false and the internal one gives
        /// true. Only the declaring assembly can therefore mark an effect as built in.
        /// </summary>
        internal readonly bool builtinEffect;

        /// <summary>
        /// Gives details about the post-processing renderer and the editor.
        /// </summary>
        /// <param name="renderer">The renderer assigned to this effect</param>
        /// <param name="eventType">The event type of this effect</param>
        /// <param name="menuItem">The name of this effect as it appears in the editor. If a backslash is present, the effect will be put in a sub-menu</param>
        /// <param name="allowInSceneView">True if you want the effect to run in the scene view</param>
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
        {
            this.renderer = renderer;
            this.eventType = eventType;
            this.menuItem = menuItem;
            this.allowInSceneView = allowInSceneView;
            // Effects declared with the public constructor always carry an explicit event type.
            builtinEffect = false;
        }

        /// <summary>
        /// This constructor never assigns eventType, so it keeps the enum's default value,
        /// whichever member is zero.
        /// </summary>
        internal PostProcessAttribute(Type renderer, string menuItem, bool allowInSceneView = true)
        {
            this.renderer = renderer;
            this.menuItem = menuItem;
            this.allowInSceneView = allowInSceneView;
            // The internal constructor is the only path that marks an effect as built in.
            builtinEffect = true;
        }
    }

    /// <summary>
    /// Specifies how a property will be displayed in the color wheel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class TrackballAttribute : Attribute
    {
        /// <summary>
        /// The <see cref="Mode"/> used for this property.
        /// </summary>
        public readonly Mode mode;

        /// <summary>
        /// How trackball properties will be displayed in the editor.
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// Default trackball mode.
            /// </summary>
            None,
            /// <summary>
            /// Used to set a property as the Lift trackball element in Lift/Gamma/Gain controls.
            /// </summary>
            Lift,
            /// <summary>
            /// Used to set a property as the Gamma trackball element in Lift/Gamma/Gain controls.
            /// </summary>
            Gamma,
            /// <summary>
            /// Used to set a property as the Gain trackball element in Lift/Gamma/Gain controls.
            /// </summary>
            Gain
        }

        /// <summary>
        /// Displays a field as a trackball in Lift/Gamma/Gain controls using the specified trackball mode.
        /// </summary>
        /// <param name="mode">Target trackball field</param>
        public TrackballAttribute(Mode mode)
        {
            this.mode = mode;
        }
    }

    /// <summary>
    /// Holds a <see cref="AmbientOcclusionMode"/> value. Use this class with a <see cref="ParameterOverride{T}"/> to define custom ambient occlusion mode presets.
    /// </summary>
    [Serializable]
    public sealed class AmbientOcclusionModeParameter : ParameterOverride<AmbientOcclusionMode> {}
    /// <summary>
    /// Holds a <see cref="AmbientOcclusionQuality"/> value. Use this class with a <see cref="ParameterOverride{T}"/> to define custom ambient occlusion quality presets.
    /// </summary>
    [Serializable]
    public sealed class AmbientOcclusionQualityParameter : ParameterOverride<AmbientOcclusionQuality> {}
    /// <summary>
    /// Holds a <see cref="EyeAdaptation"/> value. Use this class with a <see cref="ParameterOverride{T}"/> to define custom eye adaptation presets.
    /// </summary>
    [Serializable]
    public sealed class EyeAdaptationParameter : ParameterOverride<EyeAdaptation> {}
}
