/*
 * Contract for objects that start an outline through an OutlineManager when hovered and end it
 * afterwards.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public interface IHoverOutline
    {
        public void HoverStart(OutlineManager outlineManager);
        
        public void HoverEnd();
    }
    
}
