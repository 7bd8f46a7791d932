/*
 * Ticker that hands its serialized _news text to the inherited SetNews once, when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace GalroLio.GUI
{
    public class NewsRoomTicker : MainMenu_Newsticker 
    {
        #region SERIALIZE_FIELDS

        [SerializeField] string _news;
        #endregion

        #region PUBLIC_VOIDS

		void Start () 
		{
            SetNews(_news);
		}

        #endregion
    }
}
