/*
 * When editing ends with an empty field, puts back the last non-empty text, and remembers any
 * other text as the new fallback.
 */
using GalroLio.GUI;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TMPro.TMP_InputField))]
public class InputRestrictorNotEmpty : MonoBehaviour
{
    private GUIInputField _inputField;
    private string _oldString;

    private void Start()
    {
        _inputField = GetComponent<GUIInputField>();

        _inputField.onEndEdit.AddListener(ValidateInput);

        // The text at Start is the first fallback.
        _oldString = _inputField.text;
    }


    private void ValidateInput(string text)
    {
        if (text == string.Empty)
        {
            _inputField.text = _oldString;
        }
        else
        {
            _oldString = text;
        }

        // Selection is cleared after each edit unless the EventSystem is already selecting.
        if (!EventSystem.current.alreadySelecting)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
