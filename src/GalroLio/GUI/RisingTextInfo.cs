/*
 * Shows a text label pinned to a world position that rises and fades out, then raises Finished.
 * Call WithWorldPosition and WithText before Rise, because Rise relies on the text component that
 * WithText caches. DoLateUpdate must be called every frame to keep the label on its world
 * position.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Misc)]
    public class RisingTextInfo : MonoBehaviour
    {
        GUIWorldPos _worldPos;
        TMP_Text _text;
        [SerializeField] GameObject _contents;
        RectTransform _rt;

        public event Action<RisingTextInfo> Finished;

        public RisingTextInfo() { }

        public RisingTextInfo WithWorldPosition(Vector3 position, Camera mainCamera)
        {
            _worldPos = GetComponent<GUIWorldPos>();
            _worldPos.Initialize(position, null, mainCamera);

            return this;
        }

        public void SetColor(Color color)
        {
            _contents.GetComponent<TMP_Text>().color = color;
        }

        public RisingTextInfo WithText(string text)
        {
            _text = _contents.GetComponent<TMP_Text>();
            _text.text = text;

            return this;
        }

        public void Rise(float toHeight, float duration)
        {
            _rt = _contents.GetComponent<RectTransform>();
            _rt.anchoredPosition = Vector2.zero;
            // The label restarts from an anchored position of zero, and Finished fires only when
            // the rise ends, not when the fade ends.
            _rt.DOAnchorPosY(toHeight, duration).OnComplete(() =>
            {
                Finished?.Invoke(this);
            });

            _text.alpha = 1;
            // The InExpo ease keeps the text almost fully opaque until near the end of the
            // duration.
            _text.DOFade(0, duration).SetEase(Ease.InExpo);
        }

        public void DoLateUpdate()
        {
            if(_worldPos != null)
            {
                _worldPos.DoLateUpdate();
            }
        }

        private void OnDisable()
        {
            // Disabling the object drops all Finished subscribers, so a reused instance starts
            // with none.
            Finished = null;
        }
    }
}
