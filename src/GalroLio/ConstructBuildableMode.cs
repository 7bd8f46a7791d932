/*
 * Construction mode for placing a buildable. It drives a builder hologram from the shared
 * ConstructionModeData. While active it re-applies the selected buildable ID whenever the data
 * changes into buildable placement.
 */
using UnityEngine;

namespace GalroLio
{
    public class ConstructBuildableMode : IConstructionMode
    {
        private readonly GUI.BuilderHologramController _builderHologram;
        private readonly ConstructionModeData _data;

        public ConstructBuildableMode(SessionManager session, ConstructionModeData data)
        {
            _data = data;
            _builderHologram = new GUI.BuilderHologramController(session.BuilderHologram, session);
        }

        private void OnDataChanged()
        {
            if (_data.IsPlacingBuildable)
            {
                _builderHologram.SetToBuildMode(_data.SelectedBuildableID);
            }
        }

        void IState.Activate()
        {
            _builderHologram.Activate();
            _data.Changed += OnDataChanged;
            // Called directly so the hologram reflects data that was set before this mode was
            // activated.
            OnDataChanged();
        }

        void IState.Deactivate()
        {
            _data.Changed -= OnDataChanged;
            _builderHologram.Deactivate();
        }

        void IState.DoUpdate()
        {
            _builderHologram.DoUpdate();
        }
    }
}
