/*
 * Keeps a camera rig positioned on a target transform and controls effects attached to it: the
 * infinite grid, the zoom component, and post-processing volumes whose weights fade in or out.
 * Update copies the target's position every frame, so the rig follows without smoothing or
 * rotation. InitializeZoom hands MainCamera to the zoom component.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace GalroLio
{
	public class FollowCamera : MonoBehaviour
	{
		public Camera MainCamera;
		public InfiniteGridRenderer GridRenderer;

		[Header("Post Processing References")]
		[SerializeField]
		private PostProcessVolume _main;

		[SerializeField]
		private PostProcessVolume _logistics;

		[SerializeField]
		private PostProcessVolume _pause;

		[SerializeField]
		private CameraZoom _zoom;

		private bool _pauseActive;
		private bool _logisticsActive;

		private Transform _target;
		public CameraZoom Zoom => _zoom;

		public void InitializeZoom(MouseInput mouseInput)
		{
			Zoom.Initialize(mouseInput, MainCamera);
		}

		private void Update()
		{
			if (_target != null)
			{
				transform.position = _target.position;
			}
		}

		public void SetTargetObject(Transform target)
		{
			_target = target;

			// The grid is centred on the same transform so it moves with the followed target.
			GridRenderer.CenterPosition = target;
		}

		public void SetGridWithColor(Color color)
		{
			GridRenderer.SetGrid(color);
		}

		public void SetGrid(bool enable)
		{
			GridRenderer.SetGrid(enable);
		}

		public void SetPostProcessingProfile(PostProcessSetting setting, bool active)
		{
			// The previous flag is read before the new one is stored so a repeated request can be
			// detected and ignored.
			bool isActive = false;
			PostProcessVolume volumeToFade = null;
			switch (setting)
			{
				case PostProcessSetting.Logistics:
					isActive = _logisticsActive;
					volumeToFade = _logistics;
					_logisticsActive = active;
					break;
				case PostProcessSetting.Pause:
					isActive = _pauseActive;
					volumeToFade = _pause;
					_pauseActive = active;
					break;
			}

			if (isActive == active)
			{
				return;
			}
			float colorValue = 0;
			if (active)
			{
				colorValue = 1f;
			}
			// The weight fades to 1 when enabling and to 0 when disabling over a quarter second on
			// unscaled time, so the fade also plays while the game is paused.
			DOTween.To(() => volumeToFade.weight, x => volumeToFade.weight = x, colorValue, .25f).SetEase(Ease.OutQuad).SetUpdate(true);
		}
	}
}
