using System;
using UnityEngine;

/// <summary>
/// Serializable Blueprint for Driving-Structures.
/// </summary>
[Serializable]
public struct DrivingPropertyManifest
{
    /// <summary>
    /// Movement limits for a driving structure.
    /// </summary>
    public float Acceleration;
    public float MaxSpeed;
}
