/*
 * Displays one ConsoleOutputLineModel in the scroll list, reading its text and color index through
 * key 0.
 */
using GalroLio.GUI;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    public class ConsoleOutputLineView : MonoBehaviour, ILongListItemView, ILongListItemModelNotifyer
    {
        [SerializeField]
        private TMP_Text _text;

        [SerializeField]
        private Color[] _colors;

        public ILongListItemModel Model { get; private set; }

        float ILongListItemView.GetHeight()
        {
            // The height comes from the RectTransform, so the prefab's size sets the row height.
            return GetComponent<RectTransform>().rect.height;
        }

        GameObject ILongListItemView.GetObjectReference()
        {
            return gameObject;
        }

        void ILongListItemModelNotifyer.NotifyModelDataChanged(ILongListItemModel model)
        { }

        void ILongListItemModelNotifyer.NotifyModelSelectionChanged(ILongListItemModel model)
        { }

        void ILongListItemModelNotifyer.NotifyModelVisibilityChanged(ILongListItemModel model)
        { }

        void ILongListItemView.UpdateModel(ILongListItemModel model)
        {
            Model = model;

            string text = string.Empty;
            Model.TryGetString(0, out text);
            _text.text = text;

            uint index = 0;
            if (Model.TryGetUInt(0, out index))
            {
                // An index outside _colors leaves the color the view already had, which may come
                // from an earlier model.
                if (index < _colors.Length)
                {
                    _text.color = _colors[index];
                }
            }
        }
    }
}
