/*
 * On Awake, sets the required TextMeshProUGUI font for the current language and font category. For
 * outlined text, it also sets the matching shared material.
 */
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;

namespace Utilities.Localization {
[RequireComponent(typeof(TextMeshProUGUI))]
public class FontLocalization : MonoBehaviour
{
    [SerializeField] private FontCategories _fontCategory;

    [SerializeField] private bool _isOutlinedFont;

    private void Awake()
    {
      TextMeshProUGUI component = this.GetComponent<TextMeshProUGUI>();
      component.font = FontManager.GetFont(Localizer.Instance.CurrentLanguage, this._fontCategory);
      if (!_isOutlinedFont) return;
      component.fontSharedMaterial = FontManager.GetOutlinedMaterial(Localizer.Instance.CurrentLanguage, this._fontCategory);
    }
  }
}
