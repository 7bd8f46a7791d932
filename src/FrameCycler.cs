using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps an Image through FramesList every FrameTime seconds, either looping or stopping on the
/// last frame.
/// </summary>
public class FrameCycler : MonoBehaviour
{

    public float FrameTime = .2f;
    public bool AutoPlay = false;
    public bool Loop = false;
    public int StartFrame = 0;
    public Sprite[] FramesList; //List of sprites you want to loop through
    private bool IsPlaying = false;
    private int CurrentFrame;
    private Image Display;


    //Start cycling the images (this will be run on start only when AutoPlay is checked)
    public void StartCycling()
    {
        IsPlaying = true;
        CurrentFrame = StartFrame;
        // The first frame shown is StartFrame + 1, because the loop advances before it displays. A
        // second call starts another coroutine alongside any still running.
        StartCoroutine(OnCycle()); //start the loop
    }

    public void StopCycling()
    {
        IsPlaying = false;
    }

    private void Awake()
    {
        Display = GetComponent<Image>();
    }


    private void Start()
    {
        if (AutoPlay)
        {
            StartCycling();
        }
    }

    //Clamp the start frame and show its sprite (only used in the Editor)
    private void OnValidate()
    {
        // When FramesList is empty, this clamps to -1 and the next check resets it to 0.
        if (StartFrame > FramesList.Length - 1)
        {
            StartFrame = FramesList.Length - 1;
        }

        if (StartFrame < 0)
        {
            StartFrame = 0;
        }

        if (FramesList.Length > 0)
        {
            GetComponent<Image>().sprite = FramesList[StartFrame];
        }
    }

    /// <summary>
    /// Coroutine that steps through the sprites in the list while playing
    /// </summary>
    IEnumerator OnCycle()
    {
        while (IsPlaying)
        {
            CurrentFrame++;
            if (CurrentFrame > FramesList.Length - 1)
            {
                if (Loop)
                {
                    CurrentFrame = 0;
                }
                else
                {
                    // Without Loop, the last frame stays on screen and the coroutine ends.
                    CurrentFrame = FramesList.Length - 1;
                    IsPlaying = false;
                }
            }

            Display.sprite = FramesList[CurrentFrame];

            yield return new WaitForSeconds(FrameTime);
        }
    }
}
