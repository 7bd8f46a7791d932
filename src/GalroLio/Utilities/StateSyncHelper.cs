/*
 * Keeps local lookup tables, fed by a StateSynchronizer, of the company and the building each
 * entity belongs to and of each entity's name. Initialize registers update and delete callbacks
 * for three state types; each update decodes its FlatBuffers payload and overwrites the entity's
 * entry, and each delete removes it. Names are indexed both ways so entities can also be found by
 * name. DeInitialize unregisters the same six callbacks and clears all four maps, so it must
 * follow Initialize.
 */
using System.Collections.Generic;
using System.Linq;
using engineflats;
using FlatBuffers;

namespace GalroLio.Utilities
{
    /// <summary>
    /// This class provides helper functions for accessing common state values.
    /// </summary>
    public class StateSyncHelper
    {
        /// <summary>
        /// Set only in Initialize; DeInitialize dereferences it, so calling DeInitialize before
        /// Initialize throws a NullReferenceException.
        /// </summary>
        StateSynchronizer _stateSync;
        Dictionary<uint, uint> _entityIsPartOfCompany = new Dictionary<uint, uint>();
        Dictionary<uint, uint> _entityIsPartOfBuilding = new Dictionary<uint, uint>();
        /// <summary>
        /// Reverse index of _entityToNameMap: an entity sits only in the list of its current name,
        /// and lists are never removed, so a name can map to an empty list.
        /// </summary>
        Dictionary<string, List<uint>> _nameToEntitiesMap = new Dictionary<string, List<uint>>();
        Dictionary<uint, string> _entityToNameMap = new Dictionary<uint, string>();

        public StateSyncHelper()
        { }

        public void Initialize(StateSynchronizer stateSync)
        {
            _stateSync = stateSync;
            _stateSync.RegisterStateUpdateCallback( StateType.PartOfCompanyState, OnPartOfCompanyUpdated );
            _stateSync.RegisterStateDeletedCallback( StateType.PartOfCompanyState, OnPartOfCompanyDeleted );
            _stateSync.RegisterStateUpdateCallback( StateType.PartOfBuildingStateType, OnPartOfBuildingUpdated );
            _stateSync.RegisterStateDeletedCallback( StateType.PartOfBuildingStateType, OnPartOfBuildingDeleted );
            _stateSync.RegisterStateUpdateCallback( StateType.Name, OnNameUpdated );
            _stateSync.RegisterStateDeletedCallback( StateType.Name, OnNameDeleted );
        }

        public void DeInitialize()
        {
            _stateSync.UnregisterStateUpdateCallback( StateType.PartOfCompanyState, OnPartOfCompanyUpdated );
            _stateSync.UnregisterStateDeletedCallback( StateType.PartOfCompanyState, OnPartOfCompanyDeleted );
            _stateSync.UnregisterStateUpdateCallback( StateType.PartOfBuildingStateType, OnPartOfBuildingUpdated );
            _stateSync.UnregisterStateDeletedCallback( StateType.PartOfBuildingStateType, OnPartOfBuildingDeleted );
            _stateSync.UnregisterStateUpdateCallback( StateType.Name, OnNameUpdated );
            _stateSync.UnregisterStateDeletedCallback( StateType.Name, OnNameDeleted );
            _entityIsPartOfBuilding.Clear();
            _entityIsPartOfCompany.Clear();
            _nameToEntitiesMap.Clear();
            _entityToNameMap.Clear();
        }


        //--------------------------------------------------------------------------
        // Getter functions
        public uint GetCompanyOfEntity( uint entityID )
        {
            // Returns 0 when the entity has no company state, so 0 stands for "none".
            uint companyID;
            if (_entityIsPartOfCompany.TryGetValue( entityID, out companyID ))
            {
                return companyID;
            }
            else
            {
                return 0;
            }
        }

        public uint GetBuildingOfEntity( uint entityID )
        {
            uint buildingID;
            if (_entityIsPartOfBuilding.TryGetValue( entityID, out buildingID ))
            {
                return buildingID;
            }
            else
            {
                return 0;
            }
        }

        public bool IsEntityPartOfCompany( uint entityID, uint companyID )
        {
            uint foundCompanyID;
            // The && short-circuits on a missing key, so for an unknown entity with companyID 0
            // this returns false, although GetCompanyOfEntity would return 0 for it.
            return  _entityIsPartOfCompany.TryGetValue( entityID, out foundCompanyID ) && foundCompanyID == companyID;
        }

        public bool IsEntityPartOfBuilding( uint entityID, uint buildingID )
        {
            uint foundBuildingID;
            return  _entityIsPartOfBuilding.TryGetValue( entityID, out foundBuildingID ) && foundBuildingID == buildingID;
        }

        public string GetNameOfEntity( uint entityID )
        {
            string name = string.Empty;
            _entityToNameMap.TryGetValue( entityID, out name );
            return name;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, or null for a name never seen; changing the
        /// returned list changes the index.
        /// </summary>
        public List<uint> GetEntitiesWithName( string name )
        {
            return GetNameToEntitiesList( name, false );
        }

        //--------------------------------------------------------------------------
        // Private state callbacks
        private void OnPartOfCompanyUpdated( uint entityID, ByteBuffer buf )
        {
            // Decodes the FlatBuffers root table from buf and reads CompanyID; the indexer adds or
            // overwrites, so the latest update wins.
            PartOfCompanyState stateData = PartOfCompanyState.GetRootAsPartOfCompanyState( buf );
            _entityIsPartOfCompany[entityID] = stateData.CompanyID;
        }

        private void OnPartOfCompanyDeleted( uint entityID )
        {
            _entityIsPartOfCompany.Remove( entityID );
        }

        private void OnPartOfBuildingUpdated( uint entityID, ByteBuffer buf )
        {
            PartOfBuildingState stateData = PartOfBuildingState.GetRootAsPartOfBuildingState( buf );
            _entityIsPartOfBuilding[entityID] = stateData.BuildingID;
        }

        private void OnPartOfBuildingDeleted( uint entityID )
        {
            _entityIsPartOfBuilding.Remove( entityID );
        }

        /// <summary>
        /// With createList true, a missing name gets a new list that is stored in the map; with
        /// false, a missing name returns null and the map is left unchanged.
        /// </summary>
        private List<uint> GetNameToEntitiesList( string name, bool createList )
        {
            List<uint> nameEntities = null;
            if (!_nameToEntitiesMap.TryGetValue( name, out nameEntities ))
            {
                if (createList)
                {
                    nameEntities = new List<uint>();
                    _nameToEntitiesMap[name] = nameEntities;
                }
            }
            return nameEntities;
        }

        private void OnNameUpdated( uint entityID, ByteBuffer buf )
        {
            // Check if previous name existed
            string previousName;
            // Example: renaming entity 7 from "A" to "B" removes 7 from the list for "A", sets the
            // map entry to "B", then appends 7 to the list for "B".
            if (_entityToNameMap.TryGetValue( entityID, out previousName ))
            {
                // remove entity from previous name-list
                List<uint> previousNameList = GetNameToEntitiesList( previousName, false );
                if (previousNameList != null)
                {
                    // Removing before adding means a repeated update with the same name leaves one
                    // entry in its list, not two.
                    previousNameList.Remove( entityID );
                }
            }

            // Add to new list
            NameState stateData = NameState.GetRootAsNameState( buf );
            _entityToNameMap[entityID] = stateData.Name;

            // createList is true, so this list is never null.
            List<uint> nameEntities = GetNameToEntitiesList( stateData.Name, true );
            nameEntities.Add( entityID );
        }

        private void OnNameDeleted( uint entityID )
        {
            // Find current name
            string currentName;
            // Deleting an entity that has no known name does nothing.
            if (_entityToNameMap.TryGetValue( entityID, out currentName ))
            {
                // Remove entity from the associated list
                List<uint> currentNameList = GetNameToEntitiesList( currentName, false );
                if (currentNameList != null)
                {
                    currentNameList.Remove( entityID );
                }

                // Remove entitiy from entity-to-name map
                _entityToNameMap.Remove( entityID );
            }
        }
    }
}
