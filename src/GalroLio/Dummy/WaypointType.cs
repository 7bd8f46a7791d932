/*
 * Lists six waypoint actions, numbered 0 through 5, from walking to a spot to calling a function.
 */
using GalroLio.Backend;
using UnityEngine;

namespace GalroLio.Dummy
{
    public enum WaypointType
    {
        WalkTo = 0,
        WaitFor = 1,
        LookAt = 2,
        WalkRandom = 3,
        ShowBubble = 4,
        CallFunction = 5,
    }
}
