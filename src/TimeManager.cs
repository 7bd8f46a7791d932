/*
 * Keeps a scaled game clock in step with time-sync messages. Each message sets a base time and a
 * timescale, and AbsoluteTime adds the scaled stopwatch time since that message.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class TimeManager
{
    public event Action<bool> OnPauseChanged = delegate { };
    
    public event Action<float> OnTimeScaleChanged = delegate { };
    
    public float AbsoluteTime => GetElapsedSeconds() + _offsetToStopwatch;

    public bool IsPaused => _timescale == 0;
    public float Timescale => _timescale;
    
    private float _offsetToStopwatch;
    private float _timescale;
    
    private Stopwatch _stopwatch = new Stopwatch();

    public void HandleTimeSyncMessage(byte[] initContent, int millisecondsSinceReceived)
    {
        var bytebuffer = new FlatBuffers.ByteBuffer(initContent);
        var timeSyncMsg = engineflats.TimeSyncMessage.GetRootAsTimeSyncMessage(bytebuffer);
        _stopwatch.Reset();
        // This is compared before _timescale is overwritten. OnPauseChanged fires on every
        // message, but OnTimeScaleChanged fires only when the scale differs.
        var timeScaleDidChange = _timescale != timeSyncMsg.Timescale;
        _timescale = timeSyncMsg.Timescale;
        Time.timeScale = _timescale;
        
        // Calculate adjusted time
        _offsetToStopwatch = timeSyncMsg.CurrentTime + _timescale * (millisecondsSinceReceived / 1000f);
        
        // Inform pause event
        OnPauseChanged.Invoke(timeSyncMsg.Timescale == 0);
        if (timeSyncMsg.Timescale != 0)
        {
            _stopwatch.Start();
        }

        if (timeScaleDidChange)
        {
            OnTimeScaleChanged.Invoke(_timescale);
        }
    }

    private float GetElapsedSeconds()
    {
        // Example: CurrentTime 10, timescale 2, received 250 ms ago gives an offset of 10.5. One
        // stopwatch second later, AbsoluteTime is 12.5.
        return _timescale * _stopwatch.ElapsedMilliseconds / 1000f;
    }
}
