/*
 * Keeps an Animator state's playback position while its component is switched off and on, and
 * wraps a native profile store for typed settings. PreserveAnimator records the current state's
 * normalized time on one layer in OnDisable and replays the configured state from that time in the
 * next OnEnable. A flag makes an enable without a prior disable do nothing. ProfileHelper reads
 * values as ANSI strings from DLLInterface and falls back to the caller's default when nothing
 * comes back or parsing fails. It writes values back as text, joining ushort arrays with commas.
 */
namespace GalroLio
{
    using UnityEngine;

    public class PreserveAnimator : MonoBehaviour
    {
        #region Variables - Serialized
        /// <summary>
        /// The animator to preserve progress of state.
        /// </summary>
        [SerializeField]
        private Animator    _animator;

        /// <summary>
        /// The layers name.
        /// </summary>
        [SerializeField]
        private string      _layerName;

        /// <summary>
        /// The state name.
        /// </summary>
        [SerializeField]
        private string      _stateName;
        #endregion

        #region Variables - Private
        /// <summary>
        /// The preserved progress of the state.
        /// </summary>
        private float       _stateProgress;

        /// <summary>
        /// True if the progress has been preserved.
        /// </summary>
        private bool        _preserved;
        #endregion

        #region Methods - Unity Events
        /// <summary>
        /// Restores the animation progress when enabled.
        /// </summary>
        private void OnEnable()
        {
            // With no stored value there is nothing to restore, so the first enable leaves the
            // animator as it starts.
            if (!_preserved)
            {
                return;
            }

            // Restore state
            int layerIndex = _animator.GetLayerIndex(_layerName);
            // The stored time came from whichever state was current on disable, but it is replayed
            // on _stateName. Both must be the same state for the position to carry over.
            _animator.Play(_stateName, layerIndex, _stateProgress);
            // Clearing the flag means each stored progress is used once.
            _preserved = false;
        }

        /// <summary>
        /// Preserves the progress of the state when disabled.
        /// </summary>
        private void OnDisable()
        {
            // Store current state progress value..
            int layerIndex = _animator.GetLayerIndex(_layerName);
            // normalizedTime counts whole loops in its integer part, so a looping state two and a
            // half loops in stores 2.5.
            _stateProgress = _animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime;
            _preserved = true;
        }
        #endregion
    }

    public static class ProfileHelper
    {
        #region Methods - Public
        /// <summary>
        /// Gets an in value.
        /// </summary>
        public static int GetIntValue(string key, int defaultValue = 0)
        {
            string defaultString = defaultValue.ToString();
            // The default is passed to the native side as well as kept locally; a zero pointer
            // means no string came back.
            System.IntPtr result = DLLInterface.GetProfileValue(key, defaultValue.ToString());
            string resultString = defaultString;

            if (result != System.IntPtr.Zero)
            {
                // Reads the pointer as a null-terminated ANSI string and copies it into a managed
                // string.
                resultString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(result);
            }

            int settingValue;
            if (!int.TryParse(resultString, out settingValue))
            {
                // Text that is not a valid int also falls back, so "abc" with default 5 returns 5.
                settingValue = defaultValue;
            }

            return settingValue;
        }

        /// <summary>
        /// Gets the setting float.
        /// </summary>
        public static float GetFloatValue(string key, float defaultValue = 0)
        {
            string defaultString = defaultValue.ToString();
            System.IntPtr result = DLLInterface.GetProfileValue(key, defaultValue.ToString());
            string resultString = defaultString;

            if (result != System.IntPtr.Zero)
            {
                resultString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(result);
            }

            float settingValue;
            // Parsing uses the current culture, as does ToString in SetValue, so values round-trip
            // only under the same culture setting.
            if (!float.TryParse(resultString, out settingValue))
            {
                settingValue = defaultValue;
            }

            return settingValue;
        }

        /// <summary>
        /// Gets the bool.
        /// </summary>
        public static bool GetBoolValue(string key, bool defaultValue)
        {
            string defaultString = defaultValue.ToString();
            System.IntPtr result = DLLInterface.GetProfileValue(key, defaultValue.ToString());
            string resultString = defaultString;

            if (result != System.IntPtr.Zero)
            {
                resultString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(result);
            }

            bool settingValue;
            // bool.TryParse ignores case but accepts only true or false, so "True" written by
            // SetValue reads back, while "1" returns the default.
            if (!bool.TryParse(resultString, out settingValue))
            {
                settingValue = defaultValue;
            }

            return settingValue;
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        public static string GetStringValue(string key, string defaultValue)
        {
            string resultString = defaultValue;
            System.IntPtr result = DLLInterface.GetProfileValue(key, defaultValue);

            if (result != System.IntPtr.Zero)
            {
                resultString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(result);
            }

            return resultString;
        }

        /// <summary>
        /// Gets a value of ushort array.
        /// </summary>
        public static ushort[] GetUshortArray(string key)
        {
            ushort[] result = new ushort[0];
            // With no pointer, an empty array is returned rather than null.
            System.IntPtr resultPtr = DLLInterface.GetProfileValue(key, string.Empty);

            if (resultPtr != System.IntPtr.Zero)
            {
                string resultString = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(resultPtr);
                string[] split = resultString.Split(',');
                result = new ushort[split.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    // An entry that fails to parse is left as 0: "3,,7" becomes [3, 0, 7], and an
                    // empty string gives a single 0.
                    ushort.TryParse(split[i], out result[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets a profile value.
        /// </summary>
        public static void SetValue<T>(string key, T value)
        {
            // The value is stored as its ToString output, so a bool is written as "True" or
            // "False".
            DLLInterface.SetProfileValue(key, value.ToString());
        }

        /// <summary>
        /// Sets an array into the service.
        /// </summary>
        public static void SetValue(string key, ushort[] value)
        {
            System.Text.StringBuilder valueString = new System.Text.StringBuilder();
            // Joins with commas and no trailing separator: [3, 0, 7] becomes "3,0,7", and an empty
            // array becomes an empty string.
            for (int i = 0; i < value.Length; i++)
            {
                if (i == 0)
                {
                    valueString.Append(value[i].ToString());
                }
                else
                {
                    valueString.AppendFormat(",{0}", value[i]);
                }
            }

            DLLInterface.SetProfileValue(key, valueString.ToString());
        }
        #endregion
    }
}
