using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Holds visuals and audio to represent the ProcessState for buildings.
/// </summary>
[SelectionBase]
public class ProcessData : MonoBehaviour {

    public Animator Animator;
    public GameObject[] IdleObjects;
    public GameObject[] WorkObjects;

    [SoundGroup]
    public string WorkSound = "Workplace_Tinker";
    [SoundGroup]
    public string EndSound = string.Empty;
    public string WorkAnimation = "work";
    public string IdleAnimation = "idle";

    [HideInInspector] // Not a good way to do this, but doing better would take more time than available today.
    public bool IsDebugWorkingSoundPlaying = false;
}
