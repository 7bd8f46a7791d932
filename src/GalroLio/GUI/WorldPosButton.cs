/*
 * Places a clickable button over a world position by pairing a GUIButton with a GUIWorldPos that
 * tracks the target. Initialize must run first: it sets the camera and target, wires the click and
 * parents the button under a canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace GalroLio.GUI
{
    public class WorldPosButton : MonoBehaviour
    {
        [SerializeField] GUIButton _button;
        [SerializeField] GUIWorldPos _worldPos;
        Action _onClick;

        public void Initialize(Vector3 worldTargetPosition, Transform parentCanvas, Action clickCallback, Camera mainCamera)
        {
            _worldPos.Initialize(worldTargetPosition, null, mainCamera);
            _onClick = clickCallback;
            // The lambda reads _onClick when the click happens, so it calls whatever callback is
            // stored at that moment.
            _button.OnClick.AddListener(() => { _onClick(); });
            transform.SetParent(parentCanvas);
            // Reparenting can change scale, so the scale is reset to one afterwards.
            transform.localScale = Vector3.one;
        }
        public void SetNewWorldPosTarget(Vector3 worldTargetPosition)
        {
            // Repositions at once instead of waiting for the next DoLateUpdate call.
            _worldPos.FollowPosition = worldTargetPosition;
            _worldPos.DoLateUpdate();
        }
        /// <summary>
        /// Unity does not call this by name; the button only follows its target when this is
        /// invoked.
        /// </summary>
        public void DoLateUpdate()
        {
            _worldPos.DoLateUpdate();
        }
    }
}
