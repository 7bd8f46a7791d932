using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Tabs and their pages: the page of the tab that is on is shown, the others are hidden. The
    /// tabs share a toggle group, so one tab is always on.
    /// </summary>
    public class GUITabBar : MonoBehaviour
    {
        [SerializeField] private GUIToggle[] _tabs;
        /// <summary>
        /// One page per tab, at the same index.
        /// </summary>
        [SerializeField] private GameObject[] _pages;
        [SerializeField] private GUIToggleGroup _group;

        /// <summary>
        /// Opens the first tab. Call once, because listeners are added on every call.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < _tabs.Length; i++)
            {
                GameObject page = _pages[i];
                _tabs[i].Group = _group;
                _tabs[i].onValueChanged.AddListener((bool on, GUIToggle.ToggleReason reason) => page.SetActive(on));
            }

            if (_tabs.Length > 0)
            {
                _tabs[0].isOn = true;
            }

            for (int i = 0; i < _tabs.Length; i++)
            {
                _pages[i].SetActive(_tabs[i].isOn);
            }
        }
    }
}
