/*
 * Editable asset mapping keys to actions and to held states; InputHandler scans both lists every
 * update.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Input System/Key Bindings", fileName = "New KeyBindings")]
public class KeyBindingAsset : ScriptableObject
{
    public List<ActionBinding> ActionBindings = new List<ActionBinding>();
    public List<StateBinding> StateBindings = new List<StateBinding>();

    /// <summary>
    /// Type decides whether the action fires on key down or key up.
    /// </summary>
    [System.Serializable]
    public class ActionBinding
    {
        public KeyCode Key;
        public InputActionTrigger Type;
        public InputAction Action;
    }

    [System.Serializable]
    public class StateBinding
    {
        public KeyCode Key;
        public InputState State;
    }
}
