/*
 * List row for a challenge, showing its text and up to three trophies, with hover and selection
 * colours taken from a UITheme. Initialize must run first, because it binds the WithText and
 * WithColor delegates to the text component, and the selection and pointer handlers call
 * WithColor. Clicks are forwarded through the explicitly implemented IGUISelectable event. Whoever
 * listens decides selection and calls OnSelect or OnDeselect.
 */
using GalroLio.GUI;
using System;
using Localizer = Utilities.Localization.Localizer;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ChallengeListItem :
        ItemComposition,
        IGUISelectable<ChallengeListItem>,
        IPointerClickHandler,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        [SerializeField] private UnityEngine.UI.Image[] _trophies = new UnityEngine.UI.Image[3];
        [SerializeField] private ItemTextComponent      _text = null;
        public                   ItemTextComponent.SetText<ChallengeListItem> WithText;
        private                  ItemTextComponent.SetColor<ChallengeListItem> WithColor;
        [SerializeField] private UnityEngine.UI.Image _trophies_bg   = null;
        [SerializeField] private TextMeshProUGUI     _trophyText    = null;
        [Header("Selection")]
        [SerializeField] private UnityEngine.UI.Image _background = null;
        [SerializeField] private UITheme              _theme = null;

        private bool _isSelected;

        public int ChallengeIndex { get; private set; }
        public string ChallengeImagePath { get; private set; }

        public override void Initialize()
        {
            ItemTextComponent.DelegateConnections(this, _text)
                             .ConnectWithTextDelegate(ref WithText)
                             .ConnectWithColorDelegate(ref WithColor);
        }

        /// <summary>
        /// Shows trophy i when pScore exceeds i, so a score of 2 shows the first two of three. A
        /// score above the array length shows them all. The trophy text appears only at score 0.
        /// Returns this for chaining.
        /// </summary>
        public ChallengeListItem WithScore(int pScore)
        {
            for (int i = 0; i < _trophies.Length; i++)
            {
                _trophies[i].gameObject.SetActive(pScore > i);
            }
            _trophyText.gameObject.SetActive(pScore == 0);
            return this;
        }

        public ChallengeListItem WithIndex(int pId)
        {
            ChallengeIndex = pId;
            return this;
        }

        #region IGUISelectable<ChallengeListItem> Interface
        /// <summary>
        /// Backing delegate for the interface event, which is reachable only through an
        /// IGUISelectable reference. A click with no subscribers does nothing.
        /// </summary>
        private Action<ChallengeListItem> _clickEvent;
        event Action<ChallengeListItem> IGUISelectable<ChallengeListItem>.OnPointerClick
        {
            add { _clickEvent += value; }
            remove { _clickEvent -= value; }
        }
        /// <summary>
        /// Restores the unselected colours, the same ones OnPointerExit applies, and clears the
        /// flag that lets hover styling run again.
        /// </summary>
        void IGUISelectable<ChallengeListItem>.OnDeselect()
        {
            _isSelected              = false;
            _background.color        = Color.clear;
            _trophies_bg.color       = _theme.GetFadedColor(_theme.Black,0.8f);
            _trophyText.color        = _theme.White;
            WithColor(_theme.Dark);
        }

        void IGUISelectable<ChallengeListItem>.OnSelect()
        {
            _isSelected              = true;
            _background.color        = _theme.Selection;
            _trophies_bg.color       = _theme.GetFadedColor(_theme.White,0.8f);
            _trophyText.color        =  _theme.Black;
            WithColor(_theme.White);
        }
        #endregion

        /// <summary>
        /// Hover styling applies only to unselected rows, so a selected row keeps its selection
        /// colours while the pointer passes over it.
        /// </summary>
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (!_isSelected)
            {
                _background.color        = _theme.Highlight;
                WithColor(_theme.White);
                _trophies_bg.color       = _theme.GetFadedColor(_theme.White,0.8f);
                _trophyText.color        = _theme.Dark;
            }
        }

        /// <summary>
        /// Resets to the same colours OnDeselect sets, and again only when the row is not selected.
        /// </summary>
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (!_isSelected)
            {
                _background.color        = Color.clear;
                WithColor(      _theme.Dark);
                _trophies_bg.color       = _theme.GetFadedColor(_theme.Black,0.8f);
                _trophyText.color        = _theme.White;
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_clickEvent != null)
            {
                _clickEvent(this);
            }
        }
    }
}
