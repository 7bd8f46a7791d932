using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// One row of a savegame list: the savegame's name and save time, a button that selects it
    /// and one that asks to delete it.
    /// </summary>
    public class SavegameItem : MonoBehaviour
    {
        public GUIButton Button;
        public GUIButton DeleteButton;
        public TextMeshProUGUI Text;
        public Image background;

        /// <summary>
        /// The savegame's file name as the backend lists it.
        /// </summary>
        public string Savefilename;
    }
}
