using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The list of the player's notifications, newest first. Clicking a notification asks the
    /// controller to show what it is about; a right click dismisses it where that is allowed.
    /// </summary>
    [GUIElement(Type = ElementType.Panel)]
    public class NotificationPanel : GUIPanel
    {
        public interface IControl
        {
            void NotificationClicked(uint notificationID);
            void DismissNotification(uint notificationID);
        }

        [SerializeField] private RectTransform _listContent;
        [SerializeField] private GUIButton _notificationPrefab;

        private IControl _control;
        private GUIList<GUIButton> _notifications;

        public void SetController(IControl control)
        {
            _control = control;
            _notifications = new GUIList<GUIButton>(_listContent, Lifetime.Instantiated(_notificationPrefab, button => button.Initialize()));
        }

        public override string GetPanelName()
        {
            return global::Utilities.Localization.Localizer.Instance["TITLE_Notifications"];
        }

        public void ClearNotifications()
        {
            _notifications.Clear();
        }

        /// <summary>
        /// Adds a row at the end of the list.
        /// </summary>
        public void AddNotification(uint notificationID, string text, Sprite icon, bool canBeDismissed)
        {
            var row = _notifications.Add();
            row.SetButtonLabel(text);
            row.SetButtonIcon(icon);
            row.OnClick.AddListener(() => _control.NotificationClicked(notificationID));
            if (canBeDismissed)
            {
                row.OnRightClick.AddListener(() => _control.DismissNotification(notificationID));
            }
        }
    }
}
