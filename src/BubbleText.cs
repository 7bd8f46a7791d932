/*
 * Types a string into a TextMeshPro label character by character while playing, and sets it at
 * once outside play mode.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class BubbleText : MonoBehaviour
{
    public void Initialize(string text)
    {
        var textMesh = GetComponent<TextMeshProUGUI>();
        var bounds = textMesh.GetPreferredValues(text);
        textMesh.text = string.Empty;
        
        if (Application.isPlaying)
        {
            // The duration grows with the text's preferred width at 0.005 s per unit, so a
            // 400-unit line takes 2 s; OnComplete then sets the full string exactly.
            textMesh.DOText(text, 0.005f * bounds.x).SetEase(Ease.Linear).OnComplete(() =>
            {
                textMesh.text = text;
            });
        }
        else
        {
            textMesh.text = text;
        }
    }
}
