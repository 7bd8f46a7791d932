/*
 * Scrollable text log. WriteLine appends a message, and the panel shows the window of lines ending
 * at _endMessage, with a scrollbar whose size and value mirror that window. Initialize must run
 * first because it creates the message list and measures the line height. Changes made to the
 * scrollbar from code set a flag so the listener ignores them. Moves by the user recompute
 * _endMessage and a sub-line offset.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Text;
using UnityEngine.UI;

public class __ConsoleLogPanel : MonoBehaviour
{
    [SerializeField]
    private Scrollbar _scrollbar = null;

    [SerializeField]
    private TMP_Text _logText = null;

    private RectTransform _rt = null;
    private float _logTextLineHeight = 0;
    private bool _ignoreNextScrollValueUpdate = false;
    private int _endMessage = 0;

    private List<string> _messages = null;
    private StringBuilder _stringBuilder = new StringBuilder();
    /// <summary>
    /// Number of lines that fit: rect height divided by the measured line height, or 10 before
    /// Initialize has found the RectTransform.
    /// </summary>
    private int _maxVisibleLines => _rt != null ? (int)(_rt.rect.height / _logTextLineHeight) : 10;

    public void Initialize()
    {
        _messages = new List<string>();

        _scrollbar.onValueChanged.AddListener(ScrollbarValueChanged);

        _rt = _logText.GetComponent<RectTransform>();
        var size = _logText.GetPreferredValues("Öj");
        _logTextLineHeight = size.y;
    }

    public void WriteLine(string line)
    {
        // Follows new messages only when the view already ends at the last message; a view
        // scrolled up stays where it is.
        if (_endMessage == _messages.Count)
        {
            _endMessage++;
        }
        _messages.Add(line);
        UpdateScrollbar();
        UpdateMessageText();
    }

    private void UpdateScrollbar()
    {
        //prevent recursive update calls
        _ignoreNextScrollValueUpdate = true;

        if (_messages.Count > _maxVisibleLines)
        {
            _scrollbar.size = (float)_maxVisibleLines / _messages.Count;
            // Example: 10 visible lines, 25 messages and _endMessage 25 give a size of 0.4 and a
            // value of 1.
            _scrollbar.value = Mathf.InverseLerp(_maxVisibleLines, _messages.Count, _endMessage);
        }
        else
        {
            _scrollbar.size = 1f;
            _scrollbar.value = 1f;
        }
    }

    private void ScrollbarValueChanged(float value)
    {
        if (!_ignoreNextScrollValueUpdate)
        {
            //if user manually moves the scrollbar
            if (_messages.Count > _maxVisibleLines)
            {
                // Example: value 0.5 with 10 visible lines of 25 gives 17.5, so _endMessage
                // becomes 17 and the text is offset by half a line.
                float endMessageUnclamped = _maxVisibleLines + value * (_messages.Count - _maxVisibleLines);
                _endMessage = (int)(endMessageUnclamped);
                SetLogTextVerticalOffset(_logTextLineHeight * (endMessageUnclamped % 1));
            }
            else
            {
                _endMessage = _messages.Count;
                SetLogTextVerticalOffset(0f);
            }
            UpdateMessageText();
        }
        _ignoreNextScrollValueUpdate = false;
    }

    private void UpdateMessageText()
    {
        // Example: _endMessage 25 with 10 visible lines shows indices 15 to 24.
        int startMessage = _endMessage - _maxVisibleLines;
        startMessage = Mathf.Max(0, startMessage);
        _stringBuilder.Length = 0;
        for (int i = startMessage; i < _messages.Count && i <= _endMessage; i++)
        {
            _stringBuilder.Append(_messages[i]);
            _stringBuilder.Append('\n');
        }
        _logText.text = _stringBuilder.ToString();
    }

    private void SetLogTextVerticalOffset(float yOffset)
    {
        _rt.anchoredPosition = new Vector2(_rt.anchoredPosition.x, yOffset);
    }
}
