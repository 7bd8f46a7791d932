/*
 * Serializable pair of a sampling-data type and an unsigned amount of that type.
 */
using System;
using UnityEngine;

namespace GalroLio.Assets
{
    [Serializable]
    public struct SamplingDataAmount
    {
        public SamplingDataType Type;
        public uint Amount;
    }
}
