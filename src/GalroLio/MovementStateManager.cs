/*
 * Keeps one MovementStateRepresentation per movable object. The component is created, updated and
 * destroyed through state-synchronizer callbacks that Initialize registers. DoUpdate reads the
 * absolute time once and has every representation move its transform to its extrapolated position
 * for that time. Each decoded state is written to the file log when the log ID is not negative.
 * GetMovementSpeed returns the last received velocity.
 */
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine;


namespace GalroLio
{
    public class MovementStateManager
    {
        Dictionary<uint, MovementStateRepresentation> _representations;
        TimeManager                             _timeManager;
        ObjectIDManager                         _idManager;
        StateSynchronizer                       _stateSync;
        /// <summary>
        /// A negative value turns off state logging in LogStateRX.
        /// </summary>
        int                                     _stateLogID;


        public void Initialize( StateSynchronizer   stateSync, 
                                ObjectIDManager     idManager, 
                                TimeManager         timeManager, 
                                int                 stateLogID )
        {
            _representations    = new Dictionary< uint, MovementStateRepresentation >();
            _idManager          = idManager;
            _timeManager        = timeManager;
            _stateLogID         = stateLogID;
            _stateSync          = stateSync;

            _stateSync.RegisterStateCreatedCallback( StateType.Movable, CreateNewRepresentation );
            _stateSync.RegisterStateUpdateCallback( StateType.Movable, OnMoveableStateUpdate );
            _stateSync.RegisterStateDeletedCallback( StateType.Movable, OnMovableDeleted );
        }


        public void DoUpdate()
        {
            // Time is read once, so every object is placed for the same instant in this pass.
            float t = _timeManager.AbsoluteTime;

            foreach( var KV in _representations )
            {
                KV.Value.DoUpdate( t );
            }
        }


        private void OnMovableDeleted( uint objID )
        {
            // Destroying the component leaves its GameObject in place, still tracked by the ID
            // manager.
            GameObject.Destroy( _representations[ objID ] );
            _representations.Remove( objID );
        }


        private void OnMoveableStateUpdate( uint objectID, ByteBuffer stateBuffer )
        {
            try
            {
                var state   = engineflats.MovableState.GetRootAsMovableState( stateBuffer );

                // This throws if no representation exists for the ID. The catch logs only the
                // exception message.
                _representations[ objectID ].UpdateState( state );

                // Logging happens after the update, so a state that failed to apply is not logged.
                LogStateRX( state, objectID );
            }
            catch( System.Exception e )
            {
                Debug.LogError( "[MovementStateManager.OnMoveableStateUpdate] threw an exception: " + e.Message );
            }
        }


        private void CreateNewRepresentation( uint id )
        {
            _representations[ id ]  = _idManager.GetOrCreateObject( id ).AddComponent< MovementStateRepresentation >();
        }


        public Vector2 GetMovementSpeed( uint id )
        {
            if( _representations.TryGetValue( id, out MovementStateRepresentation rep ) )
            {
                return rep.Velocity;
            }

            // An unknown ID returns zero, which cannot be told apart from an object that is
            // standing still.
            return Vector2.zero;
        }


        private void LogStateRX( engineflats.MovableState state, uint objectID )
        {
            if( _stateLogID >= 0 )
                FileLogger.Log( LogMessageType.RX, "STATE: MovableState: objID=" + objectID + ", attime=" + state.AtTime.ToString()
                                                 + ", pos=(" + state.Position.Value.X + ", " + state.Position.Value.Y + ")", _stateLogID );
        }
    }
}
