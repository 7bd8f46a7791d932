/*
 * Restarts a configured Animator state from its first frame whenever the screen plays.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public class NewsRoomScreen : MonoBehaviour
    {
        [SerializeField] private string _animtoplay;

        public void PlayScreen()
        {
            // Layer -1 lets the Animator pick the layer, and normalized time 0 restarts the state
            // from the beginning.
            GetComponent<Animator>().Play(Animator.StringToHash(_animtoplay), -1 /*auto*/, 0.0f);
        }
    }
}
