// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: there is no mouse, so it finds nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
