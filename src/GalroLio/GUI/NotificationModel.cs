using engineflats;
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Notification model
    /// </summary>
    public class NotificationModel : IIDOwner
    {
        /// <summary>
        /// Alert level is derived from the notification type: low funds is Yellow and bankruptcy is
        /// Red.
        /// </summary>
        public enum Alert
        {
            None = 0,
            Yellow = 1,
            Red = 2
        }

        /// <summary>
        /// The id fo the notifcation
        /// </summary>
        public readonly uint ID;

        /// <summary>
        /// The text of the notification
        /// </summary>
        public readonly string NotificationText;

        /// <summary>
        /// The id that is used for the parameter of the notification
        /// </summary>
        public readonly uint IDParameter;

        /// <summary>
        /// The icon of this notification
        /// </summary>
        public readonly Sprite Icon;

        /// <summary>
        /// The type of the notification
        /// </summary>
        public readonly NotificationType Type;

        /// <summary>
        /// The flags to get additional parameters to show and if the notification is more important and should be shown as notification window
        /// </summary>
        public readonly NotificationFlags Flags;

        /// <summary>
        /// Extra text that is dependent on the type of the notification. Can be something like the milestone name of the id.
        /// </summary>
        public readonly string TypeSpecificText;

        /// <summary>
        /// Time of the notification
        /// </summary>
        public readonly float Time;

        /// <summary>
        /// Set only in the constructor from Type, never from the message.
        /// </summary>
        public readonly Alert AlertType;

        /// <summary>
        /// resource litte constructor
        /// </summary>
        public NotificationModel(uint id, string notificationText, Sprite icon, uint idParameter, NotificationType type,
             NotificationFlags flags, string typeSpecificText, float time)
        {
            this.ID = id;
            this.Icon = icon;
            this.NotificationText = notificationText;
            this.IDParameter = idParameter;
            this.Type = type;
            this.Flags = flags;
            this.TypeSpecificText = typeSpecificText;
            this.Time = time;

            if (this.Type == NotificationType.LowFundsWarning)
            {
                this.AlertType = Alert.Yellow;
            }
            else if (this.Type == NotificationType.BankruptcyWarning)
            {
                this.AlertType = Alert.Red;
            }
            else
            {
                this.AlertType = Alert.None;
            }
        }

        uint IIDOwner.GetID()
        {
            return this.ID;
        }
    }
}
