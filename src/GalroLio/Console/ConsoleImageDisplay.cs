/*
 * Hides its own game object when clicked, so a shown image closes on a click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.Console
{
    public class ConsoleImageDisplay : MonoBehaviour, IPointerClickHandler
    {
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            gameObject.SetActive(false);
        }
    }
}
