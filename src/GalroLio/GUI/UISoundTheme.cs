/*
 * Holds the names of MasterAudio sound groups for UI interactions and plays them on request. Each
 * Play method fires its group with PlaySoundAndForget, which keeps no handle to the playing sound,
 * and does nothing when the configured name is empty. Only mouse-down and hover-enter have
 * non-empty defaults; every other event stays silent until a group is chosen in the asset.
 */
using DarkTonic.MasterAudio;

using UnityEngine;

namespace GalroLio.GUI
{
    [CreateAssetMenu(menuName = "UI/SoundTheme", fileName = "new UISoundTheme")]
    public class UISoundTheme : ScriptableObject
    {
        #region SERIALIZED FIELDS

        /// <summary>
        /// The SoundGroup attribute marks each string as naming a MasterAudio sound group.
        /// </summary>
        [Header("Mouse Event Sounds")]
        [SerializeField]
        [SoundGroup]
        string _mouseDownSound = "UI_Item_Select";

        /// <summary>
        /// Right-button events have their own groups, so left and right clicks can sound different;
        /// empty keeps the right click silent.
        /// </summary>
        [SerializeField]
        [SoundGroup]
        string _mouseDownSound_Right = string.Empty;

        [SerializeField]
        [SoundGroup]
        string _mouseUpSound = string.Empty;

        [SerializeField]
        [SoundGroup]
        string _mouseUpSound_Right = string.Empty;

        [SerializeField]
        [SoundGroup]
        string _hoverEnterSound = "UI_Mouse_Over";

        [SerializeField]
        [SoundGroup]
        string _hoverExitSound = string.Empty;

        /// <summary>
        /// These sounds play only when a caller invokes PlayEnableSound or PlayDisableSound;
        /// nothing in this asset reacts to objects being enabled.
        /// </summary>
        [Header("Enable/Disable Sounds")]
        [SerializeField]
        [SoundGroup]
        string _enableSound = string.Empty;

        [SerializeField]
        [SoundGroup]
        string _disableSound = string.Empty;

        [Header("Input Field Sounds")]
        [SerializeField]
        [SoundGroup]
        string _textChangeSound = string.Empty;
        #endregion SERIALIZED FIELDS

        #region PUBLIC WORKING METHODS

        public void PlayMouseDown()
        {
            // An empty name means no sound; the same Length check guards every Play method.
            if (_mouseDownSound.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_mouseDownSound);
            }
        }

        public void PlayMouseDown_Right()
        {
            if (_mouseDownSound_Right.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_mouseDownSound_Right);
            }
        }

        public void PlayMouseUp()
        {
            if (_mouseUpSound.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_mouseUpSound);
            }
        }

        public void PlayMouseUp_Right()
        {
            if (_mouseUpSound_Right.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_mouseUpSound_Right);
            }
        }

        public void PlayHoverEnter()
        {
            if (_hoverEnterSound.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_hoverEnterSound);
            }
        }

        public void PlayHoverExit()
        {
            if (_hoverExitSound.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_hoverExitSound);
            }
        }

        public void PlayEnableSound()
        {
            if (_enableSound.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_enableSound);
            }
        }

        public void PlayDisableSound()
        {
            if (_disableSound.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_disableSound);
            }
        }

        public void PlayTextChangeSound()
        {
            if (_textChangeSound.Length > 0)
            {
                MasterAudio.PlaySoundAndForget(_textChangeSound);
            }
        }

        #endregion PUBLIC WORKING METHODS
    }
}
