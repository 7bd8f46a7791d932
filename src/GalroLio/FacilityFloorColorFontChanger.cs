/*
 * Picks a readable label color for a facility area. Initialize starts a coroutine that looks for a
 * floor color provider every 0.1 seconds, for up to 20 tries or about 2 seconds. The label turns
 * dark on bright floors and white otherwise.
 */
using System.Collections;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio
{
    public class FacilityFloorColorFontChanger : MonoBehaviour
    {
        [SerializeField] 
        private TextMeshProUGUI _areaLabel;

        [SerializeField] 
        private UITheme _theme;

        private FacilityFloorColorProvider _floorProvider;

        private IEnumerator _searchCoroutine;
        private int _searchTimeOut = 20;
        
        public void Initialize()
        {
            // Only one search is ever started; later calls do nothing, even after the search has
            // ended.
            if (_searchCoroutine == null)
            {
                _searchCoroutine = SearchForFloorColor();
                StartCoroutine(_searchCoroutine);
            }
        }

        private IEnumerator SearchForFloorColor()
        {
            while (_floorProvider == null && _searchTimeOut > 0)
            {
                _searchTimeOut--;
                _floorProvider = FindObjectOfType<FacilityFloorColorProvider>();
                yield return new WaitForSeconds(.1f);
            }
            
            if (_floorProvider != null)
            {
                // A grayscale above 0.8 counts as light: a white floor (1.0) gets the dark theme
                // color, and mid gray (0.5) gets white. If no provider was found, the label color
                // is left as it is.
                _areaLabel.color = _floorProvider.FloorColor.grayscale > 0.8f ? _theme.Dark : _theme.White;
            }
        }
    }
}
