/*
 * Construction mode for laying or editing a conveyor. A conveyor hologram control follows
 * ConstructionModeData. On activation and on each change while conveyor placement is set, the
 * control is pointed at the selected conveyor entity, which is 0 when none exists yet.
 */
using UnityEngine;

namespace GalroLio
{
    public class ConstructConveyorMode : IConstructionMode
    {
        private readonly GUI.ConveyorHologramControl _conveyorHologramControl;
        private readonly ConstructionModeData _data;

        public ConstructConveyorMode(SessionManager session, ConstructionModeData data)
        {
            _data = data;
            _conveyorHologramControl = new GUI.ConveyorHologramControl(session.ConveyorHologram, session);
        }

        private void OnDataChanged()
        {
            if (_data.IsPlacingConveyor)
            {
                _conveyorHologramControl.SetToExistingConveyor(_data.SelectedEntity);
            }
        }

        void IState.Activate()
        {
            _conveyorHologramControl.Activate();

            // Applied here regardless of the mode flags. The OnDataChanged call below applies it
            // again only when IsPlacingConveyor is set.
            _conveyorHologramControl.SetToExistingConveyor(_data.SelectedEntity);
            _data.Changed += OnDataChanged;
            OnDataChanged();
        }

        void IState.Deactivate()
        {
            _conveyorHologramControl.Deactivate();
            _data.Changed -= OnDataChanged;
        }

        void IState.DoUpdate()
        {
            _conveyorHologramControl.DoUpdate();
        }
    }
}
