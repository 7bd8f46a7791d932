/*
 * Button behaviour that shows a localized tooltip and a badge counting new pages. Initialize
 * stores the session, sets the tooltip and adds the click handler, so it must run before clicks do
 * anything here. Setting NewPageCount shows or hides the badge and shine effect and refreshes the
 * layout.
 */
using UnityEngine;
using GalroLio.GUI;
using R = Utilities.Localization.Localizer;
using UnityEngine.UI;
using TMPro;

namespace GalroLio.GUI {
    [GUIElement(Type = ElementType.Misc)]
    public class ManualButton : MonoBehaviour {

        [SerializeField] private RectTransform _notificationRt;
        [SerializeField] private StaticGUITooltip _tooltip;
        [SerializeField] private GameObject _notification;
        [SerializeField] private GameObject _shineFX;
        [SerializeField] private TextMeshProUGUI _notificationCount;

        public GUIButton ButtonOpenManualWindow;

        private SessionManager _session;

        private int _newPageCount;
        public int NewPageCount {
            get => _newPageCount;
            
            // Any value above zero shows both the badge and shine effect; zero or a negative value
            // hides them, yet the text still updates, so 0 leaves "0" in the hidden badge.
            set {
                _newPageCount = value;
                _notification.SetActive(value > 0);
                _shineFX.SetActive(value > 0);
                _notificationCount.text = value.ToString();
                // Rebuilds the badge layout in the same frame, so a change from 9 to 10 resizes it
                // at once.
                LayoutRebuilder.ForceRebuildLayoutImmediate(_notificationRt);
            }
        }    
        public void Initialize(SessionManager session) {
            _session = session;
            
            // The title is larger and raised, and the control-bar tip follows on the next line.
            string header = $"<voffset=1.2em><line-height=130%><size=120%>{R.Instance["TITLE_Manual"]}</size></line-height></voffset>\n{R.Instance["TIP_Manual_Controlbar"]}";
            _tooltip.Text = header;

            // Each call to Initialize adds another listener. On click, the listener switches off
            // this object's HighlightThis if one is attached.
            ButtonOpenManualWindow.OnClick.AddListener(() => {

                HighlightThis ht = gameObject.GetComponent<HighlightThis>();

                if (ht != null) {
                    ht.SwitchOffIfCurrent();
                }

            });
        }

        public void Activate() {
            gameObject.SetActive(true);
        }

        public void Deactivate() {
            gameObject.SetActive(false);
        }
    }
}
