/*
 * Shows or hides a block of content under a header button, turning an arrow to mark the state.
 * Initialize wires the button to a toggle and applies the starting state instantly. After that,
 * clicks flip Expanded and animate the change, while SetForceExpand can hold the content open
 * without altering Expanded. Expand and Retract must only run after Initialize, since they use the
 * LayoutElement it looks up.
 */
using DG.Tweening;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class DropdownList : MonoBehaviour
    {
        [SerializeField] private GUIButtonSimple _button = default;
        [SerializeField] private RectTransform _contentGroup = default;
        [SerializeField] private RectTransform _dropdownArrow = default;
        [SerializeField] private TMP_Text _name = default;
        
        /// <summary>
        /// Looked up on the content group in Initialize; enabled with a preferred height of zero
        /// while retracted and disabled while expanded.
        /// </summary>
        private LayoutElement _contentLayout;
        private InitializationFlag _initFlag;
        public bool Expanded { get; private set; }
        public RectTransform ContentRect => _contentGroup.transform as RectTransform;
        /// <summary>
        /// Runs its body only on the first call, so later calls neither add a second click listener
        /// nor reset the state.
        /// </summary>
        public void Initialize(bool expanded)
        {
            if (!_initFlag.IsInitialized)
            {
                _initFlag.Set();
                _button.OnClick.AddListener(ToggleExpand);
                _contentLayout = _contentGroup.GetComponent<LayoutElement>();
                Expanded = expanded;
                
                if (expanded)
                {
                    Expand(true);
                }
                else
                {
                    Retract(true);
                }
            }
            
        }
        
        /// <summary>
        /// Passing false does not collapse blindly: it restores whatever Expanded says, so a list
        /// the user opened stays open.
        /// </summary>
        public void SetForceExpand(bool forceExpand)
        {
            if(forceExpand)
            {
                Expand(true);
            }
            else if (Expanded)
            {
                Expand(true);
            }
            else
            {
                Retract(true);
            }
        }

        public void SetName(string name)
        {
            _name.text = name;
        }
        
        private void ToggleExpand()
        {
            Expanded = !Expanded;

            if (Expanded)
            {
                Expand(false);
            }
            else
            {
                Retract(false);
            }
        }
        
        /// <summary>
        /// Leaves Expanded untouched, so calling it directly does not change what the next click
        /// toggles from.
        /// </summary>
        public void Expand(bool instant = false)
        {
            _contentLayout.enabled = false;
            if(instant)
            {
                _dropdownArrow.localEulerAngles = new Vector3(0, 0, 180);
            }
            else
            {
                // Stops a rotation still running from an earlier quick click so two tweens do not
                // turn the arrow at once.
                _dropdownArrow.DOKill();
                _dropdownArrow.DOLocalRotate(new Vector3(0, 0, 180), 0.1f);
            }
            _contentGroup.transform.gameObject.SetActive(true);
        }
        
        public void Retract(bool instant = false)
        {
            _contentLayout.enabled = true;
            _contentLayout.preferredHeight = 0;
            if(instant)
            {
                _dropdownArrow.localEulerAngles = new Vector3(0, 0, 270);
            }
            else
            {
                _dropdownArrow.DOKill();
                _dropdownArrow.DOLocalRotate(new Vector3(0, 0, 270), 0.1f);
            }
            _contentGroup.transform.gameObject.SetActive(false);
        }
    }
}
