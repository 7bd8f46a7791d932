using DarkTonic.MasterAudio;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Simple class to <see cref="DarkTonic.MasterAudio"/> whenever this gameObject gets enabled or disabled.<br/>
    /// Useful for example for enabling / disabling windows.
    /// </summary>
    public class EnableDisableSounds : MonoBehaviour
    {
        /// <summary>
        /// Open and close window sounds are the defaults, and either can be changed per object in
        /// the inspector.
        /// </summary>
        [SerializeField][SoundGroup]
        private string _onEnableSound = SoundGroups.Sounds.UI_Window_Open;

        [SerializeField]
        [SoundGroup]
        private string _onDisableSound = SoundGroups.Sounds.UI_Window_Close;

        /// <summary>
        /// Plays whenever the object becomes active, including the first activation.
        /// </summary>
        private void OnEnable()
        {
            MasterAudio.PlaySoundAndForget(_onEnableSound);
        }

        private void OnDisable()
        {
            MasterAudio.PlaySoundAndForget(_onDisableSound);
        }
    }
}
