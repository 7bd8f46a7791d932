using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A character put together from a requested look, held in a pose in front of a background, for
    /// an image generator to draw.
    /// </summary>
    public class CharacterVisualization : MonoBehaviour
    {
    }
}
