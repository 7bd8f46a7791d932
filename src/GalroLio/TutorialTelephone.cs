/*
 * A clickable tutorial telephone. While it is ringing, hovering outlines it in an in-range or
 * out-of-range color based on the player's distance. A click runs the stored action with a confirm
 * sound when the player is within range, and shows an out-of-reach prompt otherwise. Initialize
 * must run before Ringing is set or pointer events arrive, since those use the outline it finds.
 * The outline is also exposed through IOutlineable.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio
{    
    public class TutorialTelephone : MonoBehaviour, IOutlineable, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField]
        private AudioSource _phoneRingingSound = null;

        private OutlinedObject _outline = null;
        private System.Action _clickAction = null;
        private SessionManager _session = null;
        private bool _ringing = false;

        public bool Ringing { get { return _ringing; } set {
            _ringing = value;

            // Stopping the ring also removes any hover outline; starting it shows no outline until
            // the pointer enters.
            if(!_ringing)
            {
                _outline.enabled = false;
                _phoneRingingSound.Stop();
            }
            else
                _phoneRingingSound.Play();
        } }

        public void Initialize(System.Action clickAction, SessionManager session)
        {
            // Passing true includes inactive children, so an outline on a disabled child is still
            // found.
            _outline = GetComponentInChildren<OutlinedObject>(true);
            _outline.enabled = false;
            _session = session;
            _clickAction = clickAction;
        }

        bool IOutlineable.SetOutlineColor(Color col)
        {
            // Unity's == reports a destroyed component as null, so these return false once the
            // object is destroyed.
            if (this == null)
                return false;

            if (_outline != null)
                _outline.color = col;

            return true;
        }
        bool IOutlineable.SetOutlineActive(bool active)
        {
            if (this == null)
                return false;

            if (_outline != null)
                _outline.enabled = active;

            return true;
        }
        Color IOutlineable.OutlineColor { get { return (_outline != null) ? _outline.color : Color.clear; } }
        bool IOutlineable.OutlineIsActive { get { return (_outline != null) && _outline.enabled; } }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (Ringing)
            {
                _outline.color = IsPlayerInRange() ? _session.AssetDB.UIAssets.InRangeOutlineColor : _session.AssetDB.UIAssets.OutOfRangeOutlineColor;
                _outline.enabled = true;
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            // Exit hides the outline whether or not the phone is ringing.
            _outline.enabled = false;
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_clickAction != null && Ringing)
            {
                if (IsPlayerInRange())
                {
                    _clickAction();
                    MasterAudio.PlaySoundAndForget("UI_Action_Confirm");
                }
                else
                {
                    _session.Tooltips.FireOutOfReachPrompt();
                }
            }
        }

        private bool IsPlayerInRange()
        {
            // The distance must be strictly below 1.5, so 1.4 counts as in range and 1.5 does not;
            // with no player data, the phone counts as out of range.
            return _session.PlayerData.HasValue && Vector3.Distance(transform.position, _session.PlayerData.Value.Position) < 1.5f;
        }
    }
}
