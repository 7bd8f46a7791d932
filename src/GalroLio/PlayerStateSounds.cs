using DarkTonic.MasterAudio;
using engineflats;
using static engineflats.ActivityCategory;

namespace GalroLio
{
    /// <summary>
    /// Plays a sound when the player's activity ends, based on which activity ended.
    /// </summary>
    public class PlayerStateSounds
    {
        private MainGameState _mainState;

        /// <summary>
        /// The three finish sounds are empty names, so these cases play no assigned sound.
        /// </summary>
        private readonly string _finishBuilding = string.Empty;
        private readonly string _finishCrafting = string.Empty;
        private readonly string _finishAssembling = string.Empty;
        private readonly string _cancelActivity = SoundGroups.Sounds.UI_Action_Cancel;

        public void Initialize(MainGameState mainState)
        {
            _mainState = mainState;

            _mainState.PlayerWatcher.activityChanged += playerActivityChange;
        }

        /// <summary>
        /// Plays sound effects that reflect the conclusion of an activity.
        /// If a cancel occured, plays the cancel sound. Else a sound that represents the first activity can be played.<br/>
        /// F.e. if a crafting process concludes. 
        /// </summary>
        /// <param name="oldCategory"></param>
        /// <param name="newCategory"></param>
        /// <param name="cancel">No sound for activity specific state is valid.</param>
        public void playerActivityChange(ActivityCategory oldCategory, ActivityCategory newCategory, bool cancel)
        {
            // A cancel always plays the cancel sound, whatever activity was running.
            if (cancel)
            {
                MasterAudio.PlaySoundAndForget(_cancelActivity);
                return;
            }

            switch (oldCategory)
            {
                case Building:
                    MasterAudio.PlaySoundAndForget(_finishBuilding);
                    break;
                case Crafting:
                    MasterAudio.PlaySoundAndForget(_finishCrafting);
                    break;
                case Assembling:
                    MasterAudio.PlaySoundAndForget(_finishAssembling);
                    break;
            }
        }
    }
}
