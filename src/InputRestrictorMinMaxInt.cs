/*
 * Normalises a count field after editing: it writes the clamped value as "count/max" and stores it
 * in CurrentValue.
 */
using GalroLio.GUI;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TMPro.TMP_InputField))]
public class InputRestrictorMinMaxInt : MonoBehaviour
{
    private GUIInputField _inputField;
    private string _oldString;

    private void Start()
    {
        _inputField = GetComponent<GUIInputField>();

        _inputField.onEndEdit.AddListener(ValidateInput);
    }


    private void ValidateInput(string text)
    {
        int currentCount;
        // Only the text before the first '/' is parsed, and text that can't be parsed falls back
        // to MinValue. With min 1 and max 10, "15/10" becomes "10/10".
        if (!int.TryParse(text.Split('/')[0], out currentCount))
        {
            currentCount = _inputField.MinValue.Value;
        }

        int newCount = Mathf.Clamp(currentCount, _inputField.MinValue.Value, _inputField.MaxValue.Value);

        _inputField.text = $"{newCount}/{_inputField.MaxValue.Value}";

        _inputField.CurrentValue = newCount;

        // Clearing the selection is skipped while the EventSystem is already in a selection
        // change.
        if (!EventSystem.current.alreadySelecting)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
