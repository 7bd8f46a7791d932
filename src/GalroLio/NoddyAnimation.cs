/*
 * Drives a character's voice and animation. Clips are picked at random by weight. Each talk or
 * idle animation starts a coroutine that watches for the animation to finish, and for talking also
 * for the audio to stop. That coroutine then starts the next animation, so the character keeps
 * looping between idling and talking. Any new animation first stops all coroutines on the object,
 * so only one watcher runs at a time. _audioClip holds the last sound played with a result, which
 * the talk loop polls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdvancedCoroutines;
using DarkTonic.MasterAudio;

namespace GalroLio
{
    /// <summary>
    /// A clip name and its relative weight. The Range attribute keeps the weight between 0 and 1 in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class ClipData
    {
        public string ClipName;
        [Range(0, 1)]
        public float probability;
    }

    public class NoddyAnimation : MonoBehaviour
    {
        #region CONSTANTS

        /// <summary>
        /// Chance that an idle cycle turns into talking once the talk cooldown has run out.
        /// </summary>
        private const float CHANCEOFIDLEMUMBLINGS = 0.1f;

        #endregion

        #region SERIALIZE_FIELDS

        [SerializeField] Animator _animator;

        [Header("Audio Clips")]
        [SerializeField] private ClipData[] _audioClipProbabilities_intro;
        [SerializeField] private ClipData[] _audioClipProbabilities_research;
        [SerializeField] private ClipData[] _audioClipProbabilities_challenge_okay;
        [SerializeField] private ClipData[] _audioClipProbabilities_challenge_outstanding;
        [SerializeField] private ClipData[] _audioClipProbabilities_challenge_fail;
        [SerializeField] private ClipData[] _audioClipProbabilities_idle;

        [Header("Animation Clips")]
        [SerializeField] private ClipData[] _animationClipProbabilities_idle;
        [SerializeField] private ClipData[] _animationClipProbabilities_talk;
        #endregion

        #region PRIVATE_MEMBERS
        private Routine _randomAnimCoroutine;

        /// <summary>
        /// Idle cycles left before talking is possible. PlayIdle decrements it before testing, so
        /// with 6 the first five calls always idle.
        /// </summary>
        private int _randomTalkCooldown = 6;

        PlaySoundResult _audioClip;
        #endregion

        #region PUBLIC_VOIDS


        /// <summary>
        /// Set by the talk and idle starters; read to decide whether to cross-fade into idle.
        /// </summary>
        private NoddyState _currentStateOfNoddy;
        /// <summary>
        /// Stops the current voice variation if one exists, and halts the watcher coroutine, which
        /// ends the talk and idle loop.
        /// </summary>
        public void Reset()
        {
            if(_audioClip != null)
                _audioClip.ActingVariation.Stop(false, false);
            CoroutineManager.StopAllCoroutines(gameObject);
        }

        /// <summary>
        /// Returns the length MasterAudio reports for the intro variation that is actually playing,
        /// so the caller can wait for it. Talking starts without an extra idle sound.
        /// </summary>
        public float PlayIntro()
        {
            ClipData clip = GetRandomWeightedClip(_audioClipProbabilities_intro);
            _audioClip = MasterAudio.PlaySound(clip.ClipName);
            PlayRandomTalkAnimation(false);

            return MasterAudio.GetVariationLength(clip.ClipName, _audioClip.ActingVariation.name);
        }

        public void PlaySound(engineflats.ChallengeState challengeResult)
        {
            ClipData clip;
            // Failure and Bankruptcy share the fail clips, Success uses the okay clips, and any
            // other state falls back to the idle clips.
            switch (challengeResult)
            {
                case engineflats.ChallengeState.Failure:
                    clip = GetRandomWeightedClip(_audioClipProbabilities_challenge_fail);
                    break;
                case engineflats.ChallengeState.Success:
                    clip = GetRandomWeightedClip(_audioClipProbabilities_challenge_okay);
                    break;
                case engineflats.ChallengeState.Bankruptcy:
                    clip = GetRandomWeightedClip(_audioClipProbabilities_challenge_fail);
                    break;
                default:
                    clip = GetRandomWeightedClip(_audioClipProbabilities_idle);
                    break;
            }
            PlayClip(clip);
        }

        public void PlaySound(bool success)
        {
            ClipData clip = success ? GetRandomWeightedClip(_audioClipProbabilities_challenge_okay) : GetRandomWeightedClip(_audioClipProbabilities_challenge_fail);
            PlayClip(clip);
        }

        /// <summary>
        /// Stores the play result so the talk watcher can poll whether the voice is still playing.
        /// </summary>
        private void PlayClip(ClipData clip)
        {
            _audioClip = MasterAudio.PlaySound(clip.ClipName);
            PlayRandomTalkAnimation(false);
        }

        public void PlayResearch()
        {
            ClipData audioClip = GetRandomWeightedClip(_audioClipProbabilities_research);
            ClipData animClip = GetRandomWeightedClip(_animationClipProbabilities_talk);
            // Plays from normalized time 0. The research sound is played fire-and-forget, so
            // _audioClip is left unchanged and no watcher is started.
            _animator.Play(Animator.StringToHash(animClip.ClipName), -1, 0f);

            MasterAudio.PlaySoundAndForget(audioClip.ClipName);
        }
        #endregion

        public void PlayIdle()
        {
            _randomTalkCooldown--;
            float rand = Random.Range(0f, 1f);

            // Idles while the cooldown is positive or when the 10% roll fails. Otherwise it resets
            // the cooldown to between 1 and 9 and talks with a new idle sound.
            if (_randomTalkCooldown > 0 || rand > CHANCEOFIDLEMUMBLINGS)
            {
                PlayRandomIdleAnimation();
            }
            else
            {
                _randomTalkCooldown = Random.Range(1, 10);
                PlayRandomTalkAnimation(true);
            }
        }

        /// <summary>
        /// With pStartNew it also plays a fresh idle voice clip. Without it, the animation
        /// accompanies audio that is already playing.
        /// </summary>
        private void PlayRandomTalkAnimation(bool pStartNew)
        {
            CoroutineManager.StopAllCoroutines(gameObject);

            ClipData audioClip;
            if(pStartNew)
            {
                audioClip = GetRandomWeightedClip(_audioClipProbabilities_idle);
                _audioClip = MasterAudio.PlaySound(audioClip.ClipName);
            }
            ClipData animClip = GetRandomWeightedClip(_animationClipProbabilities_talk);
            _animator.Play(Animator.StringToHash(animClip.ClipName), -1, 0f);

            CoroutineManager.StartCoroutine(OnRandomTalkAnimationComplete(), gameObject);
            _currentStateOfNoddy = NoddyState.talking;
        }

        private void PlayRandomIdleAnimation()
        {
            CoroutineManager.StopAllCoroutines(gameObject);

            ClipData clip = GetRandomWeightedClip(_animationClipProbabilities_idle);
            // Coming out of talking, it cross-fades over 0.5 s instead of snapping to the idle
            // state.
            if (_currentStateOfNoddy == NoddyState.talking)
                _animator.CrossFadeInFixedTime(Animator.StringToHash(clip.ClipName), 0.5f);
            else
                _animator.Play(Animator.StringToHash(clip.ClipName), -1, 0f);

            CoroutineManager.StartCoroutine(OnRandomIdleAnimationComplete(), gameObject);
            _currentStateOfNoddy = NoddyState.idling;
        }

        /// <summary>
        /// The first fixed step lets the animator enter the new state before its normalizedTime is
        /// polled. After one full play of the clip it idles again, which keeps the loop going.
        /// </summary>
        IEnumerator OnRandomIdleAnimationComplete()
        {
            yield return new Wait(Wait.WaitType.FixedUpdate);

            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return new Wait(Wait.WaitType.FixedUpdate);
            }

            yield return new Wait(Wait.WaitType.FixedUpdate);
            PlayIdle();
        }

        IEnumerator OnRandomTalkAnimationComplete()
        {
            yield return new Wait(Wait.WaitType.FixedUpdate);

            // Stops waiting when either the animation finishes a cycle or the voice stops,
            // whichever comes first.
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f && _audioClip.ActingVariation.IsPlaying)
            {
                yield return new Wait(Wait.WaitType.FixedUpdate);
            }

            yield return new Wait(Wait.WaitType.FixedUpdate);
            CheckIfAudioIsStillPlaying();
        }

        /// <summary>
        /// Keeps talking animations going for as long as the voice lasts, without starting new
        /// audio, then falls back to idling.
        /// </summary>
        void CheckIfAudioIsStillPlaying()
        {
            if (_audioClip.ActingVariation.IsPlaying)
                PlayRandomTalkAnimation(false);
            else
                PlayIdle();
        }

        #region UTILS

        /// <summary>
        /// Weighted pick: it sums the weights, rolls between 0 and that sum, and returns the first
        /// clip whose running total exceeds the roll. For example, weights 0.2, 0.5 and 0.3 with a
        /// roll of 0.6 give totals of 0.2 and then 0.7, so index 1 is picked.
        /// </summary>
        ClipData GetRandomWeightedClip(ClipData[] pClipProbabilities)
        {
            float probabilitySum = 0f;

            foreach (var clip in pClipProbabilities)
            {
                probabilitySum += clip.probability;
            }

            int i; 

            float rand = Random.Range(0f, probabilitySum);
            float sum = 0f;
            for (i = 0; i < pClipProbabilities.Length; i++)
            {
                sum += pClipProbabilities[i].probability;
                if (sum > rand)
                {
                    break;
                }
            }

            return pClipProbabilities[i];
        }
        #endregion //UTILS
    }
}
