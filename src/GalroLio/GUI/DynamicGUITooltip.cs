using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A tooltip whose text the code changes as things change (e.g. what the pointer is over in a
    /// grid); a new text is shown at once while the tooltip is up, and an empty one hides it.
    /// </summary>
    public class DynamicGUITooltip : MonoBehaviour, ITooltip
    {
        private string _text = string.Empty;
        private ITooltipSetter _setter;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (_setter != null)
                    _setter.SetTooltip(this, _text);
            }
        }

        public void StartTooltip(ITooltipSetter setter)
        {
            _setter = setter;
            _setter.SetTooltip(this, _text);
        }

        public void EndTooltip()
        {
            _setter = null;
        }
    }
}
