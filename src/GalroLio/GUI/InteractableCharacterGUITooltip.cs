using FlatBuffers;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The tooltip of a character, in the world or in a list of employees: the character's
    /// synchronized name. The character can be changed while the tooltip is up.
    /// </summary>
    public class InteractableCharacterGUITooltip : MonoBehaviour, ITooltip
    {
        private SessionManager _session;
        private uint _characterID;
        private ITooltipSetter _setter;

        public void Initialize(SessionManager session, uint characterID)
        {
            _session = session;
            SetCharacterID(characterID);
        }

        public void SetCharacterID(uint characterID)
        {
            _characterID = characterID;
            if (_setter != null)
                _setter.SetTooltip(this, GetText());
        }

        public void StartTooltip(ITooltipSetter setter)
        {
            _setter = setter;
            _setter.SetTooltip(this, GetText());
        }

        public void EndTooltip()
        {
            _setter = null;
        }

        private string GetText()
        {
            if (_session.StateSync.TryGetStateOfObject(_characterID, StateType.Name, out ByteBuffer buffer))
            {
                return engineflats.NameState.GetRootAsNameState(buffer).Name;
            }

            return string.Empty;
        }
    }
}
