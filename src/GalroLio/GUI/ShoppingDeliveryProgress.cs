/*
 * Shows progress as an image fill amount and slides the truck icon along the container's width.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ShoppingDeliveryProgress : MonoBehaviour
    {
        [SerializeField] RectTransform _progressContainer;
        [SerializeField] RectTransform _truckIcon;
        [SerializeField] Image _fillMask;
        Vector3 _truckpos;

        public void SetProgress(float progress)
        {
            _fillMask.fillAmount = progress;
            var range = _progressContainer.rect.width;
            // Lerp clamps progress to 0..1; for example, 0.5 in a 200-wide container puts the
            // truck at x = 100.
            _truckIcon.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(range, 0, 0), progress);
        }
    }
}
