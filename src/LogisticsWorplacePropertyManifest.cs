/*
 * Serializable workplace setting that holds a single integer Reach.
 */
using System;
using UnityEngine;

[Serializable]
public struct LogisticsWorplacePropertyManifest
{
    public int Reach;
}
