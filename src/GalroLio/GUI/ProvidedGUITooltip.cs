using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A tooltip whose text is asked from its provider each time it is shown.
    /// </summary>
    public class ProvidedGUITooltip : MonoBehaviour, ITooltip
    {
        public interface ITooltipProvider
        {
            string GetTooltip();
        }

        private ITooltipProvider _provider;

        public void SetTooltipProvider(ITooltipProvider provider)
        {
            _provider = provider;
        }

        public void StartTooltip(ITooltipSetter setter)
        {
            if (_provider != null)
                setter.SetTooltip(this, _provider.GetTooltip());
        }

        public void EndTooltip()
        {
        }
    }
}
