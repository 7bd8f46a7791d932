// Stand-in for Unity's UnityEngine.EventSystems.PhysicsRaycaster: what the pointer is over in the world, through the
// camera on its object: the colliders the ray from the pointer hits, nearest first, for EventSystem.RaycastAll.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PhysicsRaycaster : BaseRaycaster
    {
        internal override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera eventCamera = GetComponent<Camera>();
            if (eventCamera == null || !eventCamera.isActiveAndEnabled)
            {
                return;
            }
            foreach (RaycastHit hit in Physics.RaycastAll(eventCamera.ScreenPointToRay(eventData.position), float.PositiveInfinity, -1))
            {
                resultAppendList.Add(new RaycastResult { gameObject = hit.collider.gameObject, module = this, worldPosition = hit.m_Point });
            }
        }
    }
}
