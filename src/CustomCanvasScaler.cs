/*
 * Sets the root canvas's scale factor from the screen height against a 1080-pixel reference,
 * multiplied by a user-chosen offset. On enable it subscribes to the sibling
 * ResolutionChangeDetector and asks it to fire at once, so the scale is applied immediately. It is
 * recomputed whenever the resolution changes or UIScaleSettingChanged supplies a new offset.
 * Handle writes to the canvas only when the computed factor differs from the last one applied.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

[RequireComponent(typeof(Canvas)), RequireComponent(typeof(ResolutionChangeDetector))]
[ExecuteInEditMode]
[AddComponentMenu("Layout/Custom Canvas Scaler", 101)]
public class CustomCanvasScaler : UIBehaviour
{
    private Canvas _canvas;
    private ResolutionChangeDetector _resolutionChangeDetector;

    [Tooltip("A straight-up scaling factor that can be used to change the UI's size by a constant.")]
    [SerializeField, Range(0.01f, 5f)] protected float _scaleFactor = 1f;

    private float _prevScaleFactor = 1f;
    private float _uiScaleOffset = 1f;

    public float ScaleFactor { get { return _scaleFactor; } set { _scaleFactor = Mathf.Max(0.01f, value); } }

    protected override void OnEnable()
    {
        base.OnEnable();
        _canvas = GetComponent<Canvas>();
        _resolutionChangeDetector = GetComponent<ResolutionChangeDetector>();
        _resolutionChangeDetector.ChangeDetected += ResolutionChangeDetected;
        // Fires the event with the detector's stored resolution so the scale is applied now rather
        // than on the next resolution change.
        _resolutionChangeDetector.TriggerChangeDetection();
    }

    private void ResolutionChangeDetected(Vector2Int res)
    {
        // A zero or negative dimension is ignored, so the last applied scale stays in place.
        if (res.X > 0 && res.Y > 0)
        {
            Handle(false);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _resolutionChangeDetector.ChangeDetected -= ResolutionChangeDetected;
    }

    public void UIScaleSettingChanged(float pUIScaleSetting)
    {
        _uiScaleOffset = pUIScaleSetting;
        Handle(false);
    }

    protected virtual void Handle(bool editorOverride)
    {
        if (_canvas == null || !_canvas.isRootCanvas)
            return;

        if (!editorOverride)
        {
            // Replaces the serialized value when editorOverride is false. For example, a
            // 1440-pixel-high screen with an offset of 1.2 gives 1440 / 1080 * 1.2 = 1.6.
            _scaleFactor = (Screen.height / 1080.0f) * _uiScaleOffset;
        }

        // _prevScaleFactor starts at 1, so a first computed factor of exactly 1 leaves the
        // canvas's own scale factor untouched.
        if (_scaleFactor == _prevScaleFactor)
        {
            return;
        }

        _canvas.scaleFactor = _scaleFactor;
        _prevScaleFactor = _scaleFactor;
    }
}
