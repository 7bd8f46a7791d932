/*
 * Holds the hint area's icon and text and two parallel arrays of shortcut icons and descriptions,
 * which callers fill in by index.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class LogisticsEditPanelHint : MonoBehaviour
    {
        [SerializeField] private GameObject _hintArea;

        [SerializeField] private Image _hintIcon;
        [SerializeField] private TextMeshProUGUI _hintText;

        [SerializeField] private Image[] _shortcut_icons;
        [SerializeField] private TextMeshProUGUI[] _shortcut_descriptions;

        /// <summary>
        /// Toggles the GameObject this component is on.
        /// </summary>
        public void ShowHintArea(bool show)
        {
            gameObject.SetActive(show);
        }
        public void SetIcon(Sprite hintIcon) 
        {
            _hintIcon.sprite = hintIcon;
        }

        /// <summary>
        /// A null colour leaves the text's current colour unchanged.
        /// </summary>
        public void SetText(string hintText, Color? color = null) 
        {
            _hintText.text = hintText;

            if (color != null)
            {
                _hintText.color = (Color) color;
            }
        }

        /// <summary>
        /// The index must lie within the descriptions array. The icon array is indexed separately,
        /// so the two may differ in length.
        /// </summary>
        public void SetShortcutText(int index, string shortcutText) 
        {
            _shortcut_descriptions[index].text = shortcutText;
        }

        public void SetShortcutIcon(int index, Sprite shortcutIcon) 
        {
            _shortcut_icons[index].sprite = shortcutIcon;
        }

    }
}
