/*
 * Receives tooltip text together with the tooltip that sent it.
 */
namespace GalroLio.GUI
{
    public interface ITooltipSetter
    {
        public void SetTooltip(ITooltip source, string text);
    }

}
