using System;
using UnityEngine;

/// <summary>
/// Plays animation states by group name: each group holds some states of the model's animator, and
/// playing the group plays one of them, picked at random.
/// </summary>
public class SimpleAnimationGroupsPlayer : MonoBehaviour
{
    [Serializable]
    public class AnimationGroup
    {
        public string Name;
        public string[] States;
    }

    [SerializeField] private Animator _animator;
    [SerializeField] private AnimationGroup[] _groups;

    /// <summary>
    /// With randomOffset the state starts at a random point of its length, so that models playing
    /// the same group do not move in step. An unknown or empty group leaves the animator as it is.
    /// </summary>
    public void PlayGroup(string groupName, bool randomOffset)
    {
        AnimationGroup group = Array.Find(_groups, g => g.Name == groupName);
        if (group == null || group.States.Length == 0)
        {
            return;
        }

        string state = group.States[UnityEngine.Random.Range(0, group.States.Length)];
        _animator.Play(state, 0, randomOffset ? UnityEngine.Random.value : 0f);
    }
}
