/*
 * Construction mode for painting workplace areas. It wires the session's area brush to a new brush
 * control once, in the constructor. The IState calls and the workplace type are then passed
 * straight to the brush.
 */
using UnityEngine;

namespace GalroLio
{
    public class ConstructWorkplaceMode : IConstructionMode
    {
        private GUI.AreaBrush _areaBrush;

        public ConstructWorkplaceMode(SessionManager session)
        {
            _areaBrush = session.AreaBrush;
            var ctrl = new GUI.AreaBrushControl(session);
            // The brush is shared through the session, so constructing a second instance
            // re-initializes the same brush with a fresh control.
            _areaBrush.Initialize(ctrl);
        }

        public void SetWorkplaceType(ushort workplaceTypeID)
        {
            _areaBrush.SetWorkplaceType(workplaceTypeID);
        }

        void IState.Activate()
        {
            _areaBrush.Activate();
        }

        void IState.Deactivate()
        {
            _areaBrush.Deactivate();
        }

        void IState.DoUpdate()
        {
            _areaBrush.DoUpdate();
        }
    }
}
