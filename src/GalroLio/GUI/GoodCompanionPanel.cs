/*
 * Shows a page-based companion panel whose content lives in a displayer component, and turns it on
 * and off together with a blurred background and a session pause. Initialize must run before the
 * panel is opened. It stores the session, prepares the displayer, hides the panel and hooks the
 * close button. OpenPanel and ClosePanel flip IsOpen, raise pause messages only when a session
 * exists, and ClosePanel raises Closed last. Page filtering, unlocking and new-page markers are
 * passed straight to the displayer.
 */
using GalroLio.GoodCompanion;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Misc)]
    public class GoodCompanionPanel : MonoBehaviour
    {
        [SerializeField]
        private GoodCompanionDisplayer _displayer;

        [SerializeField]
        private GUIButtonSimple _closeButton;

        public bool IsOpen { get; private set; }

        public event Action Closed;
        public event Action<int> NewPagesAdded;
        public event Action NewPageClicked;

        private SessionManager _session;

        public void Initialize(SessionManager session)
        {
            _session = session;
            _displayer.Initialize();
            // Re-raises the displayer's page click as this panel's NewPageClicked, so other code
            // only needs to subscribe to the panel.
            _displayer.NewPageClicked += () => NewPageClicked?.Invoke();

            gameObject.SetActive(false);
            _closeButton.OnClick.AddListener(ClosePanel);
        }

        public void ClosePanel()
        {
            IsOpen = false;
            BlurredBackground.SharpenBackground(true);
            _displayer.Clear();
            gameObject.SetActive(false);
            // The session can be null, as the test initializer passes null, and then no pause
            // message is sent.
            if (_session != null)
                _session.MsgSender.SendPauseMessage(false);
            Closed?.Invoke();
        }

        public void OpenPanel()
        {
            IsOpen = true;
            // The blur is applied 0.1 seconds later through the ExecutionDelayer, while the panel
            // is activated at once.
            GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteInSeconds(0.1f, () =>
            {
                BlurredBackground.BlurBackground(false);
            });
            gameObject.SetActive(true);

            // Moving the panel to the last sibling makes Unity's UI draw it on top of its
            // siblings.
            transform.SetAsLastSibling();

            if (_session != null)
                _session.MsgSender.SendPauseMessage(true);

            // ClosePanel clears the displayer, so reopening sets the current page again by its id,
            // and the first available page is opened only when nothing was ever selected.
            if(!_displayer.IsAnyPageSelected)
            {
                _displayer.OpenFirstAvailablePageOnNextFrame();
            }
            else
            {
                _displayer.SetPageWithID(_displayer.CurrentPageId);
            }
        }

        public void FilterPages(string[] pageIDs)
        {
            _displayer.SetFilter(pageIDs);
        }

        public void UnlockPagesByIndex(byte[] pageIndices)
        {
            _displayer.UnlockPagesByIndex(pageIndices);
        }

        public void SetNewPageIndicators(byte[] newPageIndices)
        {
            _displayer.SetNewPageIndicators(newPageIndices);
            // The count sent is the length of the array passed in, so a repeated index counts
            // twice.
            NewPagesAdded?.Invoke(newPageIndices.Length);
        }

        public byte[] GetUnlockedIndices()
        {
            return _displayer.GetUnlockedIndices();
        }
    }
}
