// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: the UI is not laid out, so it can't find by itself what lies
// under the pointer; the host says which UI object it moves the pointer over (EngineHost.MovePointer), and the
// raycaster of a canvas above that object finds it while the pointer stays on that point.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        internal static GameObject s_Over;
        internal static Vector2 s_OverPosition;

        internal override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (s_Over != null && s_Over.activeInHierarchy && s_Over.transform.IsChildOf(transform) && eventData.position == s_OverPosition)
            {
                resultAppendList.Add(new RaycastResult { gameObject = s_Over, module = this });
            }
        }
    }
}
