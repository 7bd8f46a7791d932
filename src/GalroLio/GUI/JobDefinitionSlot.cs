/*
 * Displays one slot of a job definition with an icon, an optional quantity label, a remove button
 * and a tooltip, configured through chained With methods that each return the slot. A slot counts
 * as empty whenever its icon object is inactive, so SetEmpty and WithIcon(null) both make it
 * empty. Hover-start events fire only for slots that are not empty, while hover-end events fire in
 * every case.
 */
namespace GalroLio.GUI {
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JobDefinitionSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    [SerializeField]
    private int _index;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private TMP_Text _quantity;

    [SerializeField]
    private GUIButtonSimple _removeBtn;

    [SerializeField]
    private StaticGUITooltip _tooltip;
      
    private System.Action _slotHoverStarted;

    public event System.Action SlotHoverStarted {
        add {this._slotHoverStarted += value; }
        remove {this._slotHoverStarted -= value; }
    }

    private System.Action _slotHoverEnded;

    public event System.Action SlotHoverEnded {
        add {this._slotHoverEnded += value; }
        remove {this._slotHoverEnded -= value; }
    }

    public bool IsEmpty => !this._icon.gameObject.activeSelf;

    public void SetEmpty() {
        this._icon.gameObject.SetActive(false);
        if (this._quantity != null) {
            this._quantity.gameObject.SetActive(false);
        }
        this._removeBtn.gameObject.SetActive(false);
        this._tooltip.Text = string.Empty;
    }

    private System.Action<int> _removeCallback;

    public JobDefinitionSlot WithRemoveCallback(System.Action<int> removeCallback) {
        // A null callback hides the remove button and leaves any earlier callback stored.
        if (removeCallback == null) {
            this._removeBtn.gameObject.SetActive(false);
            return this;
        }

        this._removeBtn.gameObject.SetActive(true);
        this._removeCallback = removeCallback;
        // Earlier listeners are cleared so repeated calls don't stack; the button passes this
        // slot's serialized _index to the callback.
        this._removeBtn.OnClick.RemoveAllListeners();
        this._removeBtn.OnClick.AddListener(() => {
            this._removeCallback(this._index);
        });

        return this;
    }

    public JobDefinitionSlot WithIcon(Sprite icon) {
        if (icon != null) {
            this._icon.gameObject.SetActive(true);
            this._icon.sprite = icon;
        }
        else {
            this._icon.gameObject.SetActive(false);
        }

        return this;
    }

    public JobDefinitionSlot WithQuantity(uint quantity) {
        // The quantity label is optional; without it the call does nothing.
        if (this._quantity == null)
            return this;

        // Only quantities above 1 are shown: 1 or 0 hides the label, and 3 shows "3".
        if (quantity > 1) {
            this._quantity.gameObject.SetActive(true);
            this._quantity.text = quantity.ToString();
        }
        else {
            this._quantity.gameObject.SetActive(false);
        }

        return this;
    }

    public JobDefinitionSlot WithTooltip(string tooltip) {
        this._tooltip.Text = tooltip;
        return this;
    }

    public void Interactable(bool enable) {
        this._removeBtn.interactable = enable;
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
        if (!this.IsEmpty && this._slotHoverStarted != null) {
            this._slotHoverStarted();
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
        // Unlike the start event, the end event does not check IsEmpty.
        if (this._slotHoverEnded != null) {
            this._slotHoverEnded();
        }
    }
}
}
