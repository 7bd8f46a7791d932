/*
 * GUI panel whose nested IControl interface declares no members.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public class PlotMapPanel : GUIPanel
    {
        public interface IControl
        {
        }
    }
}
