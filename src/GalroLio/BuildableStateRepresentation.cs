/*
 * Holds the latest build state of one object (what it builds, start time and duration) and finds
 * the asset id of the look component on the same GameObject.
 */
using System;
using engineflats;
using FlatBuffers;
using JetBrains.Annotations;
using UnityEngine;

namespace GalroLio
{
	public class BuildableStateRepresentation : MonoBehaviour
	{
		#region Fields
		public uint BuildableObjectID { get; private set; }
		public ushort BuildsObjectID { get; private set; }
		public float StartTime { get; private set; }
		public float Duration { get; private set; }
		#endregion
		public void Initialize(uint crafterObjID)
		{
			BuildableObjectID = crafterObjID;
		}

		public void UpdateState(BuildableState state)
		{
			StartTime = state.StartTime;
			Duration = state.Duration;
			BuildsObjectID = state.BuildsObjectID;
		}

		public string GetCrafterAssetID()
		{
			// The representation component holds the assetID.
			ObjectLookRepresentation bldgRep = GetComponent<ObjectLookRepresentation>();
			if (bldgRep != null)
			{
				return bldgRep.ObjectAssetID;
			}
			else 
			{
				// With no ObjectLookRepresentation on this GameObject the result is an empty
				// string, never null.
				return String.Empty;
			}
		}
	}
}
