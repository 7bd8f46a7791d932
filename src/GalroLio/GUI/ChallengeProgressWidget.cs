using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// The challenge's metric in the details flyout: what is measured, the three tiers with their
    /// trophies, the reached value and a bar filled towards the third tier.
    /// </summary>
    public class ChallengeProgressWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _metricDescription;
        [SerializeField] private TextMeshProUGUI _currentValue;
        [SerializeField] private Image _progressBar;
        [SerializeField] private TextMeshProUGUI[] _tierLabels = new TextMeshProUGUI[3];
        [SerializeField] private ChallengeTrophyItem[] _tierTrophies = new ChallengeTrophyItem[3];

        /// <summary>
        /// Lower is better (e.g. a throughput time). The backend then sends the distance below
        /// the first tier as progress, as ChallengeMainBar reads it.
        /// </summary>
        public bool Reverse = false;

        /// <summary>
        /// No tier reached and an empty bar until the first progress arrives.
        /// </summary>
        public void Initialize()
        {
            foreach (ChallengeTrophyItem trophy in _tierTrophies)
            {
                trophy.SetState(false);
            }
            _progressBar.fillAmount = 0f;
            _currentValue.text = string.Empty;
        }

        /// <summary>
        /// One label per tier, in tier order.
        /// </summary>
        public void SetTierLabels(string[] tierLabels)
        {
            for (int i = 0; i < _tierLabels.Length; i++)
            {
                _tierLabels[i].text = tierLabels[i];
            }
        }

        public void SetMetricDescription(string description)
        {
            _metricDescription.text = description;
        }

        public void UpdateProgress(engineflats.ProgressState progress, string unit)
        {
            float value = Reverse ? progress.Tiers(0) - progress.CurrentProgress : progress.CurrentProgress;

            for (int i = 0; i < _tierTrophies.Length; i++)
            {
                _tierTrophies[i].SetState(Reverse ? value < progress.Tiers(i) : value >= progress.Tiers(i));
            }

            // Reverse: empty at the first tier, full at the third (e.g. tiers 100, 60, 30 and a
            // value of 45 fill 0.786).
            _progressBar.fillAmount = Reverse
                ? 1f - Mathf.InverseLerp(progress.Tiers(2), progress.Tiers(0), value)
                : Mathf.Clamp01(value / progress.Tiers(2));

            _currentValue.text = string.Format("{0} {1}", value.ToSpaceSeparatedValue(), unit);
        }
    }
}
