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

        private void Awake()
        {
            _image = GetComponent<Image>();
            _nonHighlightColor = _image.color;
        }

        public void SwitchOn()
        {
            // Each cycle snaps to the highlight colour and fades back to the original over one
            // second, repeating until killed.
            _image.color = _highlightColor;
            // SetUpdate(true) keeps the pulse running while the game is paused, for example while
            // the help panel is open.
            _image.DOColor(_nonHighlightColor, 1.0f).SetLoops(-1, LoopType.Restart).SetUpdate(true);
        }

        public void SwitchOff()
        {
            // Kills the looping tween before restoring the colour, or the tween would overwrite it
            // next frame.
            _image.DOKill();
            _image.color = _nonHighlightColor;
        }
    }
}
