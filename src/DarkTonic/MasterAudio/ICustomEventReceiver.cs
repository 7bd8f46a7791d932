/*
 * Declares what a custom-event listener provides: it registers and unregisters itself, reports
 * which events it subscribes to, and receives an event with its origin point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public interface ICustomEventReceiver
    {
        void CheckForIllegalCustomEvents();

        void ReceiveEvent(string customEventName, Vector3 originPoint);

        bool SubscribesToEvent(string customEventName);

        void RegisterReceiver();

        void UnregisterReceiver();

        IList<AudioEventGroup> GetAllEvents();
    }
}
