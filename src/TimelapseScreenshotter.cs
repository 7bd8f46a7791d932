/*
 * Toggles a timelapse capture with a key and saves numbered screenshots at a fixed interval of
 * unscaled time, so timeScale changes do not affect the rate. Turning capture on schedules a shot
 * for the current frame. The output folder beside the data folder is named after the current
 * minute. It is created on the first shot and reused for the component's lifetime, so numbering
 * continues across toggles.
 */
using System;
using System.IO;
using UnityEngine;

public class TimelapseScreenshotter : MonoBehaviour
{
    public float SecondsBetweenShots = 1f; // time internal
    public KeyCode ToggleCaptureKey = KeyCode.F9; // toggle capturing on/off

    private float _nextShotTime;
    private int _currentNumber;
    private string _dirName;
    private bool _capturing = false;

    private void OpenDir()
    {
        _dirName = Application.dataPath + "/../" + DateTime.Now.ToString(@"yyyy-MM-dd_HH-mm");
        if (!File.Exists(_dirName))
        {
            Directory.CreateDirectory(_dirName);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(ToggleCaptureKey))
        {
            _capturing = !_capturing;
            if (_capturing)
            {
                // Capture begins with a shot in this same frame instead of waiting one interval.
                _nextShotTime = Time.unscaledTime;
            }
        }

        if (_capturing && Time.unscaledTime >= _nextShotTime)
        {
            if (String.IsNullOrEmpty(_dirName))
            {
                OpenDir();
            }

            _nextShotTime = Time.unscaledTime + SecondsBetweenShots;
            // Four-digit padding makes the files shot0000.png, shot0001.png and so on, which sort
            // in capture order.
            Application.CaptureScreenshot($@"{_dirName}/shot{_currentNumber:0000}.png");
            _currentNumber += 1;
        }
    }
}
