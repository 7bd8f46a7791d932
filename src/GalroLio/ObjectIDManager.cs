/*
 * Keeps a two-way map between server object IDs and Unity GameObjects, plus a display name for
 * each ID. Name states from the state synchronizer create the object if needed, localize the name,
 * rename the GameObject and raise ObjectNameChanged. SetObjectNameInBackend sends a
 * SetNameMessage, built with one reused FlatBufferBuilder, when a connection exists.
 * OnSessionEnded destroys every tracked GameObject and empties all three maps.
 */
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine;


namespace GalroLio
{

    public class ObjectIDManager : SessionManager.ISessionLifetime
    {
        StateSynchronizer                           _stateSync;
        Connection                                  _connection;
        FlatBufferBuilder                           _flatbuilder;

        /// <summary>
        /// _objects and _IDs are kept as inverses by AddObject and DeleteObjectByID. Every ID in
        /// one has its object in the other.
        /// </summary>
        Dictionary< uint,       GameObject >        _objects        = new Dictionary<uint, GameObject>();
        Dictionary< GameObject, uint >              _IDs            = new Dictionary<GameObject, uint>();
        /// <summary>
        /// Entries are added by AddObject and by name updates, and removed only in OnSessionEnded.
        /// A name stays readable by ID after DeleteObjectByID.
        /// </summary>
        Dictionary< uint,       string >            _names          = new Dictionary<uint, string>();


        /// <summary>
        /// Starting with a no-op handler means the event can be raised without checking for
        /// subscribers.
        /// </summary>
        public event System.Action< uint, string >  ObjectNameChanged = DoNothingUS;

        static void DoNothingUS( uint _, string __ ) { }


        public ObjectIDManager( StateSynchronizer stateSync, Connection connection )
        {
            _stateSync  = stateSync;
            _connection = connection;
            _stateSync.RegisterStateCreatedCallback( StateType.Name, OnNameStateCreated );
            _stateSync.RegisterStateUpdateCallback( StateType.Name, OnNameStateUpdate );

            // The builder starts at 32 bytes, grows as needed, and is cleared before each message.
            _flatbuilder    = new FlatBufferBuilder( 32 );
        }
        


        public void AddObject( uint id, GameObject obj )
        {
            // A duplicate ID or a duplicate GameObject only logs an error and leaves the maps
            // unchanged, so the first registration wins.
            if( _objects.ContainsKey( id ) )
            {
                Debug.LogError( "[ObjectIDManager] AddObject: There already exists an object with the id " 
                                   + id + "!" );
            }
            else if( _IDs.ContainsKey( obj ) )
            {
                Debug.LogError( "[ObjectIDManager] AddObject: This object '" + obj.name + "' has already been added!" );
            }
            else
            {
                // A new object starts with an empty name until a name state or
                // SetObjectNameInFrontend sets one.
                _names[id]      = string.Empty;
                _objects[id]    = obj;
                _IDs[obj]       = id;
            }
        }


        public bool GetObjectID( GameObject obj, out uint id )
        {
            if( _IDs.ContainsKey( obj ) )
            {
                id = _IDs[ obj ];
                return true;
            }
            else
            {
                Debug.LogError( "[ObjectIDManager] GetObjectID: Object '" + obj.name + "' is not listed under any id!" );
                // On failure the ID is uint.MaxValue, so callers should check the returned bool.
                id = uint.MaxValue;
                return false;
            }
        }


        public GameObject GetObject( uint id )
        {
            if( _objects.ContainsKey( id ) )
                return _objects[id];
            else
                Debug.LogError( "[ObjectIDManager] GetObject: No object listed under id " + id + "!" );
            return null;
        }


        /// <summary>
        /// Unlike GetObject, this logs nothing on a miss.
        /// </summary>
        public bool TryGetObject( uint id, out GameObject value )
        {
            return _objects.TryGetValue( id, out value );
        }


        public bool DoesIDExist( uint id )
        {
            return _objects.ContainsKey( id );
        }


        public GameObject GetOrCreateObject( uint id )
        {
            if( !DoesIDExist( id ) )
            {
                // The placeholder name, such as "object (5)", lasts until SetObjectNameInFrontend
                // renames the object.
                var go = new GameObject( "object (" + id + ")" );
                AddObject( id, go );
            }

            return _objects[ id ];
        }


        public void SetObjectNameInBackend( uint id, string name )
        {
            // With no connection, the call does nothing and gives no error.
            if( _connection != null )
            {
                // Clear is required because the builder is shared between calls. ToSizedArray then
                // copies only the finished message bytes.
                _flatbuilder.Clear();
                var offset  = _flatbuilder.CreateString( name );
                var msg     = engineflats.SetNameMessage.CreateSetNameMessage( _flatbuilder, id, offset );
                _flatbuilder.Finish( msg.Value );

                _connection.SendBytePackage( Backend.MessageType.SetNameMessage, _flatbuilder.DataBuffer.ToSizedArray() );
            }
        }


        public void SetObjectNameInFrontend( uint id, string name )
        {
            var go = GetOrCreateObject( id );
            // The incoming name is used as a localizer key. For ID 7, the object becomes
            // "<localized> (7)", and the stored name and the event both use the localized text.
            var fancyName = global::Utilities.Localization.Localizer.Instance[name];

            go.name     = fancyName + " (" + id + ")";
            _names[id]  = fancyName;

            ObjectNameChanged( id, fancyName );
        }


        public string GetNameByObject( GameObject obj )
        {
            if( _IDs.ContainsKey( obj ) )
            {
                uint id = _IDs[obj];

                return _names[ id ];
            }

            return string.Empty;
        }


        public string GetNameByID( uint id )
        {
            if( _names.ContainsKey( id ) )
                return _names[id];
            
            return string.Empty;
        }


        private void OnNameStateCreated( uint objectId )
        {
            GetOrCreateObject( objectId );
        }


        private void OnNameStateUpdate( uint objectId, ByteBuffer stateBuf )
        {
            try
            {
                engineflats.NameState state = engineflats.NameState.GetRootAsNameState( stateBuf );

                // The name goes through LocalizeAndParse here and is then looked up again by the
                // Localizer in SetObjectNameInFrontend.
                SetObjectNameInFrontend( objectId, state.Name.LocalizeAndParse() );
            }
            catch( System.Exception e )
            {
                Debug.LogError( "[ObjectIDManager.OnNameStateUpdate] threw an exception: " + e.Message );
            }
        }


        public void DeleteObjectByID( uint id )
        {
            if( _objects.ContainsKey( id ) )
            {
                var go = _objects[id];
                _objects.Remove( id );
                _IDs.Remove( go );

                // Unity's Destroy takes effect at the end of the frame, but the maps forget the
                // object right away.
                GameObject.Destroy( go );
            }
        }


        public void InitializeSessionLifetime( SessionManager session )
        {
            session.RegisterAtSession( this); 
        }


        public void OnSessionEnded()
        {
            // Every tracked GameObject is destroyed before the maps are cleared, so nothing is
            // left that no ID points to.
            foreach( var go in _objects )
            {
                GameObject.Destroy( go.Value );
            }

            _names.Clear();
            _objects.Clear();
            _IDs.Clear();
        }
    }

}
