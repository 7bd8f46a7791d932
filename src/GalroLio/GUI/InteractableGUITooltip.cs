using FlatBuffers;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The tooltip of an object in the world: its synchronized name in the given color, with an
    /// optional description line below. The name is read each time the tooltip comes up, so a
    /// renamed object shows its new name.
    /// </summary>
    public class InteractableGUITooltip : MonoBehaviour, ITooltip
    {
        private StateSynchronizer _stateSync;
        private uint _entityID;
        private string _description;
        private string _nameColor;

        /// <summary>
        /// nameColor is a rich-text color such as "#68BCA3"; an empty description adds no line.
        /// </summary>
        public void Initialize(StateSynchronizer stateSync, uint entityID, string description, string nameColor)
        {
            _stateSync = stateSync;
            _entityID = entityID;
            _description = description;
            _nameColor = nameColor;
        }

        public void StartTooltip(ITooltipSetter setter)
        {
            setter.SetTooltip(this, GetText());
        }

        public void EndTooltip()
        {
        }

        private string GetText()
        {
            string text = string.Empty;
            if (_stateSync.TryGetStateOfObject(_entityID, StateType.Name, out ByteBuffer buffer))
            {
                text = "<color=" + _nameColor + ">" + engineflats.NameState.GetRootAsNameState(buffer).Name + "</color>";
            }

            if (!string.IsNullOrEmpty(_description))
            {
                text = text.Length == 0 ? _description : text + "\n" + _description;
            }

            return text;
        }
    }
}
