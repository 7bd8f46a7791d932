/*
 * Holds one entry of the milestone message log, with its text and portrait sprite set from
 * outside.
 */
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class MilestoneLogBubble : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _messageText;
        [SerializeField] private Image _portrait;

        public void SetBubbleMessage(string message)
        {
            _messageText.text = message;
        }

        public void SetPortrait(Sprite portrait)
        {
            _portrait.sprite = portrait;
        }
    }
}
