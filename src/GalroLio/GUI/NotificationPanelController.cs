/*
 * Fills the notification panel from the notification states held by the state synchronizer.
 * Updates and deletions, watched through PanelStateWatcher, both lead to Refresh. Refresh reads
 * every current notification state, sorts them newest first and rebuilds the panel. _known holds
 * the IDs already seen, so the incoming sound plays once per notification. Panel clicks come back
 * through IControl: a click opens the window that matches the notification type, and a dismiss
 * only sends a message.
 */
using System.Collections.Generic;
using engineflats;
using FlatBuffers;

namespace GalroLio.GUI
{
    /// <summary>
    /// Keeps the notification panel in step with the notification states: each change rebuilds the
    /// list, newest first. A click opens the window the notification is about; dismissing is sent
    /// to the backend, which then removes the state.
    /// </summary>
    public class NotificationPanelController : NotificationPanel.IControl
    {
        private readonly SessionManager _session;
        private readonly NotificationPanel _panel;
        /// <summary>
        /// IDs are removed on deletion, so an ID that appears again later is announced again.
        /// </summary>
        private readonly HashSet<uint> _known = new HashSet<uint>();

        public NotificationPanelController(SessionManager session, NotificationPanel panel)
        {
            _session = session;
            _panel = panel;
            _panel.SetController(this);

            PanelStateWatcher.WatchUpdates(panel, session.StateSync, OnNotificationUpdated, StateType.NotificationStateType);
            PanelStateWatcher.WatchDeletions(panel, session.StateSync, OnNotificationDeleted, StateType.NotificationStateType);
            // This draws the states that exist at construction. They are not added to _known, so
            // the first later update of one of them plays the sound.
            Refresh();
        }

        private void OnNotificationUpdated(uint entity, ByteBuffer buffer)
        {
            // Only a notification not seen before is announced.
            if (_known.Add(entity))
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(SoundGroups.Sounds.UI_Notifications_Incoming);
            }

            Refresh();
        }

        private void OnNotificationDeleted(uint entity)
        {
            _known.Remove(entity);
            Refresh();
        }

        private void Refresh()
        {
            var notifications = new List<KeyValuePair<uint, NotificationState>>();
            foreach (var pair in _session.StateSync.GetStatesOfType(StateType.NotificationStateType).States)
            {
                // Each state buffer is read as a NotificationState flatbuffer.
                notifications.Add(new KeyValuePair<uint, NotificationState>(pair.Key, NotificationState.GetRootAsNotificationState(pair.Value)));
            }

            // Comparing b to a gives descending order, so times 10 and 20 list the notification at
            // 20 first.
            notifications.Sort((a, b) => b.Value.Time.CompareTo(a.Value.Time));

            // The panel is cleared and filled again in full on every change.
            _panel.ClearNotifications();
            foreach (var pair in notifications)
            {
                var state = pair.Value;
                // Only states with the CanBeDismissed flag get a dismiss option.
                _panel.AddNotification(pair.Key, GetText(state), GetIcon(state), (state.Flags & NotificationFlags.CanBeDismissed) != 0);
            }
        }

        private static string GetText(NotificationState state)
        {
            // The replacement parameters are copied in order and filled into the localized text by
            // ParseText.
            var replacements = new string[state.ReplacementParametersLength];
            for (int i = 0; i < replacements.Length; i++)
            {
                replacements[i] = state.ReplacementParameters(i);
            }

            return state.StringIdentifier.Localize().ParseText(replacements);
        }

        private UnityEngine.Sprite GetIcon(NotificationState state)
        {
            // An empty or missing icon name gives no sprite, without a lookup.
            return string.IsNullOrEmpty(state.Icon) ? null : _session.AssetCollection.Sprites.Find(state.Icon);
        }

        void NotificationPanel.IControl.NotificationClicked(uint notificationID)
        {
            // A notification no longer present in the synced state is ignored.
            if (!_session.StateSync.TryGetStateOfObject(notificationID, StateType.NotificationStateType, out var buffer))
            {
                return;
            }

            var state = NotificationState.GetRootAsNotificationState(buffer);
            var mainGame = _session.GameState.MainGame;
            // Types not listed here do nothing on click.
            switch (state.Type)
            {
                case NotificationType.ResearchProject:
                    mainGame.OpenResearchWindow(true);
                    break;
                case NotificationType.LowFundsWarning:
                case NotificationType.BankruptcyWarning:
                    mainGame.OpenBalancePanel();
                    break;
                case NotificationType.Milestone:
                    mainGame.OpenMilestonePanel();
                    break;
                case NotificationType.Market:
                    // IdParameter is passed on to OpenMarketWindow.
                    mainGame.OpenMarketWindow(state.IdParameter);
                    break;
                case NotificationType.SuccessToken:
                case NotificationType.SuccessDossier:
                    mainGame.OpenSuccessDossier();
                    break;
            }
        }

        void NotificationPanel.IControl.DismissNotification(uint notificationID)
        {
            // The panel is not changed here; the entry disappears only when the deletion refreshes
            // it.
            _session.MsgSender.SendNotificationFunctionTriggeredMessage(notificationID, NotificationFunction.Dismiss);
        }
    }
}
