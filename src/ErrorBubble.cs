/*
 * Shows a given string in its assigned TextMeshPro text field.
 */
using TMPro;
using UnityEngine;



public class ErrorBubble : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI ErrorTextField;

    public void SetText(string text)
    {
        ErrorTextField.text = text;
    }
}
