/*
 * Hosts a GridDesignerView in a scene on its own, with this component acting as the view's
 * BlueprintDesigner control. Start passes the serialized GridDesigner and this object to the
 * view's Initialize and leaves the three middle arguments null. Every IControl member throws
 * NotImplementedException, so the scene only runs while the view and designer make no call back
 * through the control.
 */
using UnityEngine;
using GalroLio.Assets;
using GalroLio;

namespace GC_Tests {
    using GalroLio.GUI;
    using IControl = GalroLio.GUI.BlueprintDesigner.IControl;

    /// <summary>
    /// IControl is implemented explicitly, so its members can only be reached through an IControl
    /// reference, such as the one the view receives in Start.
    /// </summary>
    public class GridDesigener_Test : MonoBehaviour, IControl {

        /// <summary>
        /// Both references are set in the inspector; Start dereferences _view, so an unassigned
        /// field fails there.
        /// </summary>
        [SerializeField] private GridDesignerView _view;
        [SerializeField] private GridDesigner _designer;

        // Start is called before the first frame update
        void Start() {
            // The control is the last argument, and the nulls fill the view's other dependencies,
            // which this scene does not supply.
            _view.Initialize(_designer, null, null, null, this);
        }

        #region IControl implementation

        /// <summary>
        /// These members are reached only when the view asks for data or reports an edit, and each
        /// one throws here, so any interaction the test scene does not cover shows up at once.
        /// </summary>
        BlueprintModel IControl.GetCurrentBlueprint() {
            throw new System.NotImplementedException();
        }

        ProductType[] IControl.GetProductTypes() {
            throw new System.NotImplementedException();
        }

        void IControl.OnBlueprintAdded(ushort productTypeID) {
            throw new System.NotImplementedException();
        }

        void IControl.OnBlueprintAdvancePhase() {
            throw new System.NotImplementedException();
        }

        void IControl.OnBlueprintDeleted() {
            throw new System.NotImplementedException();
        }

        void IControl.OnBlueprintDuplicateClicked() {
            throw new System.NotImplementedException();
        }

        void IControl.OnBlueprintNameChanged(string name) {
            throw new System.NotImplementedException();
        }

        void IControl.SetSelection(uint blueprintID) {
            throw new System.NotImplementedException();
        }

        void IControl.RequestCanModuleBePlaced(System.Action<bool> answerCallback, uint blueprintID, ushort moduleID, Coordinate2 position, byte rotation) {
            throw new System.NotImplementedException();
        }

        void IControl.PlaceModuleInGrid(uint blueprintID, ushort moduleID, Coordinate2 position, byte rotation) {
            throw new System.NotImplementedException();
        }

        void IControl.RequestCanModuleBeMoved(System.Action<bool> answerCallback, uint blueprintID, byte moduleIndex, Coordinate2 position, byte rotation) {
            throw new System.NotImplementedException();
        }

        void IControl.MoveModuleInGrid(uint blueprintID, byte moduleIndex, Coordinate2 position, byte rotation) {
            throw new System.NotImplementedException();
        }

        void IControl.RemoveModule(uint blueprintID, byte moduleIndex) {
            throw new System.NotImplementedException();
        }

        void IControl.OnBlueprintCaseChanged(ushort caseID) {
            throw new System.NotImplementedException();
        }

        void IControl.OnBlueprintFormFactorChanged(int formFactorIndex) {
            throw new System.NotImplementedException();
        }

        void IControl.OnBlueprintColorChanged(int colorIndex) {
            throw new System.NotImplementedException();
        }

        ProductTypeVisualData IControl.GetProductVisualData(string productAssetID) {
            throw new System.NotImplementedException();
        }

        bool IControl.DoesBlueprintWithNameExist(uint excludeBlueprintID, string name) {
            throw new System.NotImplementedException();
        }

        ProductMarketModel IControl.GetMarketDataForProductType(ushort productTypeID) {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
