/*
 * Links a SoundSaveObject to a GameObject that must also carry MasterAudio.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

[RequireComponent(typeof(MasterAudio))]
public class SoundSaver : MonoBehaviour
{
    public SoundSaveObject SaveObject;
}
