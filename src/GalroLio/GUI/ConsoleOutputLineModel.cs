/*
 * Holds one console output line, its text and color index, for the long scroll list. Values are
 * set by chaining WithColorIndex and WithText and read back through TryGetString and TryGetUInt.
 * The remaining interface members do nothing, so a line is never selected or hovered, is always
 * visible, and ignores clicks and filters.
 */
using GalroLio.GUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public class ConsoleOutputLineModel : ILongListItemModel, IGUISelectable<ILongListItemModel>, IGUIFilterable<string>, IGUIFilterable<uint>
    {
        private uint _colorIndex;

        private string _text;

        /// <summary>
        /// Handlers added to this event are discarded, so subscribing has no effect.
        /// </summary>
        event System.Action<ILongListItemModel> IGUISelectable<ILongListItemModel>.OnPointerClick { add { } remove { } }

        void ILongListItemModel.Click(PointerEventData eventData)
        { }

        void ILongListItemModel.EndHover()
        { }

        bool ILongListItemModel.IsHoveredOver()
        {
            return false;
        }

        bool ILongListItemModel.IsSelected()
        {
            return false;
        }

        bool ILongListItemModel.IsVisible()
        {
            return true;
        }

        void IGUISelectable<ILongListItemModel>.OnDeselect()
        { }

        void IGUIFilterable<string>.OnFilterChanged(FilterMethod<string> filterMethod)
        { }
        void IGUIFilterable<uint>.OnFilterChanged(FilterMethod<uint> filterMethod)
        { }

        void IGUISelectable<ILongListItemModel>.OnSelect()
        { }

        void ILongListItemModel.RegisterForChangeNotification(ILongListItemModelNotifyer notifyer)
        { }

        void ILongListItemModel.StartHover()
        { }

        bool ILongListItemModel.TryGetSprite(int key, out Sprite output)
        {
            output = null;
            return false;
        }

        bool ILongListItemModel.TryGetString(int key, out string output)
        {
            // Key 0 returns the text; any positive key returns false with an empty string.
            if (key > 0)
            {
                output = string.Empty;
                return false;
            }

            output = _text;
            return true;
        }

        bool ILongListItemModel.TryGetUInt(int key, out uint output)
        {
            // Follows the same key rule as TryGetString: key 0 yields the color index, and
            // positive keys yield 0 and false.
            if (key > 0)
            {
                output = 0;
                return false;
            }

            output = _colorIndex;
            return true;
        }

        /// <summary>
        /// Returns the same instance so calls can be chained, as in new
        /// ConsoleOutputLineModel().WithColorIndex(2).WithText("ok").
        /// </summary>
        public ConsoleOutputLineModel WithColorIndex(uint index)
        {
            _colorIndex = index;
            return this;
        }

        public ConsoleOutputLineModel WithText(string text)
        {
            _text = text;
            return this;
        }

        void ILongListItemModel.UnregisterForChangeNotification(ILongListItemModelNotifyer notifyer)
        { }
    }
}
