/*
 * Keeps at most one pooled Bubble per owner ID and fills it from synchronized state: NPC fail
 * states become icon bubbles, and chat messages and chat-bubble states become text bubbles.
 * Initialize must run first, because it stores the services and registers every callback. Bubbles
 * on screen sit in _activeBubbles sorted by expiration time. DoLateUpdate hides expired bubbles
 * from the front of that list and repositions the rest. Hidden bubbles are parked in
 * _inactiveBubbles by owner for reuse, while deleting an NPC's state recycles its bubble.
 */
using System;
using System.Collections.Generic;
using FlatBuffers;
using GalroLio.Assets;
using GalroLio.Backend;
using GalroLio.Utilities;
using engineflats;
using UnityEngine;
using chatflats;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Generic)]
    public class BubblesFromStates : MonoBehaviour
    {
        [Header("Prefabs")]
        public Bubble BubblePrefab;

        [Header("NPC State Sprites")]
        public Sprite MissingMaterialOverlaySprite;

        public Sprite MissingObjectOverlaySprite;
        public Sprite NoPathToTargetSprite;
        public Sprite NoSpaceSprite;
        public Sprite IdleSprite;

        [Header("NPC State BG Colors")]
        public Color MissingMaterialBGColor;
        public Color MissingObjectBGColor;
        public Color NoPathToTargetBGColor;
        public Color NoSpaceBGColor;
        public Color IdleBGColor;

        [Header("ChatBubble")]
        public float ChatMessageDuration = 10;

        private GameAssetDB _assetDB;
        private TimeManager _timeManager;
        private ObjectIDManager _idManager;
        private GameDB _gameDB;
        private StateSynchronizer _stateSync;
        private Camera _mainCamera;
        
        /// <summary>
        /// This flag is applied to current bubbles and also to any bubble that GetOrAddBubble later
        /// shows or brings back.
        /// </summary>
        private bool _generalBubbleVisibility = true;
        /// <summary>
        /// Kept in ascending ExpirationTime order, with each owner ID present at most once;
        /// GetOrAddBubble maintains both rules.
        /// </summary>
        private List<BubbleData> _activeBubbles = new List<BubbleData>();
        /// <summary>
        /// Holds bubbles hidden by RemoveBubble, keyed by owner; an ID leaves this pool when
        /// TryGetBubbleData hands the bubble back.
        /// </summary>
        private Dictionary<uint, BubbleData> _inactiveBubbles = new Dictionary<uint, BubbleData>();
        /// <summary>
        /// Scratch list that is cleared at the start of every MissingMaterials pass.
        /// </summary>
        private List<CraftingMaterial> _tempMissingMaterials = new List<CraftingMaterial>();

        public void Initialize(GameAssetDB assetDB, TimeManager timeManager, ObjectIDManager idManager, StateSynchronizer stateSync, GameDB gameDB, EventReceiver events, Camera mainCamera)
        {
            _assetDB = assetDB;
            _timeManager = timeManager;
            _idManager = idManager;
            _gameDB = gameDB;
            _stateSync = stateSync;
            _mainCamera = mainCamera;

            stateSync.RegisterStateUpdateCallback(StateType.NPC, OnNPCStateChanged);
            // Deleting an NPC's state clears and recycles its bubble, whereas deleting a
            // chat-bubble state only hides it into the inactive pool.
            stateSync.RegisterStateDeletedCallback(StateType.NPC, DestroyBubble);

            stateSync.RegisterStateUpdateCallback(StateType.ChatBubble, OnChatBubbleStateChanged);
            stateSync.RegisterStateDeletedCallback(StateType.ChatBubble, RemoveBubble);

            events.Subscribe(Backend.EventType.ChatMessage, ShowChatMessage);
        }
        
        public void DoLateUpdate()
        {
            // Because the list is sorted by expiry, only the front needs checking, and the loop
            // stops at the first bubble still in date. NPC bubbles use float.MaxValue and so never
            // expire here.
            while (_activeBubbles.Count > 0)
            {
                BubbleData topBubble = _activeBubbles[0];
                if (topBubble.ExpirationTime <= _timeManager.AbsoluteTime)
                {
                    RemoveBubble(_activeBubbles[0].BubbleOwnerID);
                }
                else
                {
                    break;
                }
            }

            for (int i = 0; i < _activeBubbles.Count; i++)
            {
                // Only active bubbles are repositioned; expired ones have just moved to the
                // inactive pool.
                _activeBubbles[i].BubbleObject.GUIWorldPos.DoLateUpdate();
            }
        }

        public void SetVisibilityOfAllBubbles(bool visible)
        {
            _generalBubbleVisibility = visible;
                
            // Inactive bubbles are not touched here; the flag reaches them when GetOrAddBubble
            // brings them back.
            for (int i = 0; i < _activeBubbles.Count; i++)
            {
                _activeBubbles[i].BubbleObject.gameObject.SetActive(visible);
            }
        }

        private void OnNPCStateChanged(uint objectID, ByteBuffer stateBuffer)
        {
            var npcState = NPCState.GetRootAsNPCState(stateBuffer);
            // NoFailure hides the NPC's bubble; any other state reuses or creates a bubble and
            // rebuilds its content from scratch. A fail state with no case below leaves the bubble
            // shown but empty.
            if (npcState.FailState == NPCFailState.NoFailure)
            {
                RemoveBubble(objectID);
                return;
            }

            // float.MaxValue places the bubble at the back of the sorted list and keeps it from
            // ever expiring.
            var bubble = GetOrAddBubble(objectID, float.MaxValue);
            bubble.Clear();

            switch (npcState.FailState)
            {
                case NPCFailState.MissingMaterials:
                    {
                        _tempMissingMaterials.Clear();
                        // Each param is a material ID narrowed to ushort, and zeros are skipped.
                        // For params [5, 0, 12], two materials are looked up.
                        for (int j = 0; j < npcState.FailStateParamsLength; j++)
                        {
                            ushort materialID = (ushort)npcState.FailStateParams(j);

                            // Filter out 0-values
                            if (materialID == 0)
                                continue;

                            _tempMissingMaterials.Add(_gameDB.Materials.Find(materialID));
                        }
                        for (int j = 0; j < _tempMissingMaterials.Count; j++)
                        {
                            // When a material lookup yields null, the icon still appears, using
                            // the default sprite.
                            bubble.AddIcon(_tempMissingMaterials[j] == null ? _gameDB.Assets.Sprites.DefaultValue : _tempMissingMaterials[j].Icon, MissingMaterialBGColor, MissingMaterialOverlaySprite);
                        }
                        
                        // The tooltip is built from the same list, null entries included.
                        bubble.AddTooltip(_tempMissingMaterials.ToArray().GetMissingMaterialsBubbleTooltip());
                    }
                    break;

                case NPCFailState.MissingObject:
                    // Exactly one param is expected. With more than one, a warning is logged and
                    // the first is used; with none, a warning is logged and the bubble is left
                    // empty.
                    if (npcState.FailStateParamsLength != 1)
                    {
                        Debug.LogWarning($"backend did not send object to frontend");
                        if (npcState.FailStateParamsLength < 1)
                            break; // missing object in general
                    }

                    var missingObjectID = npcState.FailStateParams(0);
                    ByteBuffer iconBuffer;
                    // If the missing object has no Icon state, the bubble stays empty.
                    if (_stateSync.TryGetStateOfObject(missingObjectID, StateType.Icon, out iconBuffer))
                    {
                        var state = IconState.GetRootAsIconState(iconBuffer);
                        var iconSprite = _gameDB.Assets.Sprites.Find(state.IconAssetID);

                        bubble.AddIcon(iconSprite, MissingObjectBGColor, MissingObjectOverlaySprite);
                    }
                    break;

                case NPCFailState.NoPathToTarget:
                    bubble.AddIcon(NoPathToTargetSprite, NoPathToTargetBGColor, null);
                    bubble.AddTooltip("npcfail_no_path".LocalizeAndParse());
                    break;

                case NPCFailState.NoSpace:
                    bubble.AddIcon(NoSpaceSprite, NoSpaceBGColor, null);
                    bubble.AddTooltip("npcfail_no_space".LocalizeAndParse());
                    break;

                case NPCFailState.NoWork:
                case NPCFailState.NoWorkspace:
                    // Both idle fail states share the idle icon and get no tooltip.
                    bubble.AddIcon(IdleSprite, IdleBGColor, null);
                    break;
            }
        }

        private void ShowChatMessage(ushort type, byte[] content, int offset)
        {
            // The event payload is read as a flatbuffer starting at offset.
            var buff = new ByteBuffer(content, offset);
            var message = ChatMessage.GetRootAsChatMessage(buff);

            var expirationTime = (float)message.Timestamp + ChatMessageDuration;
            var playerID = message.PlayerID;

            // Messages already past their expiry are dropped. For a timestamp of 100 and a
            // duration of 10, the bubble expires at 110: at time 105 it is shown, at 112 it is
            // skipped.
            if (_timeManager.AbsoluteTime < expirationTime)
            {
                // The player ID serves as the bubble's owner ID.
                var bubble = GetOrAddBubble(playerID, expirationTime);
                bubble.Clear();

                // Emoji codes are replaced before the text starts typing in.
                var parsedEmojiMessage = _assetDB.EmojiAssets.ReplaceEmojiCodesWithSprites(message.Message);
                bubble.AddText(parsedEmojiMessage);
            }
        }

        private void OnChatBubbleStateChanged(uint objectID, ByteBuffer stateBuffer)
        {
            var state = ChatBubbleState.GetRootAsChatBubbleState(stateBuffer);

            // This follows the same flow as ShowChatMessage, but the data comes from synchronized
            // state keyed by object ID, and AtTime is the start time.
            var expirationTime = state.AtTime + ChatMessageDuration;
            
            if (expirationTime > _timeManager.AbsoluteTime)
            {
                var bubble = GetOrAddBubble(objectID, expirationTime);
                bubble.Clear();

                var parsedEmojiMessage = _assetDB.EmojiAssets.ReplaceEmojiCodesWithSprites(state.Message);
                bubble.AddText(parsedEmojiMessage);
            }
        }

        #region BubbleManagement
        /// <summary>
        /// Searches the active list linearly, then the inactive pool. A hit in the pool removes the
        /// bubble from the pool and reactivates it, so the caller must put it back into
        /// _activeBubbles, as GetOrAddBubble does. On a miss, the out value is a default struct
        /// with a null BubbleObject.
        /// </summary>
        bool TryGetBubbleData(uint objectID, out BubbleData bubble)
        {
            for (int i = 0; i < _activeBubbles.Count; i++)
            {
                BubbleData bubbleData = _activeBubbles[i];
                if (bubbleData.BubbleOwnerID == objectID)
                {
                    bubble = _activeBubbles[i];
                    return true;
                }
            }

            BubbleData inactiveBubble;
            if (_inactiveBubbles.TryGetValue(objectID, out inactiveBubble))
            {
                _inactiveBubbles.Remove(objectID);
                bubble = inactiveBubble;
                bubble.BubbleObject.gameObject.SetActive(true);
                return true;
            }

            bubble = new BubbleData();
            return false;
        }

        bool TryGetBubble(uint objectID, out Bubble bubble)
        {
            if (TryGetBubbleData(objectID, out var data))
            {
                bubble = data.BubbleObject;
                return true;
            }

            bubble = null;
            return false;
        }

        Bubble GetOrAddBubble(uint objectID, float expirationTime)
        {
            if (!TryGetBubble(objectID, out Bubble bubble))
            {
                // On a miss, a bubble is spawned and anchored to the owner's transform; the ID
                // manager creates the owner object if it does not exist yet.
                var objectForBubble = _idManager.GetOrCreateObject(objectID);
                bubble = BubblePrefab.Spawn(Vector3.zero, Quaternion.identity);
                bubble.transform.SetParent(transform);
                bubble.transform.localScale = Vector3.one;
                bubble.GUIWorldPos.Initialize(objectForBubble.transform, null, _mainCamera);
            }
            
            // This overrides the reactivation in TryGetBubbleData, so a global hide stays in
            // effect.
            bubble.gameObject.SetActive(_generalBubbleVisibility);

            int bubbleIndex = _activeBubbles.Count;
            // Scans from the back, so after the loop bubbleIndex is the lowest index with expiry ≥
            // the new one. If none qualifies it stays at the end, which puts the latest-expiring
            // bubble at the back.
            for (int i = _activeBubbles.Count - 1; i >= 0; i--)
            {
                var activeBubble = _activeBubbles[i];
                if (activeBubble.BubbleOwnerID == objectID)
                {
                    _activeBubbles.RemoveAt(i);
                    // Removing the owner's old entry below the insert point shifts later entries
                    // down by one, so the index moves with them. Example: expiries [2, 5, 9], and
                    // the owner at index 0 is refreshed to 6. At i=2 the index becomes 2; at i=0
                    // the old entry is removed and the index becomes 1, giving [5, 6, 9].
                    if (bubbleIndex > i)
                        bubbleIndex--;
                }
                else if (_activeBubbles[i].ExpirationTime >= expirationTime)
                {
                    bubbleIndex = i;
                }
            }

            _activeBubbles.Insert(bubbleIndex, new BubbleData
            {
                ExpirationTime = expirationTime,
                BubbleObject = bubble,
                BubbleOwnerID = objectID
            });
            
            return bubble;
        }

        /// <summary>
        /// Clears and recycles the owner's bubble from whichever collection holds it, and unlike
        /// RemoveBubble it leaves no record behind. Clear runs first, so the icon and text children
        /// go back to their pools instead of staying in the bubble's lists.
        /// </summary>
        void DestroyBubble(uint objectId)
        {
            for (int i = 0; i < _activeBubbles.Count; i++)
            {
                var bubbleData = _activeBubbles[i];
                if (bubbleData.BubbleOwnerID == objectId)
                {
                    var bubbleSprite = _activeBubbles[i];
                    bubbleSprite.BubbleObject.Clear();

                    var bubbleToRecycle = _activeBubbles[i];
                    bubbleToRecycle.BubbleObject.Recycle();

                    _activeBubbles.RemoveAt(i);

                    break;
                }
            }

            if (_inactiveBubbles.TryGetValue(objectId, out var data))
            {
                _inactiveBubbles.Remove(objectId);
                data.BubbleObject.Clear();
                data.BubbleObject.Recycle();
            }
        }

        /// <summary>
        /// Hides the owner's active bubble and parks it with its content unchanged; if the owner
        /// has no active bubble, nothing happens. It runs on expiry, on NoFailure and when a
        /// chat-bubble state is deleted.
        /// </summary>
        void RemoveBubble(uint objectID)
        {
            for (int i = 0; i < _activeBubbles.Count; i++)
            {
                BubbleData bubbleData = _activeBubbles[i];
                if (bubbleData.BubbleOwnerID == objectID)
                {
                    var currentBubble = _activeBubbles[i];
                    currentBubble.BubbleObject.gameObject.SetActive(false);

                    _inactiveBubbles.Add(_activeBubbles[i].BubbleOwnerID, _activeBubbles[i]);

                    _activeBubbles.RemoveAt(i);
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// BubbleData is a struct, so reading a list entry copies it; a change has to replace the
        /// entry, as GetOrAddBubble does by removing and re-inserting.
        /// </summary>
        private struct BubbleData
        {
            public uint BubbleOwnerID;
            public Bubble BubbleObject;
            public float ExpirationTime;
        }
    }
}
