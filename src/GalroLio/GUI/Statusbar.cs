/*
 * A Unity component that holds inspector-assigned references to the status bar's displays, buttons
 * and indicators, shows or hides its own GameObject, and passes initialization and gating state on
 * to the mode bar.
 */
using UnityEngine;
using TMPro;

namespace GalroLio.GUI {

    [GUIElement(Type = ElementType.Misc)]
    public class Statusbar : MonoBehaviour {

        public TimeDisplay Time;
        public MoneyDisplay Money;
        public CompanyBrandDisplay Brand;
        public GUIButton ButtonOpenMenu;
        public GUIButton ButtonOpenBalanceWindow;

        public GUIButton ButtonOpenMusicPlayer;
        public GUIButton ButtonOpenInfoBrowser;

        public GUIButton PauseButton;
        public GameObject PauseIndicatorFrame;
        public GUIButton FastForwardButton;
        public GameObject FastForwardButtonIndicator;

        public Modebar ModeBar;

        /// <summary>
        /// The Header attribute only groups the following fields under a label in the Unity
        /// inspector.
        /// </summary>
        [Header("Success Points Area")]
        public GameObject SuccessPointArea;
        public TextMeshProUGUI SuccessPointsText;
        public GUIButton ButtonOpenSuccessWindow;

        // --- --- ---

        public void Initialize(SessionManager session)
        {           
            // ModeBar must be assigned in the inspector before this runs.
            ModeBar.Initialize();
        }

        public void Activate()
        {
            this.gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            // Deactivating the GameObject also hides all of its child objects.
            this.gameObject.SetActive(false);
        }

        public void SetGating(UIGatingManager.State gatingState)
        {
            // Only the mode bar receives the gating state; this class changes none of its own
            // buttons.
            ModeBar.SetGating(gatingState);
        }
    }
}
