/*
 * Fills and positions a tooltip that describes a success token: headline, description, goal tiers
 * with point rewards and metric thresholds, a cadence label and a progress bar. Initialize caches
 * the mouse input and the RectTransforms of the tooltip and its parent. DoUpdate moves the tooltip
 * to the cursor and is meant to be called repeatedly. ShowTooltipForToken rewrites all content and
 * forces a layout rebuild so the tooltip resizes at once. Initialize must run first, because both
 * other methods use the cached references.
 */
namespace GalroLio.GUI
{
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utilities.Localization;

    public class SuccessTokenTooltip : MonoBehaviour
    {
        /// <summary>
        /// Added to the cursor's local position, so the tooltip sits beside the pointer rather than
        /// under it.
        /// </summary>
        [SerializeField]
        private Vector2 _positionOffset;

        [SerializeField]
        private TextMeshProUGUI _headlineText;

        [SerializeField]
        private TextMeshProUGUI _descriptionText;

        [SerializeField]
        private TextMeshProUGUI _cadenceText;

        [SerializeField]
        private TextMeshProUGUI _goalValuesLabel;

        /// <summary>
        /// _goals, _goalValues and _goalSuccessPoints are parallel arrays indexed by goal tier, so
        /// the last two need at least as many entries as _goals.
        /// </summary>
        [SerializeField]
        private GameObject[] _goals;

        [SerializeField]
        private TextMeshProUGUI[] _goalValues;

        [SerializeField]
        private TextMeshProUGUI[] _goalSuccessPoints;

        [SerializeField, Header("Progress")]
        private GameObject _progressSection;

        [SerializeField]
        private RectTransform _progressMarker;

        [SerializeField]
        private Image _progress;

        [SerializeField]
        private TMP_Text _progressValue;

        [SerializeField]
        private TMP_Text _progressMinValue;

        [SerializeField]
        private TMP_Text _progressMaxValue;

        private MouseInput _mouseInput;
        private RectTransform _rt;
        private RectTransform _parentRt;

        public void Initialize(MouseInput mouseInput)
        {
            _mouseInput = mouseInput;
            _rt = GetComponent<RectTransform>();
            _parentRt = transform.parent.GetComponent<RectTransform>();
        }

        public void DoUpdate()
        {
            Vector2 v;
            // The null camera suits a screen-space overlay canvas; if the point cannot be mapped,
            // the tooltip keeps its last position.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(this._parentRt, _mouseInput.Position.Current.Screen, null, out v))
            {
                this._rt.localPosition = v + _positionOffset;
            }
        }

        public void ShowTooltipForToken(SuccessToken tokenItem)
        {
            // An empty parameter array is passed to TextParser as null.
            var replacementParams = tokenItem.TokenData.ReplacementParams.Length > 0 ? tokenItem.TokenData.ReplacementParams : null;

            this._headlineText.text = TextParser.ParseText(tokenItem.TokenData.Title, replacementParams);
            this._descriptionText.text = TextParser.ParseText(tokenItem.TokenData.Description, replacementParams);

            // A goal row is shown only if the token has a points entry for that tier, and its
            // metric value only if Metrics also has that index; with 3 rows, 2 points and 1
            // metric, rows 0 and 1 show, and only row 0 has a value.
            for (int i = 0; i < _goals.Length; i++)
            {
                _goals[i].SetActive(i < tokenItem.TokenData.Points.Length);
                if (_goals[i].activeSelf)
                {
                    _goalSuccessPoints[i].text = string.Format("{0} <sprite=\"icons_common\" name=\"successC\">", tokenItem.TokenData.Points[i]);
                    _goalValues[i].gameObject.SetActive(i < tokenItem.TokenData.Metrics.Length);

                    if (_goalValues[i].gameObject.activeSelf)
                    {
                        _goalValues[i].text = string.Format("{0} {1}", tokenItem.TokenData.Metrics[i].ToShortenedBigValueString(), tokenItem.TokenData.MetricUnit);
                    }
                }
            }

            // The marker width is MetricProgress times 40, so a MetricProgress of 2.5 gives a
            // width of 100 while the height is kept.
            _progressMarker.sizeDelta = new Vector3(tokenItem.MetricProgress * 40, _progressMarker.sizeDelta.y);

            this._goalValuesLabel.text = TextParser.ParseText(tokenItem.TokenData.MetricTitle, replacementParams);
            // Any cadence other than monthly is shown with the permanent label.
            switch (tokenItem.TokenData.CadenceType)
            {
                case SuccessTokenDataManifest.SuccessTokenManifest.EnumCadenceType.monthly:
                    this._cadenceText.text = Localizer.Instance["STOK_Updated_Monthly"];
                    break;
                case SuccessTokenDataManifest.SuccessTokenManifest.EnumCadenceType.permanent:
                    this._cadenceText.text = Localizer.Instance["STOK_permanent"];
                    break;
                default:
                    this._cadenceText.text = Localizer.Instance["STOK_permanent"];
                    break;
            }

            _progressMinValue.text = string.Format("{0} {1}", tokenItem.MinProgressValue.ToShortenedBigValueString(), tokenItem.TokenData.MetricUnit);
            _progressMaxValue.text = string.Format("{0} {1}", tokenItem.MaxProgressValue.ToShortenedBigValueString(), tokenItem.TokenData.MetricUnit);
            _progress.fillAmount = tokenItem.Progress;
            // The shown value is interpolated by Progress between min and max: min 100, max 500
            // and Progress 0.25 give 200. Mathf.Lerp clamps Progress to the range 0 to 1.
            _progressValue.text = Mathf.RoundToInt(Mathf.Lerp(tokenItem.MinProgressValue, tokenItem.MaxProgressValue, tokenItem.Progress)).ToShortenedBigValueString();

            // The progress section is hidden unless the range exceeds 1, so min 5 and max 6 hide
            // it.
            _progressSection.SetActive(tokenItem.MaxProgressValue - tokenItem.MinProgressValue > 1);
            // Rebuilds immediately so the tooltip's size matches the new text in this same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rt);
        }
    }
}
