namespace GalroLio
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	/// <summary>
	/// Current is a public field so that MouseEvents can pass it by ref.
	/// </summary>
	public class MouseHoverTracker
	{
		public MouseHover Current;

		public void Update(List<RaycastResult> raycasts)
		{
			// With no hits, Object and Raycast are null and IsOverUI is false.
			if (raycasts.Count == 0)
			{
				Current.IsOverUI = false;
				Current.Object = null;
				Current.Raycast = null;
			}
			else
			{
				// Only the frontmost hit decides whether the cursor is over UI. A UI hit is taken
				// as is, without scoring the hits behind it.
				Current.IsOverUI = raycasts[0].module is GraphicRaycaster;
				int bestSelection = 0;

				if (!Current.IsOverUI)
				{
					bestSelection = FindBestSelection(raycasts);
				}

				Current.Raycast = raycasts[bestSelection];
				Current.Object = raycasts[bestSelection].gameObject;
			}
		}

		// finds the "best" hover among the results, considering interaction components, 
		private int FindBestSelection(List<RaycastResult> raycasts)
		{
			// A single hit needs no component lookups.
			if (raycasts.Count == 1)
			{
				return 0;
			}

			// A higher priority always wins. Among hits of equal priority, the one whose hit point
			// is nearest its collider's bounds center wins. For example, distances of 0.2 and 0.9
			// pick the 0.2 hit.
			float bestScore = float.MaxValue;
			int bestIndex = -1;
			InteractionPriority bestPriority = InteractionPriority.Lowest;

			for (int i = 0; i < raycasts.Count; i++)
			{
				// in this algorithm we only want to examine the raycast results that are (1) primitives and (2) interactable
				// if it's not a primitive, there's no way to position it on the selection; it's probably a button of some sort, or some piece of the HUD
				// if it's not interactable, it's not relevant at all, so skip it
				var collider = raycasts[i].gameObject.GetComponent<Collider>();

				if (collider == null)
				{
					continue;
				}

				var interaction = raycasts[i].gameObject.GetComponentInParent<InteractableComponent>();

				if (interaction == null)
				{
					continue;
				}

				if (interaction.GetPriority() > bestPriority)
				{
					// if this is a higher priority than the most recent priority, then we definately want to use it over any prior result

					// update our results
					bestPriority = interaction.GetPriority();
					bestIndex = i;
					bestScore = (raycasts[i].worldPosition - collider.bounds.center).magnitude;
				}
				else if (interaction.GetPriority() == bestPriority)
				{
					// if this is a priority we've seen, we compare the scores to select the best one
					var score = (raycasts[i].worldPosition - collider.bounds.center).magnitude;

					// update our results if this object is closer to center than the prior result
					if (score < bestScore)
					{
						// update our results
						bestIndex = i;
						bestScore = score;
					}
				}
			}

			// No hit had both a Collider and an InteractableComponent on itself or a parent, so
			// the frontmost hit is used.
			if (bestIndex == -1)
			{
				return 0;
			}

			return bestIndex;
		}
	}
}
