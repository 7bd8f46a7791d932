/*
 * Drives one row of a connection list: an item image on the "from" side, one on the "to" side, and
 * an arrow between them. Callers set or copy sprites between the two sides and show or hide each
 * side. They then give each side a direction badge and give the arrow a Status. Every look is
 * built from two choices: pulse or no pulse, and scroll or no scroll. Side images only ever get
 * the no-scroll materials, while the arrow's activity image only gets the scroll ones.
 */
using Utilities.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI {
    public class ConnectionResultElement : ItemComposition {

        /// <summary>
        /// The four materials cover every pairing of pulse/no pulse with scroll/no scroll; which
        /// field a method picks encodes "new" (pulse) versus "existing" (no pulse).
        /// </summary>
        [SerializeField]
        private Material _pulseScroll = default;

        [SerializeField]
        private Material _noPulseScroll = default;

        [SerializeField]
        private Material _pulseNoScroll = default;

        [SerializeField]
        private Material _noPulseNoScroll = default;

        [SerializeField]
        private ItemImageComponent _fromImage = default;

        [SerializeField]
        private ItemImageComponent _toImage = default;

        /// <summary>
        /// Badge roots; the Hide methods deactivate these, and every Set...StateDirectionIcon call
        /// re-activates them first.
        /// </summary>
        [SerializeField]
        private GameObject _fromState;

        [SerializeField]
        private Image _fromStateCircle;

        [SerializeField]
        private Image _fromStateIcon;

        [SerializeField]
        private GameObject _toState;

        [SerializeField]
        private Image _toStateCircle;

        [SerializeField]
        private Image _toStateIcon;

        [SerializeField]
        private GameObject _fromObject = default;

        [SerializeField]
        private GameObject _toObject = default;

        [SerializeField]
        private TextMeshProUGUI _arrowLabel = default;

        [SerializeField]
        private RectTransform _arrowRect = default;

        [SerializeField]
        private Image _arrowImage = default;

        [SerializeField]
        private Image _arrowActivityImage = default;

        /// <summary>
        /// Badge icons, picked from the incoming/outgoing flags, with New used only when neither
        /// flag is set.
        /// </summary>
        [SerializeField]
        private Sprite _stateSprite_New = default;

        [SerializeField]
        private Sprite _stateSprite_Incoming = default;

        [SerializeField]
        private Sprite _stateSprite_Outgoing = default;

        [SerializeField]
        private Sprite _stateSprite_Bothways = default;

        /// <summary>
        /// Supplies Okay for new links and Black for existing or idle ones.
        /// </summary>
        [SerializeField]
        private UITheme _theme = default;

        /// <summary>
        /// Nothing to set up, so a reused row keeps whatever earlier calls set until a setter
        /// overwrites it.
        /// </summary>
        public override void Initialize()
        {
        }

        public void SetFromSprite(Sprite sprite)
        {
            _fromImage.Sprite = sprite;
        }

        public void SetToSprite(Sprite sprite)
        {
            _toImage.Sprite = sprite;
        }

        /// <summary>
        /// Copies the from sprite onto the to side, so both ends show the same item.
        /// </summary>
        public void ReplicateFromFrom()
        {
            _toImage.Sprite = _fromImage.Sprite;
        }

        /// <summary>
        /// Reverse copy: the from side takes the to sprite.
        /// </summary>
        public void ReplicateFromTo()
        {
            _fromImage.Sprite = _toImage.Sprite;
        }

        public void ShowFrom(bool show)
        {
            _fromObject.SetActive(show);
        }

        public void ShowTo(bool show)
        {
            _toObject.SetActive(show);
        }

        /// <summary>
        /// Short form: when isNew is false only the material changes, leaving the icon sprite and
        /// circle colour from any earlier call.
        /// </summary>
        public void SetToStateDirectionIcon(bool isNew)
        {
            _toState.SetActive(true);
            if (isNew)
            {
                _toStateIcon.sprite = _stateSprite_New;
                _toStateCircle.color = _theme.Okay;
                _toImage.Image.material = _pulseNoScroll;
            }
            else
            {
                _toImage.Image.material = _noPulseNoScroll;
            }
        }

        /// <summary>
        /// Direction wins over newness: the icon follows the incoming/outgoing pair, and New is
        /// used only when neither is set. With all three false the badge is hidden again. Example:
        /// (true, true, false) gives an Okay circle, a pulsing image and the Incoming icon.
        /// </summary>
        public void SetToStateDirectionIcon(bool isNew, bool isIncoming, bool isOutgoing)
        {
            _toState.SetActive(true);
            _toStateCircle.color = isNew ? _theme.Okay : _theme.Black;
            _toImage.Image.material = isNew ? _pulseNoScroll : _noPulseNoScroll;

            if (isIncoming && (!isOutgoing))
            {
                _toStateIcon.sprite = _stateSprite_Incoming;
            }
            else if ((!isIncoming) && isOutgoing)
            {
                _toStateIcon.sprite = _stateSprite_Outgoing;
            }
            else if (isIncoming && isOutgoing)
            {
                _toStateIcon.sprite = _stateSprite_Bothways;
            }
            else if (isNew)
            {
                _toStateIcon.sprite = _stateSprite_New;
            }
            else
            {
                // Reached only with isNew false, so the colour and material set above already
                // match what Hide resets them to.
                HideToStateDirectionIcon();
            }
        }

        /// <summary>
        /// Mirror of the to-side overload for the from badge, with the same precedence.
        /// </summary>
        public void SetFromStateDirectionIcon(bool isNew, bool isIncoming, bool isOutgoing)
        {
            _fromState.SetActive(true);
            _fromStateCircle.color = isNew ? _theme.Okay : _theme.Black;
            _fromImage.Image.material = isNew ? _pulseNoScroll : _noPulseNoScroll;

            if (isIncoming && (!isOutgoing))
            {
                _fromStateIcon.sprite = _stateSprite_Incoming;
            }
            else if ((!isIncoming) && isOutgoing)
            {
                _fromStateIcon.sprite = _stateSprite_Outgoing;
            }
            else if (isIncoming && isOutgoing)
            {
                _fromStateIcon.sprite = _stateSprite_Bothways;
            }
            else if (isNew)
            {
                _fromStateIcon.sprite = _stateSprite_New;
            }
            else
            {
                HideFromStateDirectionIcon();
            }
        }

        /// <summary>
        /// Resets colour and material along with hiding, so no pulsing "new" look survives on the
        /// hidden side.
        /// </summary>
        public void HideToStateDirectionIcon()
        {
            _toState.SetActive(false);
            _toStateCircle.color = _theme.Black;
            _toImage.Image.material = _noPulseNoScroll;
        }

        public void HideFromStateDirectionIcon()
        {
            _fromState.SetActive(false);
            _fromStateCircle.color = _theme.Black;
            _fromImage.Image.material = _noPulseNoScroll;
        }

        /// <summary>
        /// Two axes: the sign of the arrow's x scale sets direction, and newness sets label text,
        /// arrow colour and pulse material. None only hides arrow and label. It leaves scale,
        /// colour and material as they were, and any other value changes nothing.
        /// </summary>
        public void SetConnectionStatus(Status status)
        {
            switch (status)
            {
                case Status.None:
                    _arrowRect.gameObject.SetActive(false);
                    _arrowLabel.gameObject.SetActive(false);
                    break;
                case Status.ExistingToFrom:
                    // A scale of −1 on x mirrors the arrow so it points from the to side back to
                    // the from side.
                    _arrowRect.localScale = new Vector3(-1, 1, 1);
                    _arrowRect.gameObject.SetActive(true);
                    _arrowLabel.gameObject.SetActive(true);
                    _arrowLabel.text = Localizer.Instance["LOG_Connected"];
                    _arrowImage.color = _theme.Black;
                    _arrowActivityImage.material = _noPulseScroll;
                    break;
                case Status.NewToFrom:
                    _arrowRect.localScale = new Vector3(-1, 1, 1);
                    _arrowRect.gameObject.SetActive(true);
                    _arrowLabel.gameObject.SetActive(true);
                    _arrowLabel.text = Localizer.Instance["LOG_New_Connection"];
                    _arrowImage.color = _theme.Okay;
                    _arrowActivityImage.material = _pulseScroll;
                    break;
                case Status.ExistingFromTo:
                    _arrowRect.localScale = new Vector3(1, 1, 1);
                    _arrowRect.gameObject.SetActive(true);
                    _arrowLabel.gameObject.SetActive(true);
                    _arrowLabel.text = Localizer.Instance["LOG_Connected"];
                    _arrowImage.color = _theme.Black;
                    _arrowActivityImage.material = _noPulseScroll;
                    break;
                case Status.NewFromTo:
                    _arrowRect.localScale = new Vector3(1, 1, 1);
                    _arrowRect.gameObject.SetActive(true);
                    _arrowLabel.gameObject.SetActive(true);
                    _arrowLabel.text = Localizer.Instance["LOG_New_Connection"];
                    _arrowImage.color = _theme.Okay;
                    _arrowActivityImage.material = _pulseScroll;
                    break;
            }
        }

        /// <summary>
        /// The first four values pair a direction with existing/new, and None hides the arrow.
        /// </summary>
        public enum Status
        {
            ExistingFromTo,
            ExistingToFrom,
            NewFromTo,
            NewToFrom,
            None
        }
    }
}
