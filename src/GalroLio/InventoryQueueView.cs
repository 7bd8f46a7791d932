/*
 * Shows an inventory as a row of anchors, one per inventory index, and slides the anchors along
 * local x. The motion for each anchor comes from data passed in through SetSlotMotion. Initialize
 * stores the session and allocates one motion record per anchor, so it has to run before
 * SetSlotMotion and before Update starts indexing those records. Each refresh recycles the
 * anchors' first children and then spawns models for non-empty slots, up to the smaller of the
 * inventory and anchor counts. Update recomputes each moving anchor's position every frame from
 * the session's absolute time.
 */
using System;
using UnityEngine;
using GalroLio.Utilities;

namespace GalroLio
{
    public class InventoryQueueView : MonoBehaviour, IInventoryView
    {
        [SerializeField]
        private Transform[] Slots;
        
        /// <summary>
        /// Holds one entry per anchor. A default entry has Direction 0, so its anchor is left where
        /// it is.
        /// </summary>
        private SlotMotionData[] _slotMotions;
        
        private SessionManager _session;
    
        void IInventoryView.Initialize(SessionManager session)
        {
            _session = session;
            _slotMotions = new SlotMotionData[Slots.Length];
        }

        void IInventoryView.SetInventoryView(Inventory inventory)
        {
            Clear();

            var numSlots = System.Math.Min(inventory.NumSlots, Slots.Length);
            
            // columns slots fill columns. There's no wrapping logic, no  need to, they fill from back to 0,
            // so last one is always 0 index
            for (int i = 0; i < numSlots; ++i)
            {
                InventorySlotData data = inventory[i].Data;
                if (!data.IsEmpty)
                {
                    GameObject model = InventorySlotHelper.SpawnModel(data, Slots[i], _session);
                    if (model != null)
                    {
                        model.transform.localScale = Vector3.one;
                    }
                }
            }
        }
        
        void IInventoryView.SetSlotMotion(int slotIndex, byte direction, float duration, float startTime)
        {
            // An out-of-range index is logged instead of stored. Speed is the reciprocal of
            // duration, so the fraction reaches 1 after duration seconds; for example, a duration
            // of 0.5 gives a speed of 2.
            if (_slotMotions.Length > 0 &&slotIndex < _slotMotions.Length)
            {
                _slotMotions[slotIndex] = new SlotMotionData
                {
                    Direction = direction,
                    Speed = 1f / duration,
                    StartTime = startTime
                };
            }
            else
            {
                Debug.LogError("[InventoryQueueView.SetSlotMotion]: invalid slotIndex " + slotIndex + ". Slot count is " + _slotMotions.Length);
            }
        }

        private void Update()
        {
            if (_session == null) //in editor preview mode
            {
                return;
            }
            // Every moving slot is evaluated against this single time value in the current frame.
            var time = _session.TimeManager.AbsoluteTime;
            
            for (int i = 0; i < Slots.Length; i++)
            {
                if (_slotMotions[i].Direction == 0)
                {
                    continue;
                } 
                
                // Gives the fraction of the move completed, for example start 10, time 10.25 and
                // speed 2 give 0.5. The value is not clamped here; each direction clamps its own
                // result.
                float moveFraction = (time - _slotMotions[i].StartTime) * _slotMotions[i].Speed;
                
                if (_slotMotions[i].Direction == 1)
                {
                    // Direction 1 moves from x=1 to x=0, so a fraction of 0.5 gives x=0.5. Before
                    // the start time the anchor holds at 1, and after the end it holds at 0. A
                    // finished entry is never reset, so the end position keeps being written each
                    // frame.
                    Slots[i].localPosition = Vector3.right * Mathf.Clamp(1f - moveFraction, 0f, 1f);
                }
                else if (_slotMotions[i].Direction == 2)
                {
                    // Direction 2 moves from x=0 to x=-1; at fraction 0.25 the x position is
                    // -0.25, and it holds at -1 afterwards.
                    Slots[i].localPosition = Vector3.right * Mathf.Clamp(-moveFraction, -1f, 0f);
                }
            }
        }

        /// <summary>
        /// Recycles the first child under each non-null anchor.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < Slots.Length; i++)
            {
                if(Slots[i] != null && Slots[i].childCount > 0)
                {
                    var t = Slots[i].GetChild(0);
                    if(t != null)
                    {
                        t.gameObject.Recycle();
                    }
                }
            }
        }
        
        /// <summary>
        /// Speed is in fractions of the whole move per unit of the session's absolute time.
        /// </summary>
        struct SlotMotionData
        {
            public byte Direction; //0 : none, 1 : in to left, 2 : left out
            public float Speed;
            public float StartTime;
        }
    }
}
