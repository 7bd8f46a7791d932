/*
 * Shows a letter grade for a normalized value and plays a short pulse on a highlight image when
 * the value rises or falls. SetGrade maps the value onto the grade table, rebuilds layout for the
 * new text, and compares it with the last value to choose the grow or shrink animation.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class GradeWidget : MonoBehaviour
    {
        const float ANIMATION_DURATION = 1f;
        readonly string[] GRADES = new string[]{ "E", "E+", "D", "D+", "C", "C+", "B", "B+", "A", "A+", "AA", "AA+", "AAA" };

        [SerializeField] private TMP_Text _gradeText = default;
        [SerializeField] private RectTransform _gradeTextRt = default;
        [SerializeField] private RectTransform _widgetRt = default;
        [SerializeField] private Image _animatedEmelent = default;

        private float _currentGrade = 0f;
        
        public void SetGrade(float normalizedGradeValue)
        {
            // Lerp clamps the input to 0..1, so the index stays in 0..12; for example, 0.5 gives
            // 6.0, which selects "B".
            int gradeIndex = Mathf.RoundToInt(Mathf.Lerp(0, GRADES.Length - 1, normalizedGradeValue));
            _gradeText.text = GRADES[gradeIndex];
            LayoutRebuilder.ForceRebuildLayoutImmediate(_gradeTextRt);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_widgetRt);

            // Raw values are compared, not grade indexes, so a change too small to alter the
            // letter still animates, and an equal value plays nothing.
            if (_currentGrade > normalizedGradeValue)
            {
                PlayDecreaseAnimation();
            }
            else if (_currentGrade < normalizedGradeValue)
            {
                PlayIncreaseAnimation();
            }

            _currentGrade = normalizedGradeValue;
        }

        private void PlayIncreaseAnimation()
        {
            if(_animatedEmelent == null)
                return;

            _animatedEmelent.gameObject.SetActive(true);
            var rt = _animatedEmelent.GetComponent<RectTransform>();
            // Killing running tweens lets repeated calls restart the pulse from its start values
            // instead of stacking tweens.
            rt.DOKill();
            _animatedEmelent.DOKill();
            _animatedEmelent.color = new Color(1,1,1,1);
            _animatedEmelent.DOFade(0, ANIMATION_DURATION);
            rt.localScale = Vector3.one;
            // The scale tween runs on unscaled time and hides the image when done; the increase
            // pulse grows from 1 to 1.5, while the decrease pulse shrinks from 1.5 to 1.
            rt.DOScale(Vector3.one * 1.5f, ANIMATION_DURATION).SetUpdate(true).OnComplete(()=>
            {
                _animatedEmelent.gameObject.SetActive(false);
            });
        }

        private void PlayDecreaseAnimation()
        {
            if(_animatedEmelent == null)
                return;
                
            _animatedEmelent.gameObject.SetActive(true);
            var rt = _animatedEmelent.GetComponent<RectTransform>();
            rt.DOKill();
            _animatedEmelent.DOKill();
            _animatedEmelent.color = new Color(1,1,1,1);
            _animatedEmelent.DOFade(0, ANIMATION_DURATION);
            rt.localScale = Vector3.one * 1.5f;
            rt.DOScale(Vector3.one, ANIMATION_DURATION).SetUpdate(true).OnComplete(()=>
            {
                _animatedEmelent.gameObject.SetActive(false);
            });
        }
    }
}
