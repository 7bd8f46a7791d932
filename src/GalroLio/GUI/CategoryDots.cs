using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A row of dots, one per page, with the dot of the current page highlighted.
    /// </summary>
    public class CategoryDots : MonoBehaviour
    {
        [SerializeField] private Image[] _dots;
        [SerializeField] private Color _activeColor = Color.white;
        [SerializeField] private Color _inactiveColor = new Color(1f, 1f, 1f, 0.3f);

        private int _index;

        /// <summary>
        /// The page shown; an index outside the dots leaves every dot inactive.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;

                for (int i = 0; i < _dots.Length; i++)
                {
                    _dots[i].color = i == _index ? _activeColor : _inactiveColor;
                }
            }
        }
    }
}
