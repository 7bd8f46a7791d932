/*
 * Copies the image of the selected TMP_Dropdown option onto PreviewField.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_DropdownColor: MonoBehaviour
{
    public Image PreviewField;

    void Start()
    {
        
    }

    public void UpdateDropdown(int index)
    {
        PreviewField.sprite = gameObject.GetComponent<TMP_Dropdown>().options[index].image;
    }
}
