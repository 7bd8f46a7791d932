using System;
using FlatBuffers;
namespace GalroLio.Backend
{
    /// <summary>
    /// Allows access to forward updates from the StateSynchronizer to the state processors.
    /// </summary>
    public class StateProcessor
    {
        public readonly StateUpdateHandle Handle;

        /// <summary>
        /// Registers for updates first, then replays states that already exist, so states present
        /// before the first update are still processed. Between those two steps an update could be
        /// delivered twice, so processors should tolerate repeats.
        /// </summary>
        public StateProcessor(StateSynchronizer stateSync, StateType stateType,
            Action<uint, ByteBuffer> processor)
        {
            Handle = new StateUpdateHandle(stateSync, stateType, processor);

            //States can potentially be created before we receive the first state udpate (for example if the game connects to an already running session)
            //To account for this, we are going to manually send a create event with all existing states to the callback

            var stateGroup = stateSync.GetStatesOfType(stateType);

            foreach (var state in stateGroup.States)
            {
                processor(state.Key, state.Value);
            }
        }

        public void Stop()
        {
            Handle.Stop();
        }
    }

    /// <summary>
    /// Allows access to forward updates from the StateSynchronizer to the state processors.
    /// </summary>
    public class StateProcessorSingle
    {
        public readonly StateUpdateHandle Handle;

        public readonly uint Entity;

        private Action<uint, ByteBuffer> _callback;

        /// <summary>
        /// Watches one state type but forwards only updates for the given entity.
        /// </summary>
        public StateProcessorSingle(StateSynchronizer stateSync, StateType stateType, uint entity, Action<uint, ByteBuffer> processor)
        {
            _callback = processor;
            Entity = entity;
            Handle = new StateUpdateHandle(stateSync, stateType, HandleStateUpdate);

            //States can potentially be created before we receive the first state udpate (for example if the game connects to an already running session)
            //To account for this, we are going to manually send a create event with all existing states to the callback

            ByteBuffer state;
            // Replays the entity's current state, if any, so the callback starts from the present
            // value.
            if (stateSync.TryGetStateOfObject(entity, stateType, out state))
            {
                _callback(Entity, state);
            }
        }

        /// <summary>
        /// Every update of the type arrives here; other entities are dropped.
        /// </summary>
        private void HandleStateUpdate(uint entity, ByteBuffer buffer)
        {
            if (entity != Entity)
                return;

            _callback(Entity, buffer);
        }

        public void Stop()
        {
            Handle.Stop();
        }
    }

    /// <summary>
    /// Allows access to individual state updates.
    /// </summary>
    public class StateUpdateHandle
    {
        public readonly StateType StateType;

        public readonly StateSynchronizer StateSync;

        /// <summary>
        /// Registration happens in the constructor, so the handle is live as soon as it exists;
        /// Stop must be called to unregister.
        /// </summary>
        public StateUpdateHandle(StateSynchronizer stateSync, StateType stateType, Action<uint, ByteBuffer> updateFunc)
        {
            if (updateFunc == null)
            {
                throw new ArgumentNullException(nameof(updateFunc));
            }

            Callback = updateFunc;
            StateType = stateType;
            StateSync = stateSync;

            // The same delegate instance is kept in Callback so the later unregister call can
            // match it.
            StateSync.RegisterStateUpdateCallback(StateType, Callback);
        }

        public Action<uint, ByteBuffer> Callback { get; private set; }

        /// <summary>
        /// Stop may be called only once; a second call throws because Callback is already null.
        /// </summary>
        public void Stop()
        {
            if (Callback == null)
            {
                throw new InvalidOperationException("This handle has already been destroyed!");
            }

            StateSync.UnregisterStateUpdateCallback(StateType, Callback);
            Callback = null;
        }
    }

    /// <summary>
    /// This class provides utility functions related to state handling.
    /// </summary>
    public static class States
    {
        public static StateUpdateHandle WatchUpdates(StateSynchronizer stateSync, StateType stateType,
            Action<uint, ByteBuffer> updateFunc)
        {
            return new StateUpdateHandle(stateSync, stateType, updateFunc);
        }

        public static StateProcessor Process(StateSynchronizer stateSync, StateType stateType,
            Action<uint, ByteBuffer> processor)
        {
            return new StateProcessor(stateSync, stateType, processor);
        }

        public static StateProcessorSingle ProcessSingle(StateSynchronizer stateSync, StateType stateType,
            uint entity, Action<uint, ByteBuffer> processor)
        {
            return new StateProcessorSingle(stateSync, stateType, entity, processor);
        }
    }
}
