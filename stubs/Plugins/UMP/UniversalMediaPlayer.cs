// Stand-in for Universal Media Player (UMP): keeps what it is told to play; nothing is played.
using UnityEngine;

namespace UMP
{
    public class UniversalMediaPlayer : MonoBehaviour
    {
        private bool _isPlaying;

        public string Path { get; set; }

        public bool Loop { get; set; }

        public void Play()
        {
            _isPlaying = true;
        }

        public void Stop()
        {
            _isPlaying = false;
        }
    }
}
