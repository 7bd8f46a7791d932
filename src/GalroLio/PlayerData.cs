/*
 * Holds a player's IDs, scene object and interaction radius, and reads the player's ground
 * position from the object's transform, mapping world x and z to a 2D point.
 */
using UnityEngine;

namespace GalroLio
{
    public class PlayerData
    {
        public PlayerData(uint id, uint companyId, GameObject playerObject, float interactionRadius)
        {
            ID = id;
            CompanyID = companyId;
            Object = playerObject;
            InteractionRadius = interactionRadius;
        }

        public uint ID { get; private set; }
        public uint CompanyID { get; private set; }
        public GameObject Object { get; private set; }

        public Vector2 Position
        {
            get
            {
                var pos = Object.transform.position;
                return new Vector2(pos.x, Object.transform.position.z);
            }
        }

        /// <summary>
        /// Rounds down the point one unit ahead along the facing direction, e.g. position (3.2, 0,
        /// 5.7) facing +x gives (4, 5).
        /// </summary>
        public Vector2 FrontTilePos
        {
            get
            {
                var position = Object.transform.position;
                return new Vector2(
                    Mathf.Floor(position.x + Object.transform.forward.x),
                    Mathf.Floor(Object.transform.position.z + Object.transform.forward.z));
            }
        }

        public float InteractionRadius { get; private set; }
    }
}
