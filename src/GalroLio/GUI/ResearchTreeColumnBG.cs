/*
 * A tier background strip showing a label and tinting its image faded white when unlocked or faded
 * dark when locked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ResearchTreeColumnBG : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _label;
        [SerializeField]
        private Image _bg;
        [SerializeField]
        private UITheme _theme;

        public void SetLabel(string labelText)
        {
            _label.text = labelText;
        }

        public void SetLockedState(bool isLocked)
        {
            _bg.color = isLocked == false ? _theme.GetFadedColor(_theme.White, 0.2f) : _theme.GetFadedColor(_theme.Dark, 0.2f);
        }
    }
} 
