/*
 * Shows the state of one facility on the plot, matched by its byte ID. OpenView and CloseView swap
 * the interior and exterior objects and hide or show the doors. SetUnlocked switches the objects
 * that depend on unlocking and locks or unlocks the doors' automatic opening. AlwaysShowInside
 * makes CloseView do nothing, which keeps the interior shown.
 */
using UnityEngine;

namespace GalroLio
{
    public class FacilityRepresentation : MonoBehaviour
    {
        [SerializeField]
        private byte _buildingID = 0;

        [SerializeField]
        private GameObject _shownWhenOpen = null;
        [SerializeField]
        private GameObject _shownWhenClosed = null;

        [SerializeField]
        private GameObject[] _hiddenWhenUnlocked = null;
        [SerializeField]
        private GameObject[] _shownWhenUnlocked = null;
        [SerializeField]
        private FacilityDoorBase[] _doors = null;

        public bool IsUnlocked { get; private set; }

        public bool AlwaysShowInside = false;

        public byte ID { get { return _buildingID; } }

        public void OpenView()
        {
            // The open and closed objects are optional, but the door and unlock arrays are looped
            // over without null checks, so they must be assigned, even if only as empty arrays.
            if(_shownWhenClosed != null)
                _shownWhenClosed.SetActive(false);

            if (_shownWhenOpen != null)
                _shownWhenOpen.SetActive(true);

            for (int i = 0; i < _doors.Length; ++i)
            {
                // Back-side doors stay visible here because ignoreBackSideLocation is left false.
                _doors[i].SetVisible(false);
            }
        }

        public void CloseView()
        {
            if (AlwaysShowInside)
                return;
                
            if (_shownWhenClosed != null)
                _shownWhenClosed.SetActive(true);

            if (_shownWhenOpen != null)
                _shownWhenOpen.SetActive(false);

            for (int i = 0; i < _doors.Length; ++i)
            {
                _doors[i].SetVisible(true);
            }
        }

        public void SetUnlocked(bool unlocked)
        {
            for(int i = 0; i < _hiddenWhenUnlocked.Length; ++i)
            {
                _hiddenWhenUnlocked[i].SetActive(!unlocked);
            }

            for(int i = 0; i < _shownWhenUnlocked.Length; ++i)
            {
                _shownWhenUnlocked[i].SetActive(unlocked);
            }

            for (int i = 0; i < _doors.Length; ++i)
            {
                // A locked door skips its detection in Update, so the doors of a locked facility
                // do not open.
                _doors[i].SetLocked(!unlocked);
            }

            IsUnlocked = unlocked;
        }
    }
}
