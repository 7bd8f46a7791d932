/*
 * Label for one pie chart sample that shows its name and its value, formatted with dataFormat plus
 * a suffix. The value is tinted with a brightened sample colour.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace GalroLio.GUI {
  public class PieChartDataInfo : MonoBehaviour {
    [SerializeField] private TMP_Text _title  = null;
    [SerializeField] private TMP_Text _data    = null;
    [SerializeField] private string _suffix;

    [Header("RectTransform References")]
    [SerializeField] private RectTransform _rt = null;
    [SerializeField] private RectTransform _titleRt = null;
    [SerializeField] private RectTransform _dataRt = null;

    public RectTransform Rt => _rt;

    public void SetDataInfo(PieChartData.DataSample data, string dataFormat = "0") {
      _title.text = data.Name;
      _data.text = $"{data.Value.ToString(dataFormat)}{_suffix}";
      _data.color = data.Color*1.7f;

      // Layouts are rebuilt from the inside out, data and title before the container, so the
      // container's size reflects the new text at once.
      LayoutRebuilder.ForceRebuildLayoutImmediate(_dataRt);
      LayoutRebuilder.ForceRebuildLayoutImmediate(_titleRt);
      LayoutRebuilder.ForceRebuildLayoutImmediate(_rt);
    }
  }

}
