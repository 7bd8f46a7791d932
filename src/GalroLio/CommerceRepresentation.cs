/*
 * Plays the order-ready sound at this object's transform once the time manager's absolute time
 * passes the front delivery timestamp. Initialize must run before DoUpdate, since it stores the
 * time manager and creates the list.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace GalroLio
{
    public class CommerceRepresentation : MonoBehaviour
    {
        private static readonly string _orderArriveSound = "Workplace_Order_Ready";

        private List<float> _orderDeliveryTimes; //time stamps of pending order deliveries

        private TimeManager _time;

        public CommerceRepresentation()
        {
        }

        public void Initialize(TimeManager time)
        {
            _time = time;
            _orderDeliveryTimes = new List<float>();
        }

        public void StateUpdate(engineflats.BuyPlaceState state)
        {
        }
        public void DoUpdate()
        {
            // Only index 0 is compared, so at most one arrival fires per call, and later entries
            // wait for the front entry to be removed.
            if (_orderDeliveryTimes.Count > 0 && _time.AbsoluteTime > _orderDeliveryTimes[0])
            {
                OrderArrived();
                _orderDeliveryTimes.RemoveAt(0);
            }
        }

        private void OrderArrived()
        {
            MasterAudio.PlaySound3DAtTransform(_orderArriveSound, this.transform);
        }

    }
}
