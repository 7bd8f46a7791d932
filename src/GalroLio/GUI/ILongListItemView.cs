/*
 * View of a long-list item: it is notified by its model, can be bound to another model, and
 * reports its height and object.
 */
using GalroLio.Assets;
using UnityEngine;

namespace GalroLio.GUI
{
    public interface ILongListItemView : ILongListItemModelNotifyer
    {
        public void UpdateModel(ILongListItemModel model);

        public float GetHeight();
        
        public GameObject GetObjectReference();
    }
}
