/*
 * Applies a company name, logo and backing shape, each with its own tint colour, to three
 * serialized UI components; SetBranding overwrites all six values in one call.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class CompanyNameplate : MonoBehaviour
{
	[SerializeField] Image _shape;
	[SerializeField] Image _logo;
	[SerializeField] TextMeshProUGUI _label;

	public void SetBranding(string pName, Color pTextColor, Sprite pLogo, Color pLogoColor, Sprite pShape, Color pShapeColor)
	{
		_label.text = pName;
		_label.color = pTextColor;
		_logo.sprite = pLogo;
		_logo.color = pLogoColor;
		_shape.sprite = pShape;
		_shape.color = pShapeColor;
	}
}
