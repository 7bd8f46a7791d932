using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The type of the image generator's character handle (DynamicImageGenerator._handle); it holds
    /// nothing, as the generator's character images stay blank.
    /// </summary>
    public class CharacterVisualization : MonoBehaviour
    {
    }
}
