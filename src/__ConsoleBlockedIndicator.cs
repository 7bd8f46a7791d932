/*
 * Rotates the indicator text by one character every frame, moving the last character to the front;
 * the text must not be empty.
 */
using TMPro;
using UnityEngine;

public class __ConsoleBlockedIndicator : MonoBehaviour
{
    public TMP_Text IndicatorText;

    void Update()
    {
        char lastChar = IndicatorText.text[IndicatorText.text.Length - 1];
        // E.g. "ab." becomes ".ab", then "b.a" on the next frame.
        IndicatorText.text = lastChar + IndicatorText.text.Remove(IndicatorText.text.Length - 1, 1);
    }
}
