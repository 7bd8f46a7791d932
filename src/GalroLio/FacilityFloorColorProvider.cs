/*
 * Holds a floor color that the area label color changer finds by type in the scene.
 */
using UnityEngine;

namespace GalroLio
{
    public class FacilityFloorColorProvider : MonoBehaviour
    {
        public Color FloorColor;
    }
}
