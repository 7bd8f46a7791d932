/*
 * Turns an object's activity and velocity state into facing, animation and 3D sound on its
 * GameObject. ActivityManager calls Initialize once, then UpdateActivityState and
 * UpdateVelocityState as states arrive, and both lead to UpdateAnimation, which drives a
 * CharacterBase found among the children. While idle, speed chooses between walk and idle
 * animation and footstep sounds; any other activity plays a work animation facing the target
 * entity, with a one-shot activity sound.
 */
using UnityEngine;

using engineflats;
using FlatBuffers;
using DarkTonic.MasterAudio;
using GalroLio.Utilities;

namespace GalroLio
{
	public class ActivityRepresentation : MonoBehaviour
	{
		private const float REFERENCE_WALKINGSPEED	= 2f;
		private const float REFERENCE_RUNSPEED		= 4.2f;
		
		private readonly string _building		= "Building";
		private readonly string _crafting		= "Crafting";
		private readonly string _assembling		= "Assembling";

		/// <summary>
		/// Sound group for footsteps; Initialize swaps it to the player variant on the local
		/// player's own object.
		/// </summary>
		private string _footsteps				= "Character_Footsteps";
		
		public ActivityCategory CurrentActivity { get; private set; }

		public GameObject TargetEntity { get; private set; }
		
		public uint Id { get; private set; }

		public interface IControl
		{
			GameObject GetObject(uint id);
		}

		private float _currentSpeed;

		private CharacterBase _base;
		
		private SessionManager _session;
		
		/// <summary>
		/// True while a footstep sound is playing, so StartWalkSounds does not start a second one.
		/// </summary>
		private bool _walking;

		private InitializationFlag _initFlag;

		public void Initialize(uint id, SessionManager session)
		{
			Id = id;
			
			_session = session;
			// The callback may run after Initialize returns, once player data is available; only
			// the object whose id matches the player changes its footstep group.
			_session.PlayerData.WhenAvailable(player =>
			{
				if (Id == player.ID)
				{
					if (!_initFlag.IsInitialized)
					{
						_initFlag.Set();
					}
					_footsteps = "Character_Footsteps_Player";
				}
			});
			
			CurrentActivity = ActivityCategory.Idle;
			TargetEntity = null;
		}

		public void UpdateActivityState(ActivityState state, uint targetEntityId)
		{
			// Sounds change before CurrentActivity is replaced; PlayActivitySound also clears
			// _walking, so footsteps restart on the next nonzero idle velocity.
			PlayActivitySound(state.CurrentActivity);
			CurrentActivity = state.CurrentActivity;
			GameObject obj;
			// The bool result is not checked; TargetEntity takes whatever the lookup writes to
			// obj.
			_session.IDManager.TryGetObject(targetEntityId, out obj);
			TargetEntity = obj;

			UpdateAnimation();
		}

		private void PlayActivitySound(ActivityCategory newActivity)
		{
			MasterAudio.StopAllSoundsOfTransform(transform);
			_walking = false;

			switch (newActivity)
			{
				case ActivityCategory.Building:
					MasterAudio.PlaySound3DAtTransform(_building, transform);
					break;
				case ActivityCategory.Crafting:
					MasterAudio.PlaySound3DAtTransform(_crafting, transform);
					break;
				case ActivityCategory.Assembling:
					MasterAudio.PlaySound3DAtTransform(_assembling, transform);
					break;
			}
		}

		public void UpdateVelocityState(float x, float y)
		{
			// Only while idle does velocity turn the character, update sounds and refresh the
			// animation; during other activities the speed is just stored for the next
			// UpdateAnimation.
			if (CurrentActivity == ActivityCategory.Idle)
			{
				if (Mathf.Abs(x) > 0 || Mathf.Abs(y) > 0)
				{
					transform.LookAt(transform.position + new Vector3(x, 0, y));
				}
				// Example: an incoming velocity of (3, 4) arrives scaled to (2.4, 3.2), giving
				// speed 4, which the Walk call in UpdateAnimation turns into rate 4 / 2 = 2.
				SetWalkingSpeed(Mathf.Sqrt(x * x + y * y));
			}
			else
			{
				_currentSpeed = Mathf.Sqrt(x * x + y * y);
			}
		}

		private void UpdateAnimation()
		{
			if (_base == null)
			{
				// Cached after the first successful lookup; if no child CharacterBase is found,
				// nothing is animated this time and the lookup repeats on the next call.
				_base = GetComponentInChildren<CharacterBase>();
				if (_base == null)
				{
					return;
				}
			}
			
			GameObject tool = null;
			Sprite itemSprite = null;

			// Look at the inventory and display it in the hand of a character.
			if (_session.StateSync.HasObjectState(Id, StateType.NPC))
			{
				ByteBuffer inventoryBuf = _session.StateSync.GetStateOfObject(Id, StateType.Inventory); 
				InventoryState inventoryState = InventoryState.GetRootAsInventoryState(inventoryBuf);

				// Uses the first slot with a nonzero amount whose model lookup yields a sprite; if
				// none does, tool and itemSprite keep the last lookup's outputs.
				for (int i = 0; i < inventoryState.SlotsLength; i++)
				{
					if(inventoryState.Slots(i) == null)
					{
						continue;
					}

					var slot = new InventorySlotData(inventoryState.Slots(i).Value);
					if (slot.Amount == 0)
					{
						continue;
					}

					if (slot.IsMaterial)
					{
						ItemRepresentationHelper.GetMaterialModelAndSprite(out tool, out itemSprite, _session, slot.MaterialID);
					}
					else
					{
						ItemRepresentationHelper.GetProductModelAndSprite(out tool, out itemSprite, _session, slot.ObjectID);
					}

					if (itemSprite != null)
					{
						break;
					}
				}
			}


			switch (CurrentActivity)
			{
				case ActivityCategory.Idle:
				{
					if (_currentSpeed > 0)
					{
						_base.Walk(_currentSpeed / REFERENCE_WALKINGSPEED, tool, itemSprite);
					}
					else
					{
						_base.Idle(1, tool, itemSprite);
					}
					break;
				}
				default:
				{
					LookAtTargetEntity();
					_base.Work(1, tool, itemSprite);
					break;
				}
			}
		}

		private void SetWalkingSpeed(float currentWalkingSpeed)
		{
			_currentSpeed = currentWalkingSpeed;

			if (currentWalkingSpeed ==  0)
			{
				StopWalkSounds();
			}
			else
			{
				StartWalkSounds();
			}

			UpdateAnimation();
		}

		private void LookAtTargetEntity()
		{
			if (TargetEntity != null)
			{
				Collider entityCollider = TargetEntity.GetComponentInChildren<Collider>();
				if (entityCollider != null) 
				{
					Vector3 closestPoint = entityCollider.ClosestPointOnBounds(transform.position);
					transform.LookAt(new Vector3(closestPoint.x, 0, closestPoint.z));
				}
				else
				{
					transform.LookAt(new Vector3(TargetEntity.transform.position.x, 0, TargetEntity.transform.position.z));
				}
			}
		}

		private void OnDestroy()
		{
			StopWalkSounds();
		}

		private void StopWalkSounds()
		{
			// fixes errors when deleting scene, rather than just game
			if(MasterAudio.Instance != null)
			{
				MasterAudio.StopSoundGroupOfTransform(transform, _footsteps);
			}
			_walking = false;
		}

		private void StartWalkSounds()
		{
			if (_walking)
			{
				return;
			}

			MasterAudio.PlaySound3DFollowTransformAndForget(_footsteps, transform);
			_walking = true;
		}

	}
}
