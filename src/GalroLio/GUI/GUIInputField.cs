/*
 * TMP input field that holds optional integer value and bounds, shows CurrentValue as text when
 * selected, and passes interactable state changes to a sibling selection-behaviour component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class GUIInputField : TMPro.TMP_InputField
    {
        bool _isInitialized = false;
        public int? CurrentValue;
        public int? MaxValue;
        public int? MinValue;

        InputField_SelectionBehaviour _selectionBehaviour;

        protected override void Awake()
        {
            base.Awake();
            _selectionBehaviour = GetComponent<InputField_SelectionBehaviour>();
            _isInitialized = true;
        }

        /// <summary>
        /// When CurrentValue is null the text is left as it was.
        /// </summary>
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (CurrentValue != null)
                text = CurrentValue.ToString();
        }

        /// <summary>
        /// base.DoStateTransition is not called, so the default visual transition is not run; only
        /// Normal and Disabled reach the behaviour, and other states change nothing. The flag skips
        /// calls made before Awake has fetched the behaviour.
        /// </summary>
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            if (_isInitialized && _selectionBehaviour != null)
            {
                switch (state)
                {
                    case UnityEngine.UI.Selectable.SelectionState.Normal:
				
                        _selectionBehaviour.SetInteractableState(true);
                        break;
                    case SelectionState.Highlighted:

                        break;
                    case SelectionState.Disabled:
				
                        _selectionBehaviour.SetInteractableState(false);
                        break;
                }
            }
        }
    }
}
