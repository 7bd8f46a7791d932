/*
 * Keeps a sort-direction flag and shows it through an icon: assigning SortAscending stores the
 * value and swaps the Image sprite between the two assigned sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class GUIToggle_TableSort : MonoBehaviour
    {
        /* ---------- INSPECTOR ------------------------------------------------*/
        [Header("Table Sort")]
        [SerializeField] private Image _icon;

        [SerializeField] private Sprite _spriteAscending;
        [SerializeField] private Sprite _spriteDescending;

        /* ---------- FIELDS ---------------------------------------------------*/
        private          bool sortAscending = true;

        /* ---------- PROPERTIES -----------------------------------------------*/
        public bool SortAscending
        {
            get => sortAscending;
            // The icon changes only in this setter, so the starting value of true has no matching
            // sprite until SortAscending is first assigned.
            set
            {
                sortAscending = value;
                _icon.sprite = sortAscending == false
                                   ? _spriteDescending
                                   : _spriteAscending;
            }
        }
    }
}
