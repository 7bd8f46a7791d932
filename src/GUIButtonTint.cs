/*
 * Tints a button's Image by multiplying the color it had at Awake with a hover or disabled color.
 * It also plays MasterAudio sound groups on hover and click and raises GUIButtonBase's OnEnter,
 * OnExit and OnClick events. Awake must run before the other handlers, because every tint is
 * computed from the base color it captures. After that, the pointer handlers and DoStateTransition
 * write targetGraphic.color directly.
 */
using DarkTonic.MasterAudio;
using GalroLio.GUI;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

#pragma warning disable 0618

[RequireComponent(typeof(Image))]
public class GUIButtonTint : GUIButtonBase
{
    TextMeshProUGUI _label = null;
    Selectable.SelectionState _currentSelectionState = SelectionState.Normal;

    public bool CurrentlySelected = false;
    /// <summary>
    /// Captured once in Awake. Multiplying by white, the default of _hover and _disabled, leaves it
    /// unchanged; base (1,0.5,0.5,1) times hover (0.8,0.8,0.8,1) gives (0.8,0.4,0.4,1).
    /// </summary>
    Color _baseColor;

    [SerializeField] private Color _hover = Color.white;
    [SerializeField] private Color _disabled = Color.white;

    [SerializeField, SoundGroup] private string _onClickSound = "UI_Item_Select";
    [SerializeField, SoundGroup] private string _onHoverSound = "UI_Mouse_Over";

    protected override void Awake()
    {
        base.Awake();

        if (_label == null)
        {
            _label = this.GetComponentInChildren<TextMeshProUGUI>();
        }
        if (targetGraphic == null)
        {
            targetGraphic = GetComponent<Image>();
        }

        _baseColor = targetGraphic.color;
    }
    public Color GetBaseColor()
    {
        return _baseColor;
    }
    public void SetButtonLabel(string text)
    {
        _label.text = text;
    }
    public override void OnPointerDown(PointerEventData bed)
    {
        base.OnPointerDown(bed);
    }
    public override void OnPointerUp(PointerEventData bed)
    {
        base.OnPointerUp(bed);
    }
    public override void OnPointerExit(PointerEventData bed)
    {
        base.OnPointerExit(bed);

        OnExit?.Invoke();
        // Leaving the button restores the untinted base color, or the disabled tint if the button
        // is not interactable.
        if (interactable)
        {
            targetGraphic.color = _baseColor;
        }
        else
        {
            targetGraphic.color = _baseColor * _disabled;
        }
    }
    public override void OnPointerEnter(PointerEventData ped)
    {
        base.OnPointerEnter(ped);

        // A non-interactable button neither plays the hover sound nor changes color on enter.
        if (interactable)
        {
            OnEnter?.Invoke();

            MasterAudio.PlaySoundAndForget(_onHoverSound);

            targetGraphic.color = _baseColor * _hover;
        }
    }
    /// <summary>
    /// Overrides Selectable's transition without calling base. Only entering Disabled, or going
    /// from Disabled back to Normal, changes the color; Highlighted, Pressed and Selected keep
    /// whatever the pointer handlers set.
    /// </summary>
    protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
    {
        if (state == SelectionState.Disabled)
        {
            _currentSelectionState = SelectionState.Disabled;
            targetGraphic.color = _baseColor * _disabled;
        }
        // The stored state makes this branch act only on the way out of Disabled, so an ordinary
        // Normal transition does not wipe a hover tint.
        if (_currentSelectionState ==
            SelectionState.Disabled && state == SelectionState.Normal)
        {
            _currentSelectionState = SelectionState.Normal;
            targetGraphic.color = _baseColor;
        }
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (interactable)
        {
            OnClick?.Invoke();

            MasterAudio.PlaySoundAndForget(_onClickSound);
        }
    }
    /// <summary>
    /// A keyboard or controller submit raises OnClick under the same interactable check as a
    /// pointer click, but plays no click sound.
    /// </summary>
    public override void OnSubmit(BaseEventData eventData)
    {
        if (interactable)
        {
            OnClick?.Invoke();
        }
    }
}
