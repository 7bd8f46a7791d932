/*
 * Drives the control-bar market button. Hovering and clicking toggle a selection border, and a
 * progress bar with a "current/needed" label shows the discovery points gathered toward the next
 * product. Initialize must run first: it stores the session, wires the button events, subscribes
 * to market discovery state updates, and then reads any state already synced. Both that first read
 * and later updates go through OnMarketDiscoveryChanged, which decodes the FlatBuffers state and
 * looks up the next product's required points.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    /*
        * This class represents a button on the control bar. Shows the market button with the progress
        * towards discovering the next product.
        */

    [GUIElement(Type = ElementType.Misc)]
    public class MarketButton : MonoBehaviour
    {
        [SerializeField]
        private Image _selectionBorder;
        [SerializeField]
        private Image _progressBar;
        [SerializeField]
        private GameObject _textLabel;
        [SerializeField]
        private TextMeshProUGUI _progressPercentage;
        [SerializeField]
        private UITheme _theme;
        [SerializeField]
        private StaticGUITooltip _tooltip;
        [SerializeField]
        private GameObject _elements;
        public GUIButton ButtonOpenMarketWindow = default;
        private SessionManager _session;

        public void Initialize(SessionManager session)
        {
            _session = session;
            _selectionBorder.color = Color.clear;
            ButtonOpenMarketWindow.OnClick.AddListener(MarketButtonPressed);
            ButtonOpenMarketWindow.OnEnter.AddListener(MarketButtonEnter);
            ButtonOpenMarketWindow.OnExit.AddListener(MarketButtonExit);
            // Subscribes to later changes. FetchStates covers any state already held when the
            // button is set up.
            _session.StateSync.RegisterStateUpdateCallback(StateType.MarketDiscoveryStateType, OnMarketDiscoveryChanged);
            FetchStates();
            // TextMeshPro rich-text tags raise and enlarge the localized title, which sits above
            // the tip text on its own line.
            string tipController = string.Format("<voffset=1.2em><line-height=130%><size=120%>{0}</size></line-height></voffset>\n{1}", Localizer.Instance["TITLE_Market"], Localizer.Instance["TIP_Market_Controlbar"]);
            _tooltip.Text = tipController;
        }
        private void MarketButtonExit()
        {
            _selectionBorder.color = Color.clear;
        }

        private void MarketButtonEnter()
        {
            _selectionBorder.color = _theme.White;
        }

        private void MarketButtonPressed()
        {
            _selectionBorder.color = Color.clear;

            // A click also calls SwitchOffIfCurrent on a HighlightThis component on this object,
            // if one is attached.
            HighlightThis highlighter = gameObject.GetComponent<HighlightThis>();
            if (highlighter != null)
            {
                highlighter.SwitchOffIfCurrent();
            }
        }

        private void FetchStates()
        {
            // Discovery state is looked up under object ID 1. If nothing has been synced yet, the
            // buffer is null and the display is left unchanged.
            _session.StateSync.TryGetStateOfObject(1, StateType.MarketDiscoveryStateType, out FlatBuffers.ByteBuffer marketStateBuffer);
            if (marketStateBuffer != null)
            {
                OnMarketDiscoveryChanged(1, marketStateBuffer);
            }
        }

        private void OnMarketDiscoveryChanged(uint entityID, FlatBuffers.ByteBuffer buffer)
        {
            var state = engineflats.MarketDiscoveryState.GetRootAsMarketDiscoveryState(buffer);
            var productType = _session.GameDB.ProductTypes.Find(state.NextProduct);
            UpdateDiscoveryProgress(state.DiscoveryPoints, productType.RequiredDiscoveryPoints);
        }

        private void UpdateDiscoveryProgress(int current, int needed)
        {
            // A needed value of 0 hides the label and the bar. Example: 30 of 120 points gives
            // fillAmount 0.25 and the text "30/120" after the discovery sprite.
            _textLabel.SetActive(needed != 0);
            _progressBar.gameObject.SetActive(needed != 0);
            _progressBar.fillAmount = (float)current / needed;
            _progressPercentage.text = "<sprite=\"icons_common\" name=\"discovery\">" + current + "/" + needed;
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the inner elements are shown or hidden, so the button object itself stays active,
        /// unlike with Deactivate.
        /// </summary>
        public void SetGating(bool unlocked)
        {
            _elements.SetActive(unlocked);
        }
    }
}
