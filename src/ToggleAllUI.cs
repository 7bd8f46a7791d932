/*
 * One key press hides every canvas that is active and enabled, and records each one it hides. The
 * next press re-enables exactly those recorded canvases and clears the list. Canvases that were
 * already off stay off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleAllUI : MonoBehaviour
{
    public KeyCode ToggleKey = KeyCode.F10;
    private List<Canvas> _hiddenCanvasses = new List<Canvas>();

    private void Update()
    {
        if (Input.GetKeyDown(ToggleKey))
        {
            if (_hiddenCanvasses.Count > 0)
            {
                foreach (var canvas in _hiddenCanvasses)
                {
                    // Unity's bool conversion skips canvases destroyed while they were hidden.
                    if (canvas)
                    {
                        canvas.enabled = true;
                    }
                }

                _hiddenCanvasses.Clear();
            }
            else
            {
                var canvasses = FindObjectsOfType<Canvas>();

                foreach (var canvas in canvasses)
                {
                    // Only canvases this component actually turns off are recorded, so a restore
                    // never enables one that was already disabled.
                    if (canvas.gameObject.activeSelf && canvas.enabled)
                    {
                        canvas.enabled = false;
                        _hiddenCanvasses.Add(canvas);
                    }
                }
            }
        }

    }
}
