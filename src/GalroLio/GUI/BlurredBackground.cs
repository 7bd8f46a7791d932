/*
 * Fades a SuperBlur effect on the first active camera in or out by tweening its interpolation
 * between 0 and 1 over half a second, or by setting it at once. Tweens use SetUpdate(true), so
 * they run on unscaled time and keep going while Time.timeScale is 0.
 */
namespace GalroLio.GUI {
using DG.Tweening;
using UnityEngine;

public static class BlurredBackground {

    private const float BLUR_DURATION = .5f;

    public static void BlurBackground(bool blurInstantly = false) {
        SuperBlur.SuperBlur blureffect = GetFirstActiveCamera().GetComponent<SuperBlur.SuperBlur>();

        if (blureffect == null) {
            Debug.LogError("Superblur Component missing on CAM: " + GetFirstActiveCamera().name.ToString());
            return;
        }

        // The instant path enables the component and stops running tweens before setting
        // interpolation.
        if (blurInstantly) {
            blureffect.enabled = true;
            blureffect.DOKill();
            blureffect.interpolation = 1;
        }
        else {
            blureffect.interpolation = 0;
            blureffect.enabled = true;
            blureffect.DOKill();
            // Interpolation is reset to 0 first so the fade always starts from sharp, even if a
            // previous tween was halfway.
            DOTween.To(() => blureffect.interpolation, x => blureffect.interpolation = x, 1, BLUR_DURATION).SetUpdate(true);
        }

    }

    public static void SharpenBackground(bool sharpenInstantly = false) {
        Camera cam = GetFirstActiveCamera();

        if (cam == null) {
            Debug.Log("[SharpenBackground]: No camera found!");
            return;
        }

        SuperBlur.SuperBlur blureffect = cam.GetComponent<SuperBlur.SuperBlur>();

        if (blureffect == null) {
            Debug.LogError("Superblur Component missing on CAM: " + cam.name.ToString());
            return;
        }

        // The instant path only sets interpolation; the component stays enabled.
        if (sharpenInstantly) {
            blureffect.interpolation = 0;
        }
        else {
            blureffect.interpolation = 1;
            blureffect.DOKill();
            DOTween.To(() => blureffect.interpolation, x => blureffect.interpolation = x, 0, BLUR_DURATION).SetTarget(blureffect).SetUpdate(true);
        }
    }

    /// <summary>
    /// Returns the first camera in Camera.allCameras that is active and enabled, or null if there
    /// is none.
    /// </summary>
    private static Camera GetFirstActiveCamera() {
        foreach (var cam in Camera.allCameras) {
            if (cam.isActiveAndEnabled) {
                return cam;
            }
        }

        return null;
    }

}
}
