/*
 * Attribute that records an ElementType on whatever it is applied to.
 */
using System;

namespace GalroLio.GUI
{
    public class GUIElementAttribute : Attribute
    {
        public ElementType Type;
    }
}
