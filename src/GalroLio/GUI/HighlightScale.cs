using DG.Tweening;
using UnityEngine;

namespace GalroLio.GUI
{
    public class HighlightScale : MonoBehaviour, IHighlightSwitcher
    {
        [SerializeField]
        private Vector3 _highlightScale;

        private RectTransform _rt;
        private Vector3 _nonHighlightScale;

        /// <summary>
        /// Also run by the switches, which can come before Unity's Awake on an inactive object;
        /// the original is read once, before a highlight changes it.
        /// </summary>
        private void Awake()
        {
            if (_rt != null)
                return;
            _rt = GetComponent<RectTransform>();
            _nonHighlightScale = _rt.localScale;
        }

        public void SwitchOn()
        {
            Awake();
            // Each cycle resets to the original scale and grows to the highlight scale over one
            // second, without stopping.
            _rt.localScale = _nonHighlightScale;
            // Runs independently of time scale so it still animates during pause.
            _rt.DOScale(_highlightScale, 1.0f).SetLoops(-1, LoopType.Restart).SetUpdate(true);
        }

        public void SwitchOff()
        {
            Awake();
            // Stops the looping tween first so the restored scale is not overwritten.
            _rt.DOKill();
            _rt.localScale = _nonHighlightScale;
        }
    }
}
