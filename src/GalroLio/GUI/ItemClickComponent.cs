using System;

namespace GalroLio.GUI
{
    /// <summary>
    /// Click event of an item that hands the clicked item to its listeners, so one handler can
    /// serve every item of a list.
    /// </summary>
    public sealed class ItemClickComponent<T>
    {
        public event Action<T> ClickEventWithArgument;

        public void Click(T item)
        {
            if (ClickEventWithArgument != null)
            {
                ClickEventWithArgument(item);
            }
        }
    }
}
