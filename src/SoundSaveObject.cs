/*
 * Asset that stores sound group volumes and per-variation audio source settings, including the
 * rolloff curve as keyframes, so they can be saved and reassigned.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SoundSaveSettings", menuName = "EditorSavefiles/SoundSaveSettings", order = 210)]
public class SoundSaveObject : ScriptableObject
{
    public SoundGroupSettings[] SoundSettings;

    [System.Serializable]
    public struct SoundGroupSettings
    {
        [Header("Soundgroup settings")]
        public string Name;
        public float Volume;

        public VariationSettings[] Variations;
    }

    [System.Serializable]
    public struct VariationSettings
    {
        [Header("Audio Source Settings")]
        public float SpacialBlend;
        public float Reverb;
        public float Doppler;
        public float Spread;
        public AudioRolloffMode RolloffMode;
        public float MinDistance;
        public float MaxDistance;
        public Keyframe[] RolloffCurve;
    }   

    public void Set(SoundGroupSettings[] Settings)
    {
        // Stores the given array itself, not a copy, so later changes to that array show up in
        // this asset.
        SoundSettings = Settings;
    }
}
