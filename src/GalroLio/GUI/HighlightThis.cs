/*
 * Turns highlights on and off by tag across every live instance. A static list registers each
 * instance in Awake and drops it in OnDestroy. A static field holds the active tag, and
 * SwitchHighlightOn switches matching instances on and all others off. Each instance passes the
 * call to every IHighlightSwitcher found beneath it. An instance that wakes while its tag is
 * active switches itself on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace GalroLio.GUI
{
    public class HighlightThis : MonoBehaviour
    {
        private static List<HighlightThis> _allHighlighters = new List<HighlightThis>();
        /// <summary>
        /// Kept so that instances created later can catch up in Awake, and reset to empty by
        /// SwitchAllHighlightsOff.
        /// </summary>
        private static string _currentHighlightTag;

        [FormerlySerializedAs("_tag")]
        [SerializeField]
        private string _highlightTag;

        private IHighlightSwitcher[] _highlightSwitchers;

        public static void SwitchHighlightOn(string highlightTag)
        {
            _currentHighlightTag = highlightTag;

            for(int i=0; i<_allHighlighters.Count; i++)
            {
                if (_allHighlighters[i]._highlightTag == highlightTag)
                    _allHighlighters[i].SwitchOn();
                else
                    _allHighlighters[i].SwitchOff();
            }
        }

        public static void SwitchAllHighlightsOff()
        {
            _currentHighlightTag = string.Empty;
            for (int i=0; i< _allHighlighters.Count; i++)
            {
                _allHighlighters[i].SwitchOff();
            }
        }

        void Awake()
        {
            // Passing true also finds switchers on inactive children, such as a HighlightSetActive
            // object that starts disabled.
            _highlightSwitchers = gameObject.GetComponentsInChildren<IHighlightSwitcher>(true);
            _allHighlighters.Add(this);

            //Case if we load the current game with highlighting activated
            if (_highlightTag == _currentHighlightTag)
                SwitchOn();
        }

        void OnDestroy()
        {
            _allHighlighters.Remove(this);
        }

        void SwitchOn()
        {
            for(int i=0;i< _highlightSwitchers.Length; i++)
            {
                _highlightSwitchers[i].SwitchOn();
            }
        }

        void SwitchOff()
        {
            for (int i = 0; i < _highlightSwitchers.Length; i++)
            {
                _highlightSwitchers[i].SwitchOff();
            }
        }

        /// <summary>
        /// Only this instance is switched off, and the static tag stays set, so instances that wake
        /// later with the same tag still switch on.
        /// </summary>
        public void SwitchOffIfCurrent()
        {
            if (_currentHighlightTag == _highlightTag)
                SwitchOff();
        }
    }
}
