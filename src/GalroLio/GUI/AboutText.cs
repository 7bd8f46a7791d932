/*
 * Scrolls a panel's content upward in an endless linear loop. The first pass opens with a start
 * plate sized to one screen height. Reset sizes the plate from the screen height and the parent
 * canvas scaler's factor, stops any running tween on the content and shows the plate's children.
 * It then snaps the content back to the position recorded in Awake and schedules scrolling two
 * seconds later. At the end of each loop pass the plate's children are hidden, so repeats run
 * without them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GalroLio.GUI
{

    public class AboutText : MonoBehaviour
    {

        public RectTransform ScrollContent;
        public Transform StartPlate;
        private Vector3 _startPos;

        private void Awake()
        {
            _startPos = ScrollContent.localPosition;
        }
        public void Reset()
        {
            StartPlate.gameObject.GetComponent<LayoutElement>().preferredHeight = Screen.height / GetComponentInParent<CustomCanvasScaler>().ScaleFactor;
            ScrollContent.DOKill();
            ShowStartPlateContent();
            DOVirtual.DelayedCall(2, StartScrolling);
            ScrollContent.localPosition = _startPos;
        }
        private void StartScrolling()
        {
            // The target y is the start y plus the content height, at 0.01 s per unit. Content
            // 1500 high moves 1500 units in 15 s.
            ScrollContent.DOLocalMoveY(ScrollContent.rect.height + _startPos.y, ScrollContent.rect.height * 0.01f, false).SetEase(Ease.Linear).OnStepComplete(HideStartPlateContent).SetLoops(-1, LoopType.Restart);
        }

        private void HideStartPlateContent()
        {
            foreach (Transform child in StartPlate)
            {
                child.gameObject.SetActive(false);
            }
        }

        private void ShowStartPlateContent()
        {
            foreach (Transform child in StartPlate)
            {
                child.gameObject.SetActive(true);
            }
        }
    }
}
