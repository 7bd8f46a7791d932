/*
 * Fills paired last-month and current-month value labels, colours each by sign, and sets a per-row
 * tendency indicator by comparing the two values. AnimateGroup slides and fades the whole group
 * with DOTween, hiding the tendencies first when animating in. ShowTendencies then reveals them
 * one after another. Both return an end time that callers can chain, and CancelAnimations kills
 * running tweens before a new animation starts.
 */
namespace GalroLio.GUI
{
	using System;
	using UnityEngine;
	using TMPro;
	using DG.Tweening;

	public class FinanceReportGroup : MonoBehaviour
	{
		[SerializeField] private RectTransform _rt;
		[SerializeField] private CanvasGroup _group;
		[SerializeField] private UITheme _theme;
		[SerializeField] private Entry[] _lastMonthEntries;
		[SerializeField] private Entry[] _currentMonthEntries;
		[SerializeField] private TendencyIndicator[] _tendencies;

		/// <summary>
		/// Mismatched lengths are only logged; the loop still walks lastMonthData and indexes the
		/// other three arrays with the same i.
		/// </summary>
		public void SetData(int[] lastMonthData, int[] thisMonthData)
		{
			if (lastMonthData.Length != thisMonthData.Length)
			{
				Debug.LogError("[FinanceReportGroup.SetData]: lenghts of last month's and this month's data do not match");
			}

			if (lastMonthData.Length != _lastMonthEntries.Length)
			{
				Debug.LogError("[FinanceReportGroup.SetData]: lenghts of last month's data and number of fields don't match");
			}

			if (thisMonthData.Length != _currentMonthEntries.Length)
			{
				Debug.LogError("[FinanceReportGroup.SetData]: lenghts of this month's data and number of fields don't match");
			}

			for (int i = 0; i < lastMonthData.Length; ++i)
			{
				_lastMonthEntries[i].SetValue(lastMonthData[i]);
				_lastMonthEntries[i].Text.color = lastMonthData[i] < 0 ?
					_theme.NegativeBalance :
					_theme.PositiveBalance;
				_currentMonthEntries[i].SetValue(thisMonthData[i]);
				_currentMonthEntries[i].Text.color = thisMonthData[i] < 0 ?
					_theme.NegativeBalance :
					_theme.PositiveBalance;

				// Null tendency slots are allowed, so rows without an indicator still get their
				// values.
				if (_tendencies[i] != null)
				{
					if (thisMonthData[i] < lastMonthData[i])
					{
						_tendencies[i].Tendency = TendencyIndicator.TendencyType.decrease;
					}
					else if (thisMonthData[i] > lastMonthData[i])
					{
						_tendencies[i].Tendency = TendencyIndicator.TendencyType.increase;
					}
					else
					{
						_tendencies[i].Tendency = TendencyIndicator.TendencyType.none;
					}
				}
			}
		}

		public void Hide()
		{
			_group.alpha = 0.0f;
		}

		/// <summary>
		/// Animating in starts 50 units left and transparent, then moves to x 0 and fades in;
		/// animating out goes from x 0 to 50 and fades out. SetUpdate(true) makes the tweens ignore
		/// Time.timeScale. Delay 0.2 with duration 0.5 returns 0.7.
		/// </summary>
		public float AnimateGroup(bool animateIn, float duration, float delay)
		{
			CancelAnimations();

			if (animateIn)
			{
				HideAllTendencies();
			}

			_rt.anchoredPosition = new Vector2(!animateIn ? 0.0f : -50.0f, _rt.anchoredPosition.y);
			_rt.DOAnchorPosX(!animateIn ? 50.0f : 0.0f, duration).SetUpdate(true).SetDelay(delay);
			_group.alpha = !animateIn ? 1.0f : 0.0f;
			_group.DOFade(!animateIn ? 0.0f : 1.0f, duration).SetUpdate(true).SetDelay(delay);

			return delay + duration;
		}

		public void CancelAnimations()
		{
			_rt.DOKill();
			_group.DOKill();
			for (int i = 0; i < _tendencies.Length; ++i)
			{
				if (_tendencies[i] != null)
				{
					_tendencies[i].CancelAnimations();
				}
			}
		}

		public float ShowTendencies(float duration, float delay)
		{
			float _delay = delay;

			for (int i = 0; i < _tendencies.Length; ++i)
			{
				if (_tendencies[i] == null)
				{
					continue;
				}

				_tendencies[i].ShowTendency(duration, _delay);
				// Each indicator starts 30% of a duration after the previous one, so duration 1,
				// delay 0 and three indicators start at 0, 0.3 and 0.6, and 0.9 is returned.
				_delay += duration * 0.3f;
			}

			return _delay;
		}

		private void HideAllTendencies()
		{
			for (int i = 0; i < _tendencies.Length; ++i)
			{
				if (_tendencies[i] != null)
				{
					_tendencies[i].Hide();
				}
			}
		}

		[Serializable]
		public struct Entry
		{
			public TMP_Text Text;
			public string Suffix;

			/// <summary>
			/// An empty Suffix uses the monetary format; otherwise the plain integer is followed by
			/// the suffix, so 12 with "%" gives "12%".
			/// </summary>
			public void SetValue(int value)
			{
				if (Suffix.Length == 0)
				{
					Text.text = value.ToMonetaryString();
				}
				else
				{
					Text.text = string.Format("{0}{1}", value.ToString(), Suffix);
				}
			}
		}
	}
}
