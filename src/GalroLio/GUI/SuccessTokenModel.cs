/*
 * Holds an immutable snapshot of one success token part built from game state, plus derived values
 * the panel reads. IsAcquired holds when the part's award time is later than its drop time; for
 * example, an award time of 120 and a drop time of 40 count as acquired.
 */
using UnityEngine;

namespace GalroLio.GUI {
	[System.Serializable]
	public class SuccessTokenModel : IIDOwner {
		/// <summary>
		/// ID is the state entity ID. Identifier is shared by every part of a multi-part token, and
		/// Part tells those parts apart.
		/// </summary>
		public readonly uint			ID;
		public readonly string			Identifier;
		public readonly byte			Part;
		public readonly int				Order;
		public readonly uint			Category;
		public readonly string			Name;
		public readonly string			Description;
		public readonly Sprite			Image;
		public readonly Sprite			CategoryIcon;
		public readonly int				Points;
		public readonly float			AwardTime;
		public readonly float			DropTime;
		public readonly SuccessTokenDataManifest.SuccessTokenManifest TokenData;
		public readonly float			Progress;
		public readonly bool			HasProgress;

		public SuccessTokenModel(uint id, string identifier, byte part, int order, uint category, string name, string description, Sprite image, Sprite categoryIcon, int points, float awardTime, float dropTime, SuccessTokenDataManifest.SuccessTokenManifest data, float progress, bool hasProgress) {
			ID = id;
			Identifier = identifier;
			Part = part;
			Order = order;
			Category = category;
			Name = name;
			Description = description;
			Image = image;
			CategoryIcon = categoryIcon;
			Points = points;
			AwardTime = awardTime;
			DropTime = dropTime;
			TokenData = data;
			Progress = progress;
			HasProgress = hasProgress;
		}

		public int MinMetricValue { get { return 0; } }
		/// <summary>
		/// The highest metric is the last entry of Metrics, so the array must not be empty.
		/// </summary>
		public int MaxMetricValue { get { SuccessTokenDataManifest.SuccessTokenManifest token = TokenData; return token.Metrics[TokenData.Metrics.Length - 1]; } }
		/// <summary>
		/// InverseLerp clamps its result, so progress 4 with a maximum of 10 gives 0.4, and
		/// progress 15 gives 1.
		/// </summary>
		public float NormalizedProgress { get { return Mathf.InverseLerp(MinMetricValue, MaxMetricValue, Progress); } }
		public bool IsAcquired { get { return AwardTime > DropTime; } }

		#region Interface_IIDOwner
		uint IIDOwner.GetID() {
			return ID;
		}
		#endregion
	}
}
