/*
 * Builds NotificationModels from synchronized notification state. The text is fetched from the
 * localizer by string identifier and combined with the message's replacement parameters, and the
 * icon is chosen by notification type. For research, milestone and market notifications, an extra
 * name is looked up by the id parameter. The overload that takes only an id fetches the state from
 * the session first and throws if the entity has none.
 */
using engineflats;
using FlatBuffers;
using System;
using System.Linq;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Builder class for NotificationModels.
    /// </summary>
    public class NotificationModelBuilder
    {
        /// <summary>
        /// resource lite constructor
        /// </summary>
        public NotificationModelBuilder()
        {
        }

        /// <summary>
        /// Creates a NotificationModel from the synchronized state of an entity
        /// </summary>
        /// <param name="id">Entity id</param>
        /// <param name="session">SessionManager</param>
        /// <returns>NotificationModel instance</returns>
        public static NotificationModel CreateNotificationModel(uint id, SessionManager session)
        {
            FlatBuffers.ByteBuffer stateBuffer;

            if (session.StateSync.TryGetStateOfObject(id, StateType.NotificationStateType, out stateBuffer))
            {
                return CreateNotificationModel(id, stateBuffer, session);
            }
            else
            {
                // A missing notification state throws here, whereas PetModelBuilder returns null
                // for missing state.
                throw new Exception("[NotificatinModelBuilder.CreateNotificationModel] Entity with id=" + id + " does not have a NotificationStateType!");
            }
        }


        public static NotificationModel CreateNotificationModel(uint id, FlatBuffers.ByteBuffer stateBuffer, SessionManager session)
        {
            // Both overloads end in this method: the id becomes the model's ID, and everything
            // else comes from the flat message, the localizer and the game database.
            engineflats.NotificationState notificationFlat = NotificationState.GetRootAsNotificationState(stateBuffer);

            // StringIdentifier is used as a localizer key; the looked-up text gets its parameters
            // only after the icon is chosen.
            string text = global::Utilities.Localization.Localizer.Instance[notificationFlat.StringIdentifier];

            // Stays null when the message has no replacement parameters and is handed to ParseText
            // as null in that case.
            string[] parameters = null;
            if (notificationFlat.ReplacementParametersLength > 0)
            {
                parameters = new string[notificationFlat.ReplacementParametersLength];

                for (int i = 0; i < notificationFlat.ReplacementParametersLength; i++)
                {
                    parameters[i] = notificationFlat.ReplacementParameters(i);
                }
            }

            Sprite icon = GetNotificationTypeIcon(notificationFlat.Type, session.AssetCollection, notificationFlat.Icon);

            text = TextParser.ParseText(text, parameters);

            string typeSpecificText = string.Empty;

            // Research and market ids are narrowed to ushort to match the database lookup keys.
            if (notificationFlat.Type == NotificationType.ResearchProject)
            {
                Assets.ResearchProject project = session.GameDB.ResearchProjects.Find((ushort)notificationFlat.IdParameter);
                typeSpecificText = project.Name;
            }
            else if (notificationFlat.Type == NotificationType.Milestone && MilestoneDataLoader.CurrentData != null)
            {
                var milestones = MilestoneDataLoader.CurrentData;
                // A milestone title is read only when the id falls inside the loaded milestone
                // array. Otherwise, and when no milestone data is loaded, the extra text stays
                // empty.
                if (notificationFlat.IdParameter < milestones.Data.LongLength)
                {
                    var milestone = milestones.Data[notificationFlat.IdParameter];
                    typeSpecificText = milestone.Title;
                }
            }
            else if (notificationFlat.Type == NotificationType.Market)
            {
                Assets.ProductType productType = session.GameDB.ProductTypes.Find((ushort)notificationFlat.IdParameter);
                typeSpecificText = productType.Name;
            }

            return new NotificationModel(id, text, icon, notificationFlat.IdParameter, notificationFlat.Type, notificationFlat.Flags, typeSpecificText, notificationFlat.Time);
        }

        /// <summary>
        /// Tries to get load an icon from custom 
        /// </summary>
        /// <param name="customIcon">Icon Identifier</param>
        /// <returns>A matching Sprite or the default one shipped with the game</returns>
        private static Sprite GetNotificationTypeIcon(NotificationType type, Assets.AssetCollection assets, string customIcon)
        {
            // Each built-in type maps to a fixed sprite path, and the message's custom icon is
            // ignored for it.
            switch (type)
            {
                case NotificationType.ResearchProject:
                    return assets.Sprites.Find("icons_common/beakerC");
                case NotificationType.LowFundsWarning:
                    return assets.Sprites.Find("icons_common/warning_yellow");
                case NotificationType.BankruptcyWarning:
                    return assets.Sprites.Find("icons_common/warning_red");
                case NotificationType.Milestone:
                    return assets.Sprites.Find("icons_common/milestone_complete");
                case NotificationType.Market:
                    return assets.Sprites.Find("icons_common/barsC");
                case NotificationType.SuccessToken:
                    return assets.Sprites.Find("icons_common/successC");
                case NotificationType.SuccessDossier:
                    return assets.Sprites.Find("icons_common/successD");
                // For any other type, the custom icon name is used if the sprite collection
                // contains it; otherwise the generic message sprite is returned.
                default:  //try it with the name of the sprite if not found take the other default 
                    if (assets.Sprites.ContainsKey(customIcon))
                    {
                        return assets.Sprites.Find(customIcon);
                    }
                    return assets.Sprites.Find("icons_common/message");
            }
        }
    }
}
