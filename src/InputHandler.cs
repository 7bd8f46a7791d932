/*
 * Routes keyboard input to a stack of receivers: each DoUpdate turns key bindings into one-shot
 * actions and on/off states, offering each first to the always-on-top receiver and then to stacked
 * receivers from newest to oldest. An action stops at the first receiver that returns true; a
 * state change reaches receivers until one blocks that state. Pushes and pops requested while
 * input is dispatched are queued by ReceiverStackChangeTracker and applied at the end of DoUpdate,
 * so the stack is not modified while it is enumerated. Focus callbacks tell receivers when they
 * are added, covered, removed or uncovered.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHandler
{
    /// <summary>
    /// Names for the bool a receiver returns from HandleInputAction; true ends that action's
    /// dispatch.
    /// </summary>
    public const bool InputHandled = true;
    public const bool InputNotHandled = false;

    private readonly KeyBindingAsset _bindings;

    private readonly InputStates _states;
    private readonly ReceiverStackChangeTracker _handlerStack;

    public InputHandler(KeyBindingAsset bindings)
    {
        _bindings = bindings;
        _handlerStack = new ReceiverStackChangeTracker(new ReceiverStack());
        _states = new InputStates();
    }

    public void PushReceiver(IInputReceiver receiver)
    {
        // Goes through the tracker, so a push made while DoUpdate dispatches input waits until the
        // end of that update.
        _handlerStack.PushReceiver(receiver, _states);
    }

    public void PopReceiver(IInputReceiver receiver)
    {
        // Pops only if receiver is on top of the stack; otherwise an error is logged and the stack
        // is unchanged.
        _handlerStack.PopIfEqual(receiver, _states);
    }

    public void SetAlwaysOnTopReceiver(IInputReceiver receiver)
    {
        // Bypasses the change queue and applies at once; a second receiver is refused until
        // ClearAlwaysOnTopReceiver runs.
        _handlerStack.Receivers.SetAlwaysOnTopReceiver(receiver, _states);
    }

    public void ClearAlwaysOnTopReceiver()
    {
        _handlerStack.Receivers.SetAlwaysOnTopReceiver(null, _states);
    }

    public void DoUpdate()
    {
        // Queuing is switched on before any dispatch, actions go out before states, and queued
        // stack changes are applied last in request order.
        _handlerStack.Accumulate();
        UpdateActions();
        UpdateStates();

        _handlerStack.ApplyChanges(_states);
    }

    /// <summary>
    /// Each bound key toggles its state on edges: key-down activates an inactive state, key-up
    /// deactivates an active one, and every change is stamped with Time.time and dispatched.
    /// </summary>
    private void UpdateStates()
    {
        for (int i = 0; i < _bindings.StateBindings.Count; i++)
        {
            var stateBinding = _bindings.StateBindings[i];
            var state = _states.QueryState(stateBinding.State);

            if (state.IsActive)
            {
                if (Input.GetKeyUp(stateBinding.Key))
                {
                    state.ChangeState(false, Time.time);
                    _handlerStack.Receivers.TriggerStateChange(state);
                }
            }
            else
            {
                if (Input.GetKeyDown(stateBinding.Key))
                {
                    state.ChangeState(true, Time.time);
                    _handlerStack.Receivers.TriggerStateChange(state);
                }
            }
        }
    }

    /// <summary>
    /// Bindings fire on the key's down edge or up edge depending on Type; a binding of neither type
    /// is ignored.
    /// </summary>
    private void UpdateActions()
    {
        for (int i = 0; i < _bindings.ActionBindings.Count; i++)
        {
            var actionBinding = _bindings.ActionBindings[i];
            if (actionBinding.Type == InputActionTrigger.Down)
            {
                if (Input.GetKeyDown(actionBinding.Key))
                {
                    _handlerStack.Receivers.TriggerAction(actionBinding.Action);
                }
            }
            else if (actionBinding.Type == InputActionTrigger.Up)
            {
                if (Input.GetKeyUp(actionBinding.Key))
                {
                    _handlerStack.Receivers.TriggerAction(actionBinding.Action);
                }
            }
        }
    }

    public string GetCurrentReceiverName()
    {
        var receiver = _handlerStack.Receivers.TopReceiver;
        // Reports only the stack top, ignoring the always-on-top receiver; an empty stack gives
        // "null".
        return receiver?.GetType().Name ?? "null";
    }

    /// <summary>
    /// On focus loss every active state is switched off and dispatched, so receivers stop treating
    /// keys as held while the window is in the background; regaining focus changes nothing.
    /// </summary>
    public void ApplicationChangedFocus(bool hasFocus)
    {
        if(!hasFocus)
        {
            foreach (var state in _states.States())
            {
                if (!state.IsActive)
                {
                    continue;
                }

                state.ChangeState(false, Time.time);
                _handlerStack.Receivers.TriggerStateChange(state);
            }
        }
    }

    /// <summary>
    /// Defers stack changes between Accumulate and ApplyChanges; outside that window each push or
    /// pop is applied at once.
    /// </summary>
    private class ReceiverStackChangeTracker
    {
        public ReceiverStackChangeTracker(ReceiverStack stack)
        {
            Receivers = stack;
            _changes = new List<Change>();
        }

        public ReceiverStack Receivers { get; private set; }

        private bool _accumulateChanges;
        private readonly List<Change> _changes;

        public void Accumulate()
        {
            _accumulateChanges = true;
        }

        public void ApplyChanges(InputStates inputStates)
        {
            // Cleared first so pushes or pops made by focus callbacks inside this loop apply
            // immediately instead of being added to the list being iterated.
            _accumulateChanges = false;
            for (int i = 0; i < _changes.Count; i++)
            {
                ApplyChange(_changes[i], inputStates);
            }

            _changes.Clear();
        }

        /// <summary>
        /// A Change is a push, an unconditional pop (null receiver) or a pop that only succeeds
        /// when its receiver is on top; a failed conditional pop is logged and dropped.
        /// </summary>
        private void ApplyChange(Change change, InputStates inputStates)
        {
            if (change.IsPush)
            {
                Receivers.PushReceiver(change.Receiver, inputStates);
                return;
            }

            if (change.Receiver == null)
            {
                Receivers.PopReceiver(inputStates);
                return;
            }

            if (Receivers.TopReceiver == change.Receiver)
            {
                Receivers.PopReceiver(inputStates);
                return;
            }

            Debug.LogError("Tried to pop receiver " + change.Receiver + " but it wasn't at the top of the stack. Found " + Receivers.TopReceiver + " instead");
        }

        private struct Change
        {
            private Change(IInputReceiver receiver, bool isPush)
            {
                Receiver = receiver;
                IsPush = isPush;
            }

            public readonly IInputReceiver Receiver;
            public readonly bool IsPush;

            public static Change MakePush(IInputReceiver receiver)
            {
                return new Change(receiver, true);
            }

            public static Change MakePop()
            {
                return new Change(null, false);
            }

            public static Change MakePopIf(IInputReceiver receiver)
            {
                return new Change(receiver, false);
            }
        }

        public void PushReceiver(IInputReceiver receiver, InputStates inputStates)
        {
            if (_accumulateChanges)
            {
                _changes.Add(Change.MakePush(receiver));
                return;
            }

            ApplyChange(Change.MakePush(receiver), inputStates);
        }

        public void PopReceiver(InputStates inputStates)
        {
            if (_accumulateChanges)
            {
                _changes.Add(Change.MakePop());
                return;
            }

            ApplyChange(Change.MakePop(), inputStates);
        }

        public void PopIfEqual(IInputReceiver receiver, InputStates inputStates)
        {
            if (_accumulateChanges)
            {
                _changes.Add(Change.MakePopIf(receiver));
                return;
            }

            ApplyChange(Change.MakePopIf(receiver), inputStates);
        }
    }

    /// <summary>
    /// Stack enumeration runs from the most recently pushed receiver downward, which is the
    /// dispatch order for actions and states.
    /// </summary>
    private class ReceiverStack
    {
        private readonly Stack<IInputReceiver> _receiverStack;

        public ReceiverStack()
        {
            _receiverStack = new Stack<IInputReceiver>();
        }

        public IEnumerable<IInputReceiver> AllReceivers
        {
            get { return _receiverStack; }
        }

        public IInputReceiver TopReceiver
        {
            get { return _receiverStack.Count <= 0 ? null : _receiverStack.Peek(); }
        }

        public IInputReceiver AlwaysOnTopReceiver { get; private set; }

        /// <summary>
        /// Null clears and notifies the current receiver; a new receiver while one is set logs an
        /// error and keeps the old one; null with none set does nothing.
        /// </summary>
        public void SetAlwaysOnTopReceiver(IInputReceiver receiver, InputStates inputStates)
        {
            if (AlwaysOnTopReceiver != null)
            {
                if (receiver == null)
                {
                    AlwaysOnTopReceiver.OnFocusLost(inputStates, FocusLostReason.Removed);
                    AlwaysOnTopReceiver = null;
                    return;
                }

                Debug.LogError("[InputHandler.SetAlwaysOnTopReceiver]: There already is an always-on-top-receiver. It should be cleared first before setting a new one!");
                return;
            }

            if (receiver == null)
            {
                return;
            }

            AlwaysOnTopReceiver = receiver;
            AlwaysOnTopReceiver.OnFocus(inputStates, FocusReason.Added);
        }

        /// <summary>
        /// Before the newcomer goes on top, the old top is told it is overshadowed and each active
        /// state the newcomer blocks is switched off and dispatched to the existing receivers.
        /// Example: a held state the new receiver blocks reaches old receivers as a release, and
        /// the newcomer sees it inactive in OnFocus.
        /// </summary>
        public void PushReceiver(IInputReceiver receiver, InputStates inputStates)
        {
            if (_receiverStack.Count > 0)
            {
                _receiverStack.Peek().OnFocusLost(inputStates, FocusLostReason.OverShadowed);
            }

            foreach (var state in inputStates.States())
            {
                if (!state.IsActive)
                {
                    continue;
                }

                if (!receiver.BlocksState(state.InputState))
                {
                    continue;
                }

                state.ChangeState(false, Time.time);
                TriggerStateChange(state);
            }

            _receiverStack.Push(receiver);
            receiver.OnFocus(inputStates, FocusReason.Added);
        }

        /// <summary>
        /// Returns the removed receiver, or null on an empty stack; the receiver beneath, if any,
        /// regains focus with reason Reemerged.
        /// </summary>
        public IInputReceiver PopReceiver(InputStates inputStates)
        {
            if (_receiverStack.Count > 0)
            {
                var e = _receiverStack.Pop();
                e.OnFocusLost(inputStates, FocusLostReason.Removed);
                if (_receiverStack.Count > 0)
                {
                    _receiverStack.Peek().OnFocus(inputStates, FocusReason.Reemerged);
                }

                return e;
            }

            return null;
        }

        /// <summary>
        /// The always-on-top receiver gets first chance; if it returns false, stacked receivers are
        /// tried newest first until one returns true.
        /// </summary>
        public void TriggerAction(InputAction action)
        {
            if (AlwaysOnTopReceiver != null)
            {
                if (AlwaysOnTopReceiver.HandleInputAction(action))
                {
                    return;
                }
            }

            foreach (var inputReceiver in _receiverStack)
            {
                if (inputReceiver.HandleInputAction(action))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Every receiver down to the first that blocks the state sees the change, the blocking one
        /// included; handling alone does not stop propagation.
        /// </summary>
        public void TriggerStateChange(InputStateData state)
        {
            if (AlwaysOnTopReceiver != null)
            {
                AlwaysOnTopReceiver.HandleStateChange(state);
                if (AlwaysOnTopReceiver.BlocksState(state.InputState)) return;
            }

            foreach (var inputReceiver in _receiverStack)
            {
                inputReceiver.HandleStateChange(state);

                if (inputReceiver.BlocksState(state.InputState))
                {
                    break;
                }
            }
        }
    }
}
