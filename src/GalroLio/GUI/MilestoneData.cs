/*
 * A serializable container for one milestone's title, goal, rewards and the texts, portraits and
 * highlights of its messages.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    [System.Serializable]
    public class MilestoneData
    {
        public string Title;
        public Goal Goal;
        public string[] MessageTexts;
        public Reward[] Rewards;
        public Sprite[] MessagePortraits;
        public string[] MessageHighlights;
        
        public MilestoneData()
        {
        }
    }
}
