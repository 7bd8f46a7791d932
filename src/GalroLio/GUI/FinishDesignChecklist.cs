/*
 * Drives the finish-design checklist and decides when the finish button can be pressed. Blueprint
 * updates run the name, mandatory-feature and negative-feature checks, and the grid designer's
 * event reports grid validity separately. Each handler stores its own result in a field so the
 * other can combine both, and the button is enabled only when all four checks pass. Initialize
 * must be called before either handler, since it sets the designer, the control and the event
 * subscription. The whole object is shown only while the blueprint is in the design phase.
 */
using UnityEngine;
using engineflats;

namespace GalroLio.GUI
{
    public class FinishDesignChecklist : MonoBehaviour
    {
        /// <summary>
        /// These values index _checklistEntries, so that array must hold its entries in this order
        /// and have at least four elements.
        /// </summary>
        private enum Checks
        {
            Name,
            MandatoryFeatures,
            AllFeatures,
            Grid
        }

        [SerializeField] private GUIButton _finishButton = default;
        [SerializeField] private SuccessIndicatorWidget[] _checklistEntries = default;

        private GridDesigner _gridDesigner = default;
        private BlueprintDesigner.IControl _control = default;
        /// <summary>
        /// Starting true lets the blueprint checks alone decide the button until the grid first
        /// reports, while _blueprintChecksPassed starting false keeps the button disabled until the
        /// first blueprint update.
        /// </summary>
        private bool _gridValid = true;
        private bool _blueprintChecksPassed = false;

        public void Initialize(UnityEngine.Events.UnityAction finishProductCallback, GridDesigner gridDesigner, BlueprintDesigner.IControl control)
        {
            _gridDesigner = gridDesigner;
            _control = control;

            _finishButton.OnClick.AddListener(finishProductCallback);
            _gridDesigner.GridValidityUpdated += GridValidityUpdated;
        }

        /// <summary>
        /// Unsubscribes the handler hooked in Initialize so the grid designer no longer calls back
        /// into a destroyed component.
        /// </summary>
        private void OnDestroy() => _gridDesigner.GridValidityUpdated -= GridValidityUpdated;

        public void BlueprintModelUpdated(BlueprintModel blueprint)
        {
            gameObject.SetActive(blueprint.Phase == BlueprintDefinitionPhase.DesignPhase);

            bool finishButtonInteractable = true;

            // The name passes only if it is non-empty and the control, given this blueprint's ID,
            // reports no existing blueprint with that name.
            if (blueprint.Name.Length > 0 && !_control.DoesBlueprintWithNameExist(blueprint.ID, blueprint.Name))
            {
                _checklistEntries[(int)Checks.Name].WidgetState = SuccessIndicatorWidget.State.Success;
            }
            else
            {
                _checklistEntries[(int)Checks.Name].WidgetState = SuccessIndicatorWidget.State.Failure;
                finishButtonInteractable = false;
            }

            if (blueprint.FullfillsMandatoryFeatures())
            {
                _checklistEntries[(int)Checks.MandatoryFeatures].WidgetState = SuccessIndicatorWidget.State.Success;
            }
            else
            {
                _checklistEntries[(int)Checks.MandatoryFeatures].WidgetState = SuccessIndicatorWidget.State.Failure;
                finishButtonInteractable = false;
            }

            if (blueprint.HasNoNegativeFeatures())
            {
                _checklistEntries[(int)Checks.AllFeatures].WidgetState = SuccessIndicatorWidget.State.Success;
            }
            else
            {
                _checklistEntries[(int)Checks.AllFeatures].WidgetState = SuccessIndicatorWidget.State.Failure;
                finishButtonInteractable = false;
            }

            // Combines the blueprint checks with the last reported grid validity.
            _blueprintChecksPassed = finishButtonInteractable;
            _finishButton.interactable = finishButtonInteractable && _gridValid;
        }

        public void GridValidityUpdated(bool gridValid)
        {
            bool finishButtonInteractable = true;

            // Each checklist entry's state is refreshed on every call, even when the result is
            // unchanged.
            if (gridValid)
            {
                _checklistEntries[(int)Checks.Grid].WidgetState = SuccessIndicatorWidget.State.Success;
            }
            else
            {
                _checklistEntries[(int)Checks.Grid].WidgetState = SuccessIndicatorWidget.State.Failure;
                finishButtonInteractable = false;
            }

            // Combines the grid check with the last blueprint check result.
            _gridValid = gridValid;
            _finishButton.interactable = _blueprintChecksPassed && finishButtonInteractable;
        }
    }
}
