/*
 * Acts as one item in a dropdown list: SelectionImage is shown while the pointer hovers and hidden
 * when it leaves. On Start the item takes the image of the matching option from ParentDropdown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_DropdownColorField: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public TMP_Dropdown ParentDropdown;
    public Image BackgroundImage;
    public GameObject SelectionImage;

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        SelectionImage.SetActive(true);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        SelectionImage.SetActive(false);
    }

    void Start()
    {
        // Subtracting one maps sibling index 1 to option 0, so the first sibling has no option.
        BackgroundImage.sprite = ParentDropdown.options[transform.GetSiblingIndex() - 1].image;
    }
}
