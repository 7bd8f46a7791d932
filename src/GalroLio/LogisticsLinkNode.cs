using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// A node at one end of a logistics link; DummyLinkNodes holds its prefabs.
    /// </summary>
    public class LogisticsLinkNode : MonoBehaviour
    {
    }
}
