using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A tier trophy of a challenge: coloured once the tier is reached, black before.
    /// </summary>
    public class ChallengeTrophyItem : MonoBehaviour
    {
        [SerializeField] private Image _trophy;
        [SerializeField] private Sprite _trophySpriteBlack;
        [SerializeField] private Sprite _trophySpriteColored;

        public void SetState(bool reached)
        {
            _trophy.sprite = reached ? _trophySpriteColored : _trophySpriteBlack;
        }
    }
}
