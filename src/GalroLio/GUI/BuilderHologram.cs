/*
 * Shows a ghost copy of the selected buildable that snaps to grid cells, turns to one of a fixed
 * set of rotations, and is tinted by whether it can be placed. Initialize must run first: it
 * subscribes to the grid follower's PositionChanged event and builds one hidden model per
 * buildable id. Every move, rotation or buildable switch asks the IControl owner for a placement
 * check. The owner's answer comes back through SetBuildableState, which swaps the materials and
 * the cursor. Place then either plays a drop animation or hands the stored failure to the owner
 * for display.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Hologram)]
    [RequireComponent(typeof(GridTransformFollower))]
    public class BuilderHologram : MonoBehaviour
    {
        /// <summary>
        /// Callbacks the hologram needs from its owner: placement checks, model lookup, error
        /// display and logistics reach.
        /// </summary>
        public interface IControl
        {
            void RequestCanPlaceAt(ushort buildableID, short x, short y, byte rotation);
            GameObject GetObjectModel(string assetID);
            void IndicatePlacementError(Vector3 position, BuildableRequestResult errorResult);
            int GetLogisticsRange(ushort objectTypeID);
            PlayerData Player { get; }
        }

        [SoundGroup]
        [SerializeField]
        string _rotateSound = "Workplace_Hologram_Rotate";
        [SoundGroup]
        [SerializeField]
        string _placeSound = "Workplace_Hologram_Place";
        [SerializeField]
        Material _freeMaterial;
        [SerializeField]
        Material _blockedMaterial;
        [SerializeField]
        bool _animateRotation;
        GridTransformFollower _followTransform;
        /// <summary>
        /// Latest placement verdict; Blocked and Place read it, and SetBuildable resets it to
        /// Success until the owner's answer arrives.
        /// </summary>
        BuildableRequestResult _currentRequestResult;
        /// <summary>
        /// Zero means no buildable is selected; the checks against zero skip deactivating a model
        /// and sending placement requests.
        /// </summary>
        ushort _currentBuildableID;
        [SerializeField]
        MeshRenderer _logisticsRangeIndicator;

        public bool Blocked
        {
            get { return _currentRequestResult != BuildableRequestResult.Success; }
        }

        public GridTransformFollower FollowTransform
        {
            get { return _followTransform; }
        }

        public ushort CurrentBuildableID
        {
            get { return _currentBuildableID; }
        }
        public int CurrentRotation
        {
            get;
            private set;
        }

        /// <summary>
        /// Footprint center in tile units relative to the model origin; the controller sets it and
        /// subtracts it from the mouse hit so the cursor sits over the middle of the footprint.
        /// </summary>
        public Vector2 LocalCenter;

        /// <summary>
        /// One pre-instantiated model per buildable id that has an object look; only the current
        /// one is meant to be active.
        /// </summary>
        Dictionary<int, GameObject> _holograms;
        MeshRenderer[] _currentRenderers;
        IControl _controller;
        /// <summary>
        /// True while this hologram has a blocked cursor pushed on CursorStack, so it pops only the
        /// entry it pushed.
        /// </summary>
        bool _modifiedCursor;

        public void Initialize(IControl controller, Dictionary<int, BuildablePropertyManifest> buildables, Dictionary<int, ObjectLookPropertyManifest> objectLooks)
        {
            _controller = controller;
            _followTransform = GetComponent<GridTransformFollower>();
            _followTransform.PositionChanged += UpdatePosition;
            _holograms = new Dictionary<int, GameObject>();
            // Buildable ids without a matching object look get no hologram, and SetBuildable later
            // logs an error for them.
            var ids = buildables.Keys.ToArray();
            for (int i = 0; i < ids.Length; ++i)
            {
                if (objectLooks.TryGetValue(ids[i], out var lookProperties))
                {
                    string modelAssetKey = lookProperties.ModelAssetID;
                    GameObject modelPrefab = controller.GetObjectModel(modelAssetKey);
                    // Models are parented to this object and reset to local origin and unit scale,
                    // so moving and rotating the hologram carries them along.
                    GameObject holo = Instantiate(modelPrefab, Vector3.zero, Quaternion.identity, transform);
                    holo.transform.localPosition = Vector3.zero;
                    holo.transform.localScale = Vector3.one;
                    holo.SetActive(false);
                    _holograms[ids[i]] = holo;
                }
            }
        }

        public void Show()
        {
            if (!_holograms[_currentBuildableID].activeSelf)
            {
                _holograms[_currentBuildableID].SetActive(true);
            }
        }

        public void Hide()
        {
            if (_holograms[_currentBuildableID].activeSelf)
            {
                _holograms[_currentBuildableID].SetActive(false);
            }
        }

        public void SetBuildable(ushort buildableId)
        {
            if (!_holograms.TryGetValue(buildableId, out GameObject newBuildable))
            {
                Debug.LogError("[SetBuildable] SetBuildable: There is no hologram with the id " + buildableId);
                return;
            }
            // The new buildable starts as Success so no stale verdict from the previous one shows,
            // and the cursor is restored to match.
            _currentRequestResult = BuildableRequestResult.Success;
            SwitchCursorToNormal();
            if (_currentBuildableID > 0)
            {
                _holograms[_currentBuildableID].SetActive(false);
            }
            if (buildableId > 0)
            {
                newBuildable.SetActive(true);
                _currentRenderers = newBuildable.GetComponentsInChildren<MeshRenderer>();
                // Until the check answers, every renderer not tagged Indicator shows the blocked
                // material in each of its material slots.
                foreach (var renderer in _currentRenderers)
                {
                    if (!renderer.gameObject.CompareTag("Indicator"))
                    {
                        renderer.sharedMaterials = Enumerable.Repeat(_blockedMaterial, renderer.sharedMaterials.Length).ToArray();
                    }
                }
                // This request is sent before _currentBuildableID is updated, so it passes the new
                // id directly.
                _controller.RequestCanPlaceAt(buildableId, _followTransform.X, _followTransform.Y, (byte)CurrentRotation);
            }
            _currentBuildableID = buildableId;

            // A reach above zero shows the range ring and writes the reach into the _range
            // property of its shared material; zero hides the ring.
            int logisticsRange = _controller.GetLogisticsRange(buildableId);
            if (logisticsRange > 0)
            {
                _logisticsRangeIndicator.gameObject.SetActive(true);
                _logisticsRangeIndicator.sharedMaterial.SetFloat("_range", logisticsRange);
            }
            else
            {
                _logisticsRangeIndicator.gameObject.SetActive(false);
            }
        }

        public void Place()
        {
            // On success any running tween is finished first, the hologram drops 0.25 below its
            // position and tweens Y back to 0 over 0.2 with an OutCirc ease, then hides until the
            // next move or rotation shows it again.
            if (_currentRequestResult == BuildableRequestResult.Success)
            {
                MasterAudio.PlaySoundAndForget(_placeSound);
                transform.DOComplete();
                transform.position += Vector3.down * 0.25f;
                transform.DOMoveY(0, 0.2f).SetEase(Ease.OutCirc);
                Hide();
            }
            else
            {
                // Failures play an error sound and let the owner show a message for the stored
                // result at the hologram's position.
                MasterAudio.PlaySoundAndForget("UI_Input_Error");
                _controller.IndicatePlacementError(transform.position, _currentRequestResult);
            }
        }

        public void SetRotation(byte rotation, bool immediate = false)
        {
            // Setting the current rotation again does nothing, so no duplicate placement request
            // is sent.
            if (CurrentRotation != rotation)
            {
                Show();
                float r = TileTransformStateRepresentation.Rotations[rotation];
                if (_animateRotation && !immediate)
                {
                    // Killing the running rotation tween keeps two tweens from fighting when
                    // rotations come in quickly.
                    transform.DOKill();
                    transform.DORotate(new Vector3(0, r, 0), 0.1f);
                }
                else
                {
                    transform.rotation = Quaternion.Euler(0, r, 0);
                }
                CurrentRotation = rotation;
                // No placement check is sent while no buildable is selected.
                if (_currentBuildableID > 0)
                {
                    _controller.RequestCanPlaceAt(_currentBuildableID, _followTransform.X, _followTransform.Y, (byte)CurrentRotation);
                }
            }
        }

        public void SetPositionImmediate(engineflats.Coordinate2 pos)
        {
            _followTransform.SetPositionImmediate(pos.X, pos.Y);
        }

        /// <summary>
        /// Runs on each cell change of the follower: re-shows a hologram hidden by Place and asks
        /// for a fresh check at the new cell.
        /// </summary>
        void UpdatePosition()
        {
            Show();
            _controller.RequestCanPlaceAt(_currentBuildableID, FollowTransform.X, FollowTransform.Y, (byte)CurrentRotation);
        }

        public void RotateBuildable(bool rotateLeft)
        {
            // Steps the rotation index by one and wraps at both ends; if Rotations has four
            // entries, index 0 minus one becomes 3 and index 3 plus one becomes 0.
            int rotation = CurrentRotation + (rotateLeft ? 1 : -1);
            if (rotation < 0)
            {
                rotation = TileTransformStateRepresentation.Rotations.Length - 1;
            }
            else if (rotation >= TileTransformStateRepresentation.Rotations.Length)
            {
                rotation = 0;
            }
            SetRotation((byte)rotation);
            MasterAudio.PlaySoundAndForget(_rotateSound);
        }

        public void SetBuildableState(BuildableRequestResult requestResult)
        {
            // The cursor is swapped only when the verdict changes, so repeated answers with the
            // same result don't pop and push again.
            if (_currentRequestResult != requestResult)
            {
                if (requestResult == BuildableRequestResult.Success)
                {
                    SwitchCursorToNormal();
                }
                else
                {
                    SwitchCursorToBlocked();
                }
            }
            // The verdict must be stored before the loop, because Blocked reads it to pick between
            // the free and blocked materials.
            _currentRequestResult = requestResult;
            foreach (var renderer in _currentRenderers)
            {
                if (!renderer.gameObject.CompareTag("Indicator"))
                {
                    renderer.sharedMaterials = Enumerable.Repeat(Blocked ? _blockedMaterial : _freeMaterial, renderer.sharedMaterials.Length).ToArray();
                }
            }
        }

        void SwitchCursorToBlocked()
        {
            // Popping first keeps at most one cursor entry from this hologram on the stack.
            if (_modifiedCursor)
            {
                CursorStack.PopCursor();
            }
            CursorStack.PushCursor(CursorStack.CursorType.Blocked);
            _modifiedCursor = true;
        }

        void SwitchCursorToNormal()
        {
            if (_modifiedCursor)
            {
                CursorStack.PopCursor();
                _modifiedCursor = false;

            }
        }

        /// <summary>
        /// Disabling the hologram, as Deactivate does, restores any cursor it pushed.
        /// </summary>
        void OnDisable()
        {
            SwitchCursorToNormal();
        }

    }
}
