/*
 * Drives the builder hologram from player input: it feeds mouse positions to the hologram's grid
 * follower, sends placement checks through the session's message sender, and on a successful place
 * sends a build or move message. Activate subscribes to mouse up and scroll events, pushes itself
 * as an input receiver and shows the hologram; Deactivate undoes each of these. SetToBuildMode or
 * SetToMoveMode chooses the mode, which decides whether checks and final messages name the
 * buildable id or the moved entity id. DoUpdate moves the hologram to the mouse on each call.
 */
using DarkTonic.MasterAudio;
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    public class BuilderHologramController : BuilderHologram.IControl, IInputReceiver
    {
        BuilderHologram _hologram;
        SessionManager _session;
        /// <summary>
        /// Id of the latest placement check; answers to any other request are dropped.
        /// </summary>
        ushort _lastRequest;
        Plane _flatPlane;
        /// <summary>
        /// Entity being moved in move mode, used instead of the buildable id for move checks and
        /// move messages.
        /// </summary>
        uint _movingEntityID = 0;

        public event Action ConstructMoved;

        BuilderHologramMode _currentMode;

        public BuilderHologramController(BuilderHologram hologram, SessionManager session)
        {
            _hologram = hologram;
            _session = session;
            // Horizontal plane at height zero that mouse rays are intersected with.
            _flatPlane = new Plane(Vector3.up, Vector3.zero);
            _hologram.Initialize(this, _session.GameDB.Manifest.BuildableProperties, _session.GameDB.Manifest.ObjectLookProperties);
        }

        /// <summary>
        /// Logistics reach from the workplace manifest, or 0 when the type has no logistics entry,
        /// which hides the range ring.
        /// </summary>
        int BuilderHologram.IControl.GetLogisticsRange(ushort objectTypeID)
        {
            if (_session.GameDB.Manifest.LogisticsWorkplaceProperties.TryGetValue(objectTypeID, out var manifest))
            {
                return manifest.Reach;
            }
            return 0;
        }
        public PlayerData Player => _session.Player;

        public bool IsActive { get; private set; }

        public void Activate()
        {
            // Repeated calls do nothing until Deactivate runs, so the mouse events are never
            // subscribed twice.
            if (IsActive)
            {
                return;
            }
            IsActive = true;
            _hologram.gameObject.SetActive(true);
            _session.MouseInput.Events.MouseUp += this.OnMouseUp;
            _session.MouseInput.Events.MouseScroll += this.OnMouseScroll;
            _session.InputHandler.PushReceiver(this);
            _session.MainCamera.Zoom.SetAsSecondaryScrollAction(true);
        }

        public void Deactivate()
        {
            if (!IsActive)
            {
                return;
            }
            IsActive = false;
            _session.InputHandler.PopReceiver(this);
            _session.MouseInput.Events.MouseUp -= this.OnMouseUp;
            _session.MouseInput.Events.MouseScroll -= this.OnMouseScroll;
            // Deactivating the hologram's object also runs its OnDisable, which restores the
            // cursor.
            _hologram.gameObject.SetActive(false);
            _session.MainCamera.Zoom.SetAsSecondaryScrollAction(false);
        }

        private bool CastMouseRayForHologram(out Vector3 hitPosition)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (_flatPlane.Raycast(ray, out float enter))
            {
                hitPosition = ray.GetPoint(enter);
                // The hit is shifted by the footprint center, rotated by 90 degrees per rotation
                // step, so the mouse points at the middle of the footprint; a hit at (10.3, 4.8)
                // with a rotated offset of (1, 0.5) becomes (9.3, 4.3), which the follower floors
                // to cell (9, 4).
                Vector2 centerOffset = _hologram.LocalCenter.GetRotated(_hologram.CurrentRotation * 90);
                hitPosition -= new Vector3(centerOffset.x, 0, centerOffset.y);
                return true;
            }
            // A ray that misses the plane returns false, and callers then keep the previous
            // position.
            hitPosition = Vector3.zero;
            return false;
        }

        public void DoUpdate()
        {
            if (CastMouseRayForHologram(out Vector3 position))
            {
                _hologram.FollowTransform.SetPosition(position.x, position.z);
            }
		}

        public void SetToBuildMode(ushort buildableID)
        {
            _currentMode = BuilderHologramMode.BuildConstruct;

            // SetBuildable runs first so the new model is active and its verdict reset before the
            // footprint center is set.
            _hologram.SetBuildable(buildableID);
            if (_session.GameDB.Manifest.StaticDimensionProperties.TryGetValue(buildableID, out var properties))
            {
                Vector2 center = Vector2.zero;
                // The footprint center is the mean of the blocked tile coordinates; tiles (0,0),
                // (1,0), (0,1) and (1,1) give (0.5, 0.5).
                for (int i = 0; i < properties.BlockedTiles.Length; ++i)
                {
                    center += new Vector2(properties.BlockedTiles[i].X, properties.BlockedTiles[i].Y);
                }
                center /= properties.BlockedTiles.Length;
                _hologram.LocalCenter = center;
                if (CastMouseRayForHologram(out Vector3 pos))
                {
                    // The hologram jumps straight to the mouse cell instead of animating from
                    // where the previous buildable was.
                    _hologram.FollowTransform.SetPositionImmediate((short)pos.x, (short)pos.z);
                }
            }
        }

        public void SetToMoveMode(ushort buildableID, uint entityID)
        {
            _currentMode = BuilderHologramMode.MoveConstruct;

            // The mode and entity id must be set before SetBuildable, since SetBuildable sends the
            // first check and move checks use this id.
            _movingEntityID = entityID;

            _hologram.SetBuildable(buildableID);

            // When the entity's tile transform is known, the hologram starts at its current
            // rotation and cell without animation.
            if (_session.StateSync.TryGetStateOfObject(entityID, StateType.TileTransform, out FlatBuffers.ByteBuffer data))
            {
                var transform = engineflats.TileTransformState.GetRootAsTileTransformState(data);
                _hologram.SetRotation(transform.Rotation, immediate: true);
                _hologram.SetPositionImmediate(transform.Position.Value);
            }

            if (_session.GameDB.Manifest.StaticDimensionProperties.TryGetValue(buildableID, out var properties))
            {
                Vector2 center = Vector2.zero;
                for (int i = 0; i < properties.BlockedTiles.Length; ++i)
                {
                    center += new Vector2(properties.BlockedTiles[i].X, properties.BlockedTiles[i].Y);
                }
                center /= properties.BlockedTiles.Length;
                _hologram.LocalCenter = center;
                // The drag sound plays only when the buildable has dimension properties.
                MasterAudio.PlaySoundAndForget("UI_Logistics_Drag");
            }

        }

        public void Place()
        {
            // The hologram gives feedback first, a drop animation on success or an error sound and
            // message otherwise; only a success goes on to send a message.
            _hologram.Place();
            if (_hologram.Blocked)
            {
                return;
            }
            if (_currentMode == BuilderHologramMode.BuildConstruct)
            {
                _session.MsgSender.SendBuildMessage(new Coordinate2(_hologram.FollowTransform.X, _hologram.FollowTransform.Y),
                    (byte)_hologram.CurrentRotation, _hologram.CurrentBuildableID);

                if (_session.GameDB.Manifest.BuildableProperties.TryGetValue(_hologram.CurrentBuildableID, out var properties))
                {
                    // The shown cost is the base cost times the tuning price factor of object 1,
                    // truncated to an int: 150 with a factor of 0.8 shows 120.
                    int cost = properties.BuildCost;
                    // look for buildCostFactor
                    if (_session.StateSync.TryGetStateOfObject(1, StateType.TuningFactorsStateType, out var data))
                    {
                        var state = engineflats.TuningFactorsState.GetRootAsTuningFactorsState(data);
                        cost = (int)(cost * state.BuildablePriceFactor);
                    }

                    // The red text rises from the placed cell's corner at height 1.
                    _session.RisingTexts.CreateRisingTextWithColor(new Vector3(_hologram.FollowTransform.X, 1, _hologram.FollowTransform.Y), $"-{cost.ToMonetaryString()}", Color.red);

                }
            }
            else if (_currentMode == BuilderHologramMode.MoveConstruct)
            {
                _session.MsgSender.SendMoveMessage(new Coordinate2(_hologram.FollowTransform.X, _hologram.FollowTransform.Y),
                    (byte)_hologram.CurrentRotation, _movingEntityID);
                // Listeners learn of the move right after the message is sent, without waiting for
                // a reply.
                ConstructMoved?.Invoke();
            }
        }

        void OnMouseUp(MouseState state)
        {
            // Only a completed left click outside UI places; other buttons and clicks on UI are
            // ignored.
            if (state.ClickButton == MouseButton.Left && state.Click && !state.ClickOnUI)
            {
                Place();
            }
        }

        void OnMouseScroll(MouseState state)
        {
            // Scrolls over UI or while either Shift key is held don't rotate; scrolling down steps
            // the rotation index up, scrolling up steps it down.
            if (state.WheelOnUI || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                return;
            }
            if (state.Wheel.ScrolledDown)
            {
                _hologram.RotateBuildable(true);
            }
            else if (state.Wheel.ScrolledUp)
            {
                _hologram.RotateBuildable(false);
            }
        }

        GameObject BuilderHologram.IControl.GetObjectModel(string assetID)
        {
            return _session.GameDB.Assets.Models.Find(assetID);
        }

        void OnCanPlaceAnswer(ushort requestID, byte[] content, int offset)
        {
            // Each move or rotation sends a new check, so answers to earlier requests can arrive
            // after newer ones; only the latest request's answer may change the hologram.
            if (_lastRequest != requestID)
            {
                return;
            }
            // The verdict is the single byte at offset in the answer payload.
            _hologram.SetBuildableState((BuildableRequestResult)content[offset]);
        }

        void BuilderHologram.IControl.RequestCanPlaceAt(ushort buildableID, short x, short y, byte rotation)
        {
            // The buildableID argument is used only in build mode; move checks name the entity
            // instead, and the returned id replaces the one awaited.
            if (_currentMode == BuilderHologramMode.BuildConstruct)
            {
                _lastRequest = _session.MsgSender.Requests.SendCanBuild(OnCanPlaceAnswer, new Coordinate2(x, y), rotation, buildableID);
            }
            else if (_currentMode == BuilderHologramMode.MoveConstruct)
            {
                _lastRequest = _session.MsgSender.Requests.SendCanMove(OnCanPlaceAnswer, new Coordinate2(x, y), rotation, _movingEntityID);
            }
        }

        void BuilderHologram.IControl.IndicatePlacementError(Vector3 position, BuildableRequestResult errorResult)
        {
            // The four placement failures share one blocked message; results not listed here,
            // including Success, show no text.
            switch (errorResult)
            {
                case BuildableRequestResult.TileIsBlocked:
                case BuildableRequestResult.OutOfRange:
                case BuildableRequestResult.InvalidObjectType:
                case BuildableRequestResult.BuilderMissingPosition:
                {
                    _session.RisingTexts.CreateErrorRisingText(position, "msg_buildable_blocked".Localize());
                    break;
                }
                case BuildableRequestResult.MaterialsMissing:
                {
                    _session.RisingTexts.CreateErrorRisingText(position, "msg_buildable_not_enough_materials".Localize());

                    break;
                }
                case BuildableRequestResult.NotInsideABuilding:
                {
                    _session.RisingTexts.CreateErrorRisingText(position, "msg_buildable_needs_building".Localize());

                    break;
                }
                case BuildableRequestResult.DifferentBuildings:
                {
                    _session.RisingTexts.CreateErrorRisingText(position, "msg_buildable_different_buildings".Localize());

                    break;
                }
                case BuildableRequestResult.NotEnoughMoney:
                {
                    _session.RisingTexts.CreateErrorRisingText(position, "msg_buildable_not_enough_money".Localize());

                    break;
                }
                    
            }
        }

        //Input Handling

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            // Place from the input action is ignored while the pointer is over UI, and Rotate
            // steps the index up, the same as scrolling down; handled actions return true, others
            // false.
            if (action == InputAction.Place && !_session.MouseInput.Hover.Current.IsOverUI)
            {
                Place();
                return true;
            }
            if (action == InputAction.Rotate)
            {
                _hologram.RotateBuildable(true);
                return true;
            }
            return false;
        }

        //Unused Receiver Interface methods
        void IInputReceiver.HandleStateChange(InputStateData state) { }
        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason) { }
        void IInputReceiver.OnFocus(InputStates states, FocusReason reason) { }
        bool IInputReceiver.BlocksState(InputState state) { return false; }
    }
}
