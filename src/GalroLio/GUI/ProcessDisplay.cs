/*
 * A world-anchored progress widget that shows the same icon twice, once as a background and once
 * as a fill image whose fill amount reflects progress. The owner must call DoLateUpdate each frame
 * to keep it placed over the target.
 */
using GalroLio.GUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Widget)]
    public class ProcessDisplay : MonoBehaviour
    {
        #region variables

        [SerializeField] private Image _backgroundImage = null;
        [SerializeField] private Image _processImage = null;
        [SerializeField] private GUIWorldPos _worldPos = null;
        [SerializeField] UITheme _theme = null;

        #endregion

        #region methods
        public void Initialize(Transform worldTarget, Camera mainCamera)
        {
            _worldPos.Initialize(worldTarget, null, mainCamera);

            transform.localScale = Vector3.one;
        }

        public ProcessDisplay WithIcon(Sprite icon)
        {
            // A null icon leaves the previous sprites in place.
            if (icon != null)
            {
                _backgroundImage.sprite = icon;
                _processImage.sprite = icon;
            }
            
            return this;
        }

        public ProcessDisplay WithProgress(float progress)
        {
            // Progress is clamped to the range 0 to 1, so for example 1.4 shows as full and -0.2
            // shows as empty.
            _processImage.fillAmount = Mathf.Clamp01(progress);
            
            return this;
        }

        public void DoLateUpdate()
        {
            _worldPos.DoLateUpdate();
        }
        #endregion
    }
}
