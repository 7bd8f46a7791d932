/*
 * Fills the TextMeshProUGUI text and the StaticGUITooltip text on its object with the localized
 * string for one identifier. Awake caches whichever of the two components exist, and Start writes
 * the string from Localizer.Instance to each one found.
 */
using GalroLio.GUI;
using Sirenix.OdinInspector;
using TMPro;
using Utilities.Localization;
using UnityEngine;

[ScriptOrder(-100)]
public class LocalizeThis : MonoBehaviour
{
    /// <summary>
    /// Odin shows this error in the inspector while HasNoTextComponent returns true, and that check
    /// fetches the components itself.
    /// </summary>
    [InfoBox("No known text component to localize found on this gameobject!", InfoMessageType.Error, nameof(HasNoTextComponent))]
		[SerializeField] private string _stringIdentifier;

		private TextMeshProUGUI _textMeshPro;
    private StaticGUITooltip _guiTooltip;

    private void GetTextComponents()
    {
      _textMeshPro = GetComponent<TextMeshProUGUI>();
      _guiTooltip = GetComponent<StaticGUITooltip>();
    }

    private bool HasNoTextComponent() {
      GetTextComponents();
      return _textMeshPro == null && _guiTooltip == null;
    }

    private void SetTextToLocalizedString() {
      var localizedString = Localizer.Instance[_stringIdentifier];
      if (_textMeshPro != null) {
        _textMeshPro.text = localizedString;
      }

      if (_guiTooltip != null) {
        _guiTooltip.Text = localizedString;
      }
    }

    private void Awake()
    {
       GetTextComponents();
    }

    private void Start()
    {
	    SetTextToLocalizedString();
    }

    [Button(ButtonSizes.Small)]
    private void TestLocalizedString() {
		    // Components are fetched again because Awake may not have run in the editor.
		    GetTextComponents();
        SetTextToLocalizedString();
    }
}
