using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class HighlightImage : MonoBehaviour, IHighlightSwitcher
    {
        [SerializeField]
        private Color _highlightColor;

        private Image _image;
        private Color _nonHighlightColor;

        /// <summary>
        /// Also run by the switches, which can come before Unity's Awake on an inactive object;
        /// the original is read once, before a highlight changes it.
        /// </summary>
        private void Awake()
        {
            if (_image != null)
                return;
            _image = GetComponent<Image>();
            _nonHighlightColor = _image.color;
        }

        public void SwitchOn()
        {
            Awake();
            // Each cycle snaps to the highlight colour and fades back to the original over one
            // second, repeating until killed.
            _image.color = _highlightColor;
            // SetUpdate(true) keeps the pulse running while the game is paused, for example while
            // the help panel is open.
            _image.DOColor(_nonHighlightColor, 1.0f).SetLoops(-1, LoopType.Restart).SetUpdate(true);
        }

        public void SwitchOff()
        {
            Awake();
            // Kills the looping tween before restoring the colour, or the tween would overwrite it
            // next frame.
            _image.DOKill();
            _image.color = _nonHighlightColor;
        }
    }
}
