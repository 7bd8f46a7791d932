/*
 * Renders one employee row in a selectable list and stores its name, state icon, state ID, ID and
 * hire time in item components, which are set through fluent With delegates. Initialize must run
 * before those delegates are used, because it connects each delegate to its component. Background
 * and label colors come from the theme and depend on both the hover and selected flags. Clicks are
 * passed on to subscribers of the IGUISelectable click event.
 */
namespace GalroLio.GUI {

using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EmployeeSelectionItem : ItemComposition, IGUISelectable<EmployeeSelectionItem>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

    [SerializeField]
    private UITheme _theme;

   [SerializeField]
    private ItemImageComponent _background;

    [SerializeField]
    private ItemTextComponent _nameLabel;

    public ItemTextComponent.SetText<EmployeeSelectionItem> WithName;

    [SerializeField]
    private ItemImageComponent _stateIcon;

    public ItemImageComponent.SetSprite<EmployeeSelectionItem>  WithStateIcon;
    public ItemDataComponent<byte>.SetData<EmployeeSelectionItem> WithStateID;
    public ItemDataComponent<uint>.SetData<EmployeeSelectionItem> WithID;
    public ItemDataComponent<float>.SetData<EmployeeSelectionItem> WithHireTime;

    /// <summary>
    /// Read-only views of the values stored through the With delegates.
    /// </summary>
    public byte StateID => this._stateID.Value;
    public string Name => this._nameLabel.Text;
    public uint CustomID => this._id.Value;
    public float HireTime => this._hireTime.Value;

    private bool _hover;
    private bool _selected;

    private ItemDataComponent<byte> _stateID = new ItemDataComponent<byte>();
    private ItemDataComponent<uint> _id = new ItemDataComponent<uint>();
    private ItemDataComponent<float> _hireTime = new ItemDataComponent<float>();

    public override void Initialize() {
        ItemTextComponent.DelegateConnections<EmployeeSelectionItem>(this, this._nameLabel)
            .ConnectWithTextDelegate(ref this.WithName);

        ItemImageComponent.DelegateConnections<EmployeeSelectionItem>(this, this._stateIcon)
            .ConnectWithSpriteDelegate(ref this.WithStateIcon);

        ItemDataComponent<byte>.DelegateConnections<EmployeeSelectionItem>(this, this._stateID)
            .ConnectWithValueDelegate(ref this.WithStateID);

        ItemDataComponent<uint>.DelegateConnections<EmployeeSelectionItem>(this, this._id)
            .ConnectWithValueDelegate(ref this.WithID);

        ItemDataComponent<float>.DelegateConnections<EmployeeSelectionItem>(this, this._hireTime)
            .ConnectWithValueDelegate(ref this.WithHireTime);
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
        this._hover = true;
        // Example: hovering a selected row keeps the Selection background, and hovering an
        // unselected one shows Highlight; the label turns white in both cases.
        this._background.Color = this._selected ? this._theme.Selection : this._theme.Highlight;
        this._nameLabel.Color = this._theme.White;
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
        this._hover = false;
        // Leaving restores Selection with a white label for a selected row, and a clear background
        // with a Dark label otherwise.
        this._background.Color = this._selected ? this._theme.Selection : Color.clear;
        this._nameLabel.Color = this._selected ? this._theme.White : this._theme.Dark;
    }

    private Action<EmployeeSelectionItem> _clickEvent;
    event Action<EmployeeSelectionItem> IGUISelectable<EmployeeSelectionItem>.OnPointerClick {
        add => this._clickEvent += value;
        remove => this._clickEvent -= value;
    }

    public void OnPointerClick(PointerEventData eventData) {
        // The click is raised only when at least one handler is attached, and the row passes
        // itself to the handlers.
        if (this._clickEvent != null) {
            this._clickEvent(this);
        }
    }

    void IGUISelectable<EmployeeSelectionItem>.OnSelect() {
        this._selected = true;
        this._background.Color = this._theme.Selection;
        this._nameLabel.Color = this._theme.White;
    }

    void IGUISelectable<EmployeeSelectionItem>.OnDeselect() {
        this._selected = false;
        // Deselecting while the pointer is still over the row falls back to the hover colors
        // instead of clear.
        this._background.Color = this._hover ? this._theme.Highlight : Color.clear;
        this._nameLabel.Color = this._hover ? this._theme.White : this._theme.Dark;
    }

}
}
