using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalroLio.Assets;
using GalroLio.GUI;

namespace GalroLio
{
    // This class is concerned with the high-level management of object looks.
    // This system simply instantiates predefined asset prefabs and controls their visibility when relevant but adjusting logic can be programmed here.
    // For example, it can check the player npc's position and react accordingly.
    public class ObjectLookManager
    {
        private Dictionary<uint, ObjectLookRepresentation> _objectLooks; // One look per object in the game.
        private SessionManager _session;                                 // Needed for future adjusting logic. (see comment above)
        private StateSynchronizer _stateSync;                            // Needed to create new representations when objects are created.
        private ObjectIDManager _idManager;                              // Needed to create new representations when objects are created.
        private GameDB _gameDB;                                          // Needed to get information about assets to be instantiated.
        private int _stateLogID = -1;

        /// <summary>
        /// Initialize all fields of the ObjectLookManager and register its callbacks so that it receives state updates.
        /// </summary>
        public void Initialize(SessionManager session, StateSynchronizer stateSync, ObjectIDManager idManager, GameDB gameDB, int stateLogID)
        {
            _stateSync = stateSync;
            _stateSync.RegisterStateCreatedCallback(StateType.ObjectLook, CreateNewRepresentation);
            _stateSync.RegisterStateUpdateCallback(StateType.ObjectLook, OnObjectLookStateUpdate);
            _stateSync.RegisterStateDeletedCallback(StateType.ObjectLook, OnObjectLookDeleted);
            _objectLooks = new Dictionary<uint, ObjectLookRepresentation>();
            _session = session;
            _idManager = idManager;
            _gameDB = gameDB;
            _stateLogID = stateLogID;
            _stateSync.RegisterStateUpdateCallback(StateType.ColorStateType, OnColorStateUpdate);
        }

        // Called whenever a new ObjectLookState is received.
        // Parses the state and forwards it to the relevant look.
        private void OnObjectLookStateUpdate(uint objectId, FlatBuffers.ByteBuffer stateBuf)
        {
            // Throws KeyNotFoundException if an update arrives for an id with no representation;
            // the catch below indexes the same key and would throw again.
            try 
            { 
                var lookStateData = engineflats.ObjectLookState.GetRootAsObjectLookState(stateBuf);
                _objectLooks[objectId].UpdateLookState(lookStateData);
                LogStateRX(lookStateData, objectId);
            }
            catch (System.Exception e) { Debug.LogError("[ObjectLookManager.OnObjectLookStateUpdate] threw an exception: " + e, _objectLooks[objectId].gameObject); }
        }

        /// <summary>
        /// Colour states arrive for every object, so only ids that also carry an ObjectLookState
        /// are applied.
        /// </summary>
        private void OnColorStateUpdate(uint objectId, FlatBuffers.ByteBuffer stateBuf)
        {
            //colors are added to every object. This means we will end up this callback with an object id that does not have an ObjectLookState registered to it
            if (!_stateSync.HasObjectState(objectId, StateType.ObjectLook))
            {
                return;
            }
            var colorStateData = engineflats.ColorState.GetRootAsColorState(stateBuf);
            // Requires the look to have a switchable mesh renderer; otherwise the ColorIndex
            // setter dereferences null.
            _objectLooks[objectId].ColorIndex = colorStateData.Color;
        }

        private void OnObjectLookDeleted(uint objID)
        {
            // Only drops the mapping; the component and its GameObject are left to whoever owns
            // the object id.
            _objectLooks.Remove(objID);
        }

        // Create a new ObjectLookRepresentation when the StateSync notifies about the creation of a new ObjectLookState.
        private void CreateNewRepresentation(uint id)
        {
            // Overwrites any existing entry for the id, so a duplicate create adds a second
            // component and orphans the first.
            _objectLooks[id] = _idManager.GetOrCreateObject(id).AddComponent<ObjectLookRepresentation>();
            _objectLooks[id].Initialize(_gameDB);

            //Register the GUI tooltip: clicking on the object will select it and show a bigger tooltip
            var tooltip = _objectLooks[id].gameObject.AddComponent<InteractableGUITooltip>();
            tooltip.Initialize(_stateSync, id, string.Empty, "#68BCA3");
        }

        private void LogStateRX(engineflats.ObjectLookState state, uint objectID)
        {
            if (_stateLogID >= 0)
                FileLogger.Log(LogMessageType.RX, "STATE: ObjectLookState: objID=" + objectID + ", assetID=" + state.ModelAssetID, _stateLogID);
        }

        public ObjectLookRepresentation GetObjectLook(uint objId)
        {
            ObjectLookRepresentation objectLook;
            _objectLooks.TryGetValue(objId, out objectLook);
            return objectLook;
        }
        /// <summary>
        /// Outline request keyed by filter reference and colour; equality uses reference comparison
        /// of the filter, so two equal-looking filter instances count as different.
        /// </summary>
        private struct FilterColorPair
        {
            public readonly IEntityFilter Filter;
            public readonly Color Color;
            public FilterColorPair(IEntityFilter filter, Color color)
            {
                Filter = filter;
                Color = color;
            }

            public override bool Equals(object obj)
            {
                return (obj is FilterColorPair) ? this == (FilterColorPair)obj : false;
            }

            public override int GetHashCode()
            {
                return Filter.GetHashCode() ^ Color.GetHashCode();
            }

            public static bool operator ==(FilterColorPair lhs, FilterColorPair rhs)
            {
                return lhs.Filter == rhs.Filter && lhs.Color == rhs.Color;
            }

            public static bool operator !=(FilterColorPair lhs, FilterColorPair rhs)
            {
                return lhs.Filter != rhs.Filter || lhs.Color != rhs.Color;
            }
        };

        private List<FilterColorPair> _outlineFilters = new List<FilterColorPair>();
        private List<IOutlineable> _outlinedSelectables = new List<IOutlineable>();

        /// <summary>
        /// The outline filters form a stack: only the last pushed pair is shown. Pushing a pair
        /// that is already present moves it to the top instead of duplicating it; pushing the
        /// current top does nothing.
        /// </summary>
        public void PushFilteredOutlines(IEntityFilter filter, Color col)
        {
            var pair = new FilterColorPair(filter, col);

            if (_outlineFilters.Contains(pair))
            {
                if (_outlineFilters[_outlineFilters.Count - 1] == pair)
                    return;

                _outlineFilters.SetIndexOf(pair, _outlineFilters.Count - 1);
            }
            else
            {
                _outlineFilters.Add(pair);
            }
            UpdateCurrentOutlines();
        }

        /// <summary>
        /// Clears every outline set by the previous top before applying the new top, so at most one
        /// filter's outlines are visible at a time.
        /// </summary>
        public void UpdateCurrentOutlines()
        {
            ClearCurrentOutlines();
            if (_outlineFilters.Count > 0)
            {
                var pair = _outlineFilters[_outlineFilters.Count - 1];
                SetOutlinesViaFilter(pair.Filter, pair.Color);
            }
        }

        /// <summary>
        /// Redraws only when the removed pair was on top; removing a lower entry leaves the visible
        /// outlines unchanged.
        /// </summary>
        public void RemoveFilteredOutlines(IEntityFilter filter, Color col)
        {
            var pair = new FilterColorPair(filter, col);
            if (_outlineFilters.Contains(pair))
            {
                var isLast = _outlineFilters.IndexOf(pair) == (_outlineFilters.Count - 1);
                _outlineFilters.Remove(pair);
                if (isLast)
                    UpdateCurrentOutlines();
            }
        }

        private void SetOutlinesViaFilter(IEntityFilter filter, Color col)
        {
            // Walks every mapped look through the session's manager, so a look reached here must
            // have a representation or the casts below hit null.
            var ids = _session.ObjLookManager.GetMappedObjectIds();
            foreach (uint id in ids)
            {
                if (!filter.CheckFilterForEntity(id)) continue;

                IOutlineable outline = _session.ObjLookManager.GetObjectLook(id);
                outline.SetOutlineActive(true);
                outline.SetOutlineColor(col);
                // Remembered so ClearCurrentOutlines can switch off exactly these outlines later.
                _outlinedSelectables.Add(outline);
            }
        }

        private void ClearCurrentOutlines()
        {
            foreach (var outline in _outlinedSelectables)
            {
                // Components destroyed since they were outlined return false here instead of
                // throwing.
                outline.SetOutlineActive(false);
            }
            _outlinedSelectables.Clear();
        }

        public ICollection GetMappedObjectIds()
        {
            return _objectLooks.Keys;
        }
    }
}
