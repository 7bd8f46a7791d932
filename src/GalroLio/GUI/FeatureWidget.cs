/*
 * Displays one feature as a name, an icon, a numeric text and a set of stacked fill bars. SetData
 * or SetDataWithoutRanges first applies drawback colours, then stores the feature, then assigns
 * the range and finally the value through private setters. The order matters: the setters read
 * _isDrawback, and the value setter divides by the stored range. In range-only mode the range
 * setter drives the text and the bar. Otherwise the value setter does, splitting the value across
 * fill, overflow and negative bars and triggering the increase or decrease effects.
 */
using System;
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
	[RequireComponent(typeof(ProvidedGUITooltip))]
	public class FeatureWidget : MonoBehaviour, ProvidedGUITooltip.ITooltipProvider
    {

		[SerializeField] TextMeshProUGUI _featureText = null;

		[SerializeField] UITheme _theme = null;

		[SerializeField] Image _icon = null;

		[SerializeField] TMP_Text _valueText = null;

		[Header("Display Settings")]
		[SerializeField] bool _isDrawback = false;

		[SerializeField] bool _displayRangeOnly = false;

		[SerializeField] bool _showRangeInText = false;

		[Header("Bar Elements")]
		[SerializeField] Image _relevantBar = null;

		[SerializeField] Image _fillBar = null;

		[SerializeField] Image _negativeBar = null;

		[SerializeField] Image _overflowBar = null;

		[Header("Other Elements")]
		[SerializeField] GameObject _mandatoryMarker = null;

		[SerializeField] GameObject _increaseEffect = null;

		[SerializeField] GameObject _decreaseEffect = null;

		FeatureState _feature;

		/// <summary>
		/// Bar scale: a value of 100 fills a bar completely, and the text shows value / 10, so 100
		/// reads "10.0".
		/// </summary>
		const float MAX_ABSOLUTE_VALUE = 100;

		public void SetDisplayRangeOnly(bool rangeOnly)
		{
			_displayRangeOnly = rangeOnly;
		}

		/// <summary>
		/// Read from the marker's visibility, so without a marker this is always false and setting
		/// it has no effect.
		/// </summary>
		public bool IsMandatory
		{
			get { return _mandatoryMarker != null && _mandatoryMarker.activeSelf; }
			set
			{
				if (_mandatoryMarker != null)
				{
					_mandatoryMarker.SetActive(value);
				}
			}
		}

		[Header("For Editor Testing Only")]
		public bool TestWithoutRangeIndicators;
		[Range(-100, 100)] public sbyte TestValue;
		[Range(-1, 100)] public sbyte TestMinValue;
		public string TestLabel;

        /// <summary>
        /// Runs in the editor when inspector values change and previews the widget with the Test
        /// fields, reusing the icon's current sprite.
        /// </summary>
        void OnValidate()
		{
			FeatureState testState = new FeatureState();
			testState.Feature = new Feature { Symbol = _icon.sprite, Name = TestLabel };
			testState.BlueprintValue = (sbyte)(TestValue);
			testState.ProductTypeValue = (sbyte)(TestMinValue);
			if (TestWithoutRangeIndicators)
			{
				SetDataWithoutRanges(testState, _isDrawback);
			}
			else
			{
				SetData(testState, _isDrawback);
			}
		}

		/// <summary>
		/// Registers this widget as the tooltip source; _theme must be assigned whenever
		/// _featureText is set.
		/// </summary>
		public void Initialize()
		{
            GetComponent<ProvidedGUITooltip>().SetTooltipProvider(this);
			if (_featureText != null)
			{
				_featureText.color = _theme.Dark;
			}
		}

		/// <summary>
		/// Uses a fixed range of 100 for benefits and 0 for drawbacks. With a range of 0, any
		/// positive value overflows; for example, value 30 gives fill 1 and overflow 30 / 100 =
		/// 0.3.
		/// </summary>
		public void SetDataWithoutRanges(FeatureState feature, bool isDrawback)
		{
			if (feature.Feature == null)
			{
				return;
			}

			gameObject.SetActive(true);

			SetDrawback(isDrawback);

			_feature = feature;

			if (_featureText != null)
			{
				_featureText.text = _feature.Feature.Name;
			}
			_icon.sprite = _feature.Feature.Symbol;
			_rangeAccess = !isDrawback ? 100 : 0;

			_valueAccess = feature.BlueprintValue;
		}

		/// <summary>
		/// Returns without changes when the state has no Feature, leaving the widget in its
		/// previous visibility and data.
		/// </summary>
		public void SetData(FeatureState feature, bool isDrawback = false)
		{
			if (feature.Feature == null)
			{
				return;
			}

			gameObject.SetActive(true);

			SetDrawback(isDrawback);

			_feature = feature;

			if (_featureText != null)
			{
				_featureText.text = _feature.Feature.Name;
			}
			_icon.sprite = _feature.Feature.Symbol;

			// The range must be set before the value, because the value setter computes its bar
			// ratio and text from _range.
			_rangeAccess = feature.ProductTypeValue;

			_valueAccess = feature.BlueprintValue;
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Must run before the range and value setters, since both choose colours and fill
		/// directions from _isDrawback.
		/// </summary>
		void SetDrawback(bool isDrawback)
		{
			_isDrawback = isDrawback;

			_relevantBar.color = !isDrawback ? _theme.Highlight.WithAlpha(0.26f) : _theme.Accent.WithAlpha(0.25f);
			_valueText.color = !isDrawback ? _theme.Highlight : _theme.Selection;
			_fillBar.color = !isDrawback ? _theme.Highlight : _theme.Accent.WithAlpha(0.5f);
			// Bars fill from the left except for drawbacks in range-only mode, which fill from the
			// right and use 1 - range / 100.
			_fillBar.fillOrigin = !_displayRangeOnly ? onLeftSide : !_isDrawback ? onLeftSide : onRightSide;
			_negativeBar.color = !isDrawback ? _theme.Warning : _theme.Okay;
			_overflowBar.color = !isDrawback ? _theme.Warning : _theme.Accent;
		}

		const int onLeftSide = 0;
		const int onRightSide = 1;

		int _range = 0;
		/// <summary>
		/// Always stores the range but writes text and fill only in range-only mode. For example,
		/// range 75 gives "7.5/10.0" and fill 0.75, or 0.25 for a drawback.
		/// </summary>
		int _rangeAccess
		{
			set
			{
				_range = value;
				if (_displayRangeOnly)
				{
					if (_showRangeInText)
					{
						_valueText.text = (value / 10.0f).ToString("0.0");
					}
					else
					{
						// "<alpha=#88>" is a TextMeshPro rich-text tag that dims the "/10.0" part.
						_valueText.text = (value / 10.0f).ToString("0.0") + "<alpha=#88>/" + (10.0f).ToString("0.0");
					}

					if (_isDrawback)
					{
						_fillBar.fillAmount = 1.0f - (_range) / MAX_ABSOLUTE_VALUE;
					}
					else
					{
						_fillBar.fillAmount = (_range) / MAX_ABSOLUTE_VALUE;
					}
				}
			}
		}

		int _value = 0;
		/// <summary>
		/// Keeps the previous value to decide which change effect to show. In range-only mode the
		/// value is stored but nothing is redrawn.
		/// </summary>
		int _valueAccess
		{
			set
			{
				int oldValue = _value;
				_value = value;
				if (!_displayRangeOnly)
				{
					// Negative values use Warning for benefits and Okay for drawbacks.
					// Non-negative values use Highlight for benefits and Selection for drawbacks.
					_valueText.color = !_isDrawback ? value < 0.0f ? _theme.Warning : _theme.Highlight : value < 0.0f ? _theme.Okay : _theme.Selection;
					if (_showRangeInText)
					{
						_valueText.text = (value / 10.0f).ToString("0.0");
					}
					else
					{
						_valueText.text = (value / 10.0f).ToString("0.0") + "<alpha=#88>/" + (_range / 10.0f).ToString("0.0");
					}


					// Example with range 60: value 30 gives fill 0.5; value 80 gives fill 1 and
					// overflow (80 - 60) / (100 - 60) = 0.5; value -20 gives a negative bar of
					// 0.2.
					if (value >= 0.0f)
					{
						if (value <= _range)
						{
							_fillBar.fillAmount = (float)value / (float)_range;
							_negativeBar.fillAmount = 0.0f;
							_overflowBar.fillAmount = 0.0f;
						}
						else
						{
							_fillBar.fillAmount = 1.0f;
							_negativeBar.fillAmount = 0.0f;
							_overflowBar.fillAmount = (value - _range) / (MAX_ABSOLUTE_VALUE - _range);
						}
					}
					else
					{
						_fillBar.fillAmount = 0.0f;
						_negativeBar.fillAmount = Mathf.Abs(value) / MAX_ABSOLUTE_VALUE;
						_overflowBar.fillAmount = 0.0f;
					}

					// For drawbacks, a falling value counts as an improvement and shows the
					// increase effect. An unchanged value shows neither effect, and this class
					// only ever activates the effects.
					if (!_isDrawback)
					{
						if (_value > oldValue && _increaseEffect != null)
						{
							_increaseEffect.SetActive(true);
						}
						else if (_value < oldValue && _decreaseEffect != null)
						{
							_decreaseEffect.SetActive(true);
						}
					}
					else
					{
						if (_value < oldValue && _increaseEffect != null)
						{
							_increaseEffect.SetActive(true);
						}
						else if (_value > oldValue && _decreaseEffect != null)
						{
							_decreaseEffect.SetActive(true);
						}
					}
				}
			}
		}


		/// <summary>
		/// Relies on _feature having been set by SetData or SetDataWithoutRanges.
		/// </summary>
		string ProvidedGUITooltip.ITooltipProvider.GetTooltip()
		{
			return AssetUtility.GetFeatureTooltip(_feature.Feature, IsMandatory);
		}
    }
}
