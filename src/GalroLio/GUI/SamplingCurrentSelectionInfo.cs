/*
 * Shows the module currently picked in the sampling panel: its icon, name and sampling-data
 * yields, in the same "+amount sprite" format as the module list rows.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text;
using GalroLio.Assets;

namespace GalroLio.GUI
{
#pragma warning disable CS0414, CS0169, CS0618
    public class SamplingCurrentSelectionInfo : MonoBehaviour
    {
        [SerializeField] private Image _moduleIcon;
        [SerializeField] private TMP_Text _moduleNameLabel;
        [SerializeField] private TMP_Text _dataYieldLabel;
        [SerializeField] private GameObject _dataYieldBackground;
        [SerializeField] private UITheme _theme;

        /// <summary>
        /// A null module clears the labels and hides the data yield background; otherwise the
        /// panel shows the given module.
        /// </summary>
        public void SetToModule(Module module)
        {
            // The icon keeps its previous sprite and tint here; only the labels are cleared and
            // the yield background hidden.
            if (module == null)
            {
                _dataYieldBackground.SetActive(false);
                _moduleNameLabel.text = string.Empty;
                _dataYieldLabel.text = string.Empty;
                return;
            }

            // A white tint shows the sprite with its own colours.
            _moduleIcon.color = Color.white;
            _moduleIcon.sprite = module.Icon;
            _moduleNameLabel.text = module.Name;

            _dataYieldBackground.SetActive(module != null);

            // Each yield becomes "+amount" followed by a TextMeshPro sprite tag for its data type,
            // separated by spaces.
            StringBuilder yieldAmounts = new StringBuilder();
            for (int i = 0; i < module.SamplingDataYield.Length; i++)
            {
                yieldAmounts.AppendFormat("+{0} <sprite=\"{1}\" name=\"{2}\"> ",
                    module.SamplingDataYield[i].Amount,
                    module.SamplingDataYield[i].Type.SpriteSheet.name,
                    module.SamplingDataYield[i].Type.SpriteSheetEntry);
            }

            _dataYieldLabel.text = yieldAmounts.ToString();
        }
    }
}
