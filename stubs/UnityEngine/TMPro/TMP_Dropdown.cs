// Stand-in for TextMeshPro's TMP_Dropdown (namespace TMPro): the option list is kept; nothing is shown.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            [SerializeField] private Sprite m_Image;

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }
    }
}
