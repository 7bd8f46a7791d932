/*
 * Wraps a TMP_InputField together with an error bubble. Text and the two events pass straight
 * through to the input field. ShowError writes the message into the bubble's TextMeshProUGUI,
 * shows the bubble and logs a warning. Clear and HideError hide the bubble, and Clear also empties
 * the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UI_FormInputfield: MonoBehaviour
{
    public GameObject ErrorBubble;
    /// <summary>
    /// Keeps values that were saved under the serialized name "InputField".
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("InputField")]
    private TMP_InputField _inputField;

    public void Clear()
    {    
        ErrorBubble.gameObject.SetActive(false);
        // Goes through the Text setter, so the input field's own text setter handles the change.
        Text = string.Empty;
    }

    public string Text
    {
        set { _inputField.text = value; }
        get { return _inputField.text; }
    }

    public TMP_InputField.OnChangeEvent OnValueChanged { get { return _inputField.onValueChanged; } }
    public TMP_InputField.SubmitEvent OnEndEdit { get { return _inputField.onEndEdit; } }

    public void ShowError(string pErrormessage)
    {
        Debug.LogWarning("Obsolete use of Errorbubble " + this.gameObject);
        ErrorBubble.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = pErrormessage;
        ErrorBubble.gameObject.SetActive(true);
    }

    public void HideError()
    {
        ErrorBubble.gameObject.SetActive(false);
    }
}
