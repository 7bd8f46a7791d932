/*
 * Switches a tutorial phone between idle and ringing. Each switch sets the phone's Ringing flag,
 * plays the matching animation state and turns the sound-wave particle emission on or off.
 */
using UnityEngine;

namespace GalroLio
{
    public class TutorialEnvironment : MonoBehaviour
    {
        [SerializeField]
        public TutorialTelephone Phone;

        [SerializeField]
        private DummyAnimationPlayer _phoneAnimator;

        [SerializeField]
        private ParticleSystem _phoneSonicWaves;

        private void Awake()
        {
            _phoneAnimator.PlayAnimation("Idle");
        }

        public void StartPhoneRinging()
        {
            Phone.Ringing = true;
            _phoneAnimator.PlayAnimation("Ring");
            // EmissionModule is a struct handle, and setting enabled on this copy still changes
            // the particle system.
            var emission = _phoneSonicWaves.emission;
            emission.enabled = true;
        }

        public void StopPhoneRinging()
        {
            Phone.Ringing = false;
            _phoneAnimator.PlayAnimation("Idle");
            var emission = _phoneSonicWaves.emission;
            emission.enabled = false;
        }

    }
}
