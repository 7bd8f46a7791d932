/*
 * Fills the chart's hover info. The x text shows the first group's x at the sample index, with the
 * horizontal scale's prefix and suffix. Each text slot shows its group's localized title and y
 * value with the vertical affixes. Slot visibility follows the group's active state, and groups
 * beyond the number of slots are ignored.
 */
using TMPro;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class LineChartDataInfo : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _xScaleText;

        [SerializeField]
        private TMP_Text[] _dataTexts;

        public void UpdateDataInfo(LineChartContainer.ChartGroup[] chartGroups, LineChartScale horizontalScale, LineChartScale verticalScale, int sampleIndex)
        {
            if (chartGroups.Length == 0)
            {
                return;
            }

            // Every group must have a sample at sampleIndex, since each one is indexed without a
            // bounds check.
            _xScaleText.text = string.Format("{0}{1}{2}", horizontalScale.Prefix, chartGroups[0].Data.Samples[sampleIndex].x, horizontalScale.Suffix);

            for (int i = 0; i < chartGroups.Length; i++)
            {
                if (i >= _dataTexts.Length)
                {
                    break;
                }

                // SetActive is called only when the slot's state differs from its group's.
                if (_dataTexts[i].gameObject.activeSelf != chartGroups[i].IsActive)
                {
                    _dataTexts[i].gameObject.SetActive(chartGroups[i].IsActive);
                }

                if (!chartGroups[i].IsActive)
                {
                    continue;
                }

                // Produces the title, a line break, then prefix, y value and suffix, for example
                // "Title:\n$12.5".
                _dataTexts[i].text = string.Format("{0}:\n{1}{2}{3}", Localizer.Instance[chartGroups[i].ChartTitle], verticalScale.Prefix, chartGroups[i].Data.Samples[sampleIndex].y, verticalScale.Suffix);
            }
        }
    }
}
