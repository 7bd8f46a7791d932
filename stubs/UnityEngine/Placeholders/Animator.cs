// Stand-in for Unity's Animator: the state last played on each layer is kept; nothing animates.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        UnscaledTime = 2,
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int fullPathHash, float normalizedTime)
        {
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
        }

        public int fullPathHash { get; }

        public float normalizedTime { get; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

        public float speed { get; set; } = 1f;

        public AnimatorUpdateMode updateMode { get; set; }

        // Unity's hash of a state name: the CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (int)~crc;
        }

        // There is no controller, so no layer is known by name.
        public int GetLayerIndex(string layerName)
        {
            return -1;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        // Layer -1 and the layers not known by name all mean the first layer.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            float time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_States[layer < 0 ? 0 : layer] = new AnimatorStateInfo(stateNameHash, time);
        }

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration)
        {
            Play(stateHashName, -1, 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            m_States.TryGetValue(layerIndex < 0 ? 0 : layerIndex, out AnimatorStateInfo state);
            return state;
        }

        public void Update(float deltaTime)
        {
        }
    }
}
