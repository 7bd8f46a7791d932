/*
 * Feeds the global UI scale setting into the sibling CustomCanvasScaler. Awake subscribes to
 * changes and applies the current value at once, or logs an error if the setting is not
 * initialized. OnDestroy unsubscribes. The ScriptOrder attribute sets this component's execution
 * order.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    [ScriptOrder(ScriptExecutionOrder.Execution_600), RequireComponent(typeof(CustomCanvasScaler))]
    public class UIScaleSettingApplier : MonoBehaviour
    {
        private CustomCanvasScaler _scaler;

        void Awake()
        {
            _scaler = GetComponent<CustomCanvasScaler>();

            if (GlobalSettings.UIScale != null)
            {
                GlobalSettings.UIScale.OnChanged += UIScaleChanged;
                // Applies the current value now instead of waiting for the next change.
                UIScaleChanged(GlobalSettings.UIScale.Value);
            }
            else
            {
                Debug.LogError($"[{nameof(UIScaleSettingApplier)}.{nameof(Awake)}]: {nameof(GlobalSettings)}.{nameof(GlobalSettings.UIScale)} not initialized!");
            }
        }

        void OnDestroy()
        {
            if (GlobalSettings.UIScale != null)
            {
                // Removes the handler so the setting no longer calls into this destroyed
                // component.
                GlobalSettings.UIScale.OnChanged -= UIScaleChanged;
            }
        }

        private void UIScaleChanged(float scale)
        {
            _scaler.UIScaleSettingChanged(scale);
        }
    }
}
