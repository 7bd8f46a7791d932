using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A tooltip with a set text, shown while the pointer is over this object. The text is taken
    /// when the tooltip comes up; a change shows on the next hover (DynamicGUITooltip shows it at
    /// once).
    /// </summary>
    public class StaticGUITooltip : MonoBehaviour, ITooltip
    {
        [SerializeField] private string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public void StartTooltip(ITooltipSetter setter)
        {
            setter.SetTooltip(this, _text);
        }

        public void EndTooltip()
        {
        }
    }
}
