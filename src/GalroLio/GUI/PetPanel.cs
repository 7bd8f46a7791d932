/*
 * A panel for one pet that shows its portrait, name and follow setting, hosts a rename widget and
 * an inventory bag, and forwards the user's choices to an IControl. InitializePanel must run first
 * to set the control and wire the widgets. UpdatePetModel and UpdateInventory then refresh the
 * view from new data, and closing the panel asks the control to clear outlines.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class PetPanel : GUIPanel
    {
        public interface IControl
        {
            void SendPetName(string newName);
            void SetPetBehaviour(engineflats.PetBehaviourState petBehaviour);

            void SetOutlinesForEntity(uint entity, Color col);
            void ClearOutlines();
            void HighlightEntity(uint id);
        }

        // Components
        [SerializeField] private Image
            _portrait;

        [SerializeField] private SwitchToggleWidget _followSwitch;
        
        
        [Header("Inventory")]
        [SerializeField] private InventoryBag _inventoryBag;
        [SerializeField] private InventorySlot _slotPrefab;
        [SerializeField] private RenameRecolorWidgetSpawner _renameRecolorWidgetSpawner;
        private RenameRecolorWidget _renameRecolorWidget;

        private IControl _control;

        public override string GetPanelName() => Localizer.Instance["CC_Pet"];

        public void InitializePanel(IControl control, uint petID, SessionManager session,
            InteractionStateManager interaction)
        {
            _control = control;
            _followSwitch.GetComponent<GUIToggle>().onValueChanged.AddListener(FollowSwitchChanged);

            this._renameRecolorWidget = _renameRecolorWidgetSpawner.Initialize(this, petID, session, _control.SendPetName);
            

            // Every slot passes this filter.
            _inventoryBag.Initialize(_slotPrefab, slot => { return true; });
        }

        public void UpdateInventory(IInventory inventory)
        {
            _inventoryBag.UpdateState(inventory);
        }

        private void FollowSwitchChanged(bool isOn, GUIToggle.ToggleReason reason)
        {
            // Changes with any other reason are ignored, so only the user's clicks send a
            // behaviour request. On means follow the owner and off means stay put.
            if( reason == GUIToggle.ToggleReason.ButtonClick ) {
                _control.SetPetBehaviour( isOn ?
                    engineflats.PetBehaviourState.FollowOwner :
                    engineflats.PetBehaviourState.StayPut );
            }
        }

        public void UpdatePetModel(PetModel model)
        {
            // The switch is on exactly when the behaviour is FollowOwner, and every other
            // behaviour shows as off.
            _followSwitch.Initialize(Localizer.Instance["LBL_Follow"], string.Empty, model.BehaviourType == engineflats.PetBehaviourState.FollowOwner);

            this._renameRecolorWidget.SetName(model.Name);

            _portrait.sprite = model.Portrait;
        }

        protected override void Close_Impl()
        {
            _control.ClearOutlines();
        }
    }
}
