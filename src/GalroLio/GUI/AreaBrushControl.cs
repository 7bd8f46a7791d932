/*
 * Adapts the session to AreaBrush.IControl. It reads mouse input from the session and forwards
 * placement checks and workplace creation to the session's message sender, passing the brush's
 * position, dimensions and workplace type through unchanged.
 */
using UnityEngine;
using engineflats;
using GalroLio.GUI;

namespace GalroLio.GUI
{
    public class AreaBrushControl : AreaBrush.IControl
    {
        SessionManager _session;
        public AreaBrushControl(SessionManager session)
        {
            _session = session;
        }

        MouseInput AreaBrush.IControl.MouseInput => _session.MouseInput;
        /// <summary>
        /// Returns the ushort produced by the request sender; the answer is handed to the given
        /// receiver and not returned here.
        /// </summary>
        ushort AreaBrush.IControl.CanPlaceWorkplaceRequest(ResponseReceiver.Receiver receiver, Coordinate2 position, Coordinate2 dimensions)
        {
            return _session.MsgSender.Requests.SendCanPlaceWorkplaceRequest(receiver, position, dimensions);
        }
        /// <summary>
        /// Every workplace created this way gets the fixed name "New Workplace".
        /// </summary>
        void AreaBrush.IControl.CreateWorkspace(Coordinate2 position, Coordinate2 dimensions, WorkplaceType workplaceType)
        {
            _session.MsgSender.SendCreateWorkplaceMessage("New Workplace", position, dimensions, workplaceType);
        }
    }

}
