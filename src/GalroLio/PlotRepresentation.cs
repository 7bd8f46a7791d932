/*
 * Holds the plot's facilities and finds them by ID. ShowFacilityInsides opens the matching
 * facility and closes all the others. AlwaysShowFacilityInsides sets a facility's always-show flag
 * and updates its view.
 */
using UnityEngine;

namespace GalroLio
{
    public class PlotRepresentation : MonoBehaviour
    {
        [SerializeField]
        private FacilityRepresentation[] _facilities = null;

        public FacilityRepresentation GetFacility(byte buildingIndex)
        {
            // A linear search that returns the first facility with a matching ID, or null if none
            // matches, as for an unknown index.
            for(int i = 0; i < _facilities.Length; ++i)
            {
                if(_facilities[i].ID == buildingIndex)
                {
                    return _facilities[i];
                }
            }

            return null;
        }

        public void ShowFacilityInsides(byte buildingIndex)
        {
            for (int i = 0; i < _facilities.Length; ++i)
            {
                if (_facilities[i].ID == buildingIndex)
                {
                    _facilities[i].OpenView();
                }
                else
                {
                    // A facility with AlwaysShowInside ignores this call and stays open.
                    _facilities[i].CloseView();
                }
            }
        }

        public void AlwaysShowFacilityInsides(byte buildingIndex, bool alwaysShow, byte currentIndex)
        {
            var facRep = GetFacility(buildingIndex);
            if (facRep != null)
            {
                facRep.AlwaysShowInside = alwaysShow;
                if (alwaysShow)
                    facRep.OpenView();
                else if (currentIndex != buildingIndex)
                    facRep.CloseView();
            }
        }
    }
}
