/*
 * Declares the model side of a long-list item and the notifier it reports to. A model can be
 * selected, filtered by string and by uint, gives out values by integer key, and tracks whether it
 * is selected, visible and hovered. Views register as notifiers to hear when its data, visibility
 * or selection changes.
 */
using GalroLio.Assets;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public interface ILongListItemModel : IGUISelectable<ILongListItemModel>, IGUIFilterable<string>, IGUIFilterable<uint>
    {
        public bool TryGetString(int key, out string output);

        public bool TryGetUInt(int key, out uint output);

        public bool TryGetSprite(int key, out Sprite output);

        public bool IsSelected();

        public bool IsVisible();

        public bool IsHoveredOver();

        public void Click(PointerEventData eventData);

        public void StartHover();

        public void EndHover();

        public void RegisterForChangeNotification(ILongListItemModelNotifyer notifyer);

        public void UnregisterForChangeNotification(ILongListItemModelNotifyer notifyer);
    }

    public interface ILongListItemModelNotifyer
    {
        public void NotifyModelDataChanged(ILongListItemModel model);

        public void NotifyModelVisibilityChanged(ILongListItemModel model);
        
        public void NotifyModelSelectionChanged(ILongListItemModel model);
    }
}
