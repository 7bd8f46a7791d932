/*
 * Shows one carousel entry at a time, switching with left and right buttons that wrap around at
 * both ends. It sets the label to the entry's localized name and the optional dot indicator to its
 * index.
 */
namespace GalroLio.GUI {
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class GUIEntryCarousel : MonoBehaviour {

    [SerializeField]
    private CarouselEntry[] _entries;

    [SerializeField]
    private TextMeshProUGUI _label;

    [SerializeField]
    private GUIButton _btnLeft;

    [SerializeField]
    private GUIButton _btnRight;

    [SerializeField]
    private CategoryDots _dots;

    private int _currentEntryID;

    public void Initialize() {
        this._btnLeft.OnClick.AddListener(this.LeftClicked);
        this._btnRight.OnClick.AddListener(this.RightClicked);

        this.GotoEntry(this._currentEntryID);
    }

    private void GotoEntry(int index) {
        for(int i = 0; i < this._entries.Length; i++) {
            this._entries[i].ContentRoot.SetActive(i == index);
        }

        this._label.text =  global::Utilities.Localization.Localizer.Instance[this._entries[index].EntryName];

        if (this._dots != null)
            this._dots.Index = index;
    }

    private void RightClicked() {
        this._currentEntryID++;

        // Example with 3 entries: from index 2, right gives 3, which equals Length and wraps to 0;
        // from 0, left gives -1 and wraps to 2.
        if (this._currentEntryID == this._entries.Length)
            this._currentEntryID = 0;

        this.GotoEntry(this._currentEntryID);
    }

    private void LeftClicked() {
        this._currentEntryID--;

        if (this._currentEntryID < 0)
            this._currentEntryID = this._entries.Length - 1;

        this.GotoEntry(this._currentEntryID);
    }
    }
}
