/*
 * Polls the screen size every frame and raises ChangeDetected when the width or height differs
 * from the last seen value. TriggerChangeDetection raises it on demand with the stored size.
 */
using System;
using UnityEngine;

public class ResolutionChangeDetector : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler, so raising the event needs no null check.
    /// </summary>
    public event Action<Vector2Int> ChangeDetected = res => { };

    private Vector2Int resolution = new Vector2Int();

    void Awake()
    {
        resolution.X = Screen.width;
        resolution.Y = Screen.height;
    }

    void Update()
    {
        if (resolution.X == Screen.width && resolution.Y == Screen.height) { return; }
        resolution.X = Screen.width;
        resolution.Y = Screen.height;
        ResolutionChanged(resolution);
    }
  
    public void TriggerChangeDetection()
    {
        ResolutionChanged(resolution);
    }

    private void ResolutionChanged(Vector2Int res)
    {
        ChangeDetected(res);
    }
}
