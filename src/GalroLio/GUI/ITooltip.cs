/*
 * Contract for a tooltip that is started with a setter and ended later.
 */
using System.Diagnostics.CodeAnalysis;
using DarkTonic.MasterAudio;

namespace GalroLio.GUI
{
    public interface ITooltip
    {
        public void StartTooltip(ITooltipSetter setter);
        public void EndTooltip();
    }
}
