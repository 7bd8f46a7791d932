/*
 * Shows a level's title and a row of trophy slots, each using either the completed sprite or the
 * to-do sprite, and rebuilds the layout after a title change so it fits the new text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio
{
    public class CampaignMap_LevelInfoPanel : MonoBehaviour
    {
        [SerializeField]
        private Image[] _trophies;
        [SerializeField]
        private TextMeshProUGUI _levelNameLabel;
        [SerializeField]
        private Sprite _trophyCompleted;
        [SerializeField]
        private Sprite _trophyTodo;
        [SerializeField]
        private RectTransform _layoutRt;

        public void SetTrophies(int numberOfCompletedTrophies)
        {
			for (int i = 0; i < _trophies.Length; i++)
			{
				// Slots below the count are completed: with 3 slots and a count of 2, slots 0 and
				// 1 are completed and slot 2 is to-do; a count of 0 gives all to-do, and a count
				// above the slot count gives all completed.
				_trophies[i].sprite = (i >= numberOfCompletedTrophies) ? _trophyTodo : _trophyCompleted;
			}
        }
        
        public void SetTitle(string title)
        {
            _levelNameLabel.text = title;
            // Recomputes the layout at once instead of waiting for the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_layoutRt);
        }
    }
}
