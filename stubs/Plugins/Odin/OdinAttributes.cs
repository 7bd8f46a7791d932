// Stand-in for Odin Inspector (Sirenix.OdinInspector): the editor attributes the game puts on its fields and methods; they do nothing at run time.
using System;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType
    {
        Info = 1,
        Error = 3,
    }

    public enum ButtonSizes
    {
        Small = 0,
        Medium = 22,
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info, string visibleIfMemberName = null)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(ButtonSizes size)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, object optionalValue)
        {
        }
    }
}
