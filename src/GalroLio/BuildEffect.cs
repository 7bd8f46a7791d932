/*
 * Shows a scan effect that rises from a serialized local start position to a world height of
 * _scanHeight over half a second, then hides itself; it can start automatically on enable.
 */
using DG.Tweening;
using UnityEngine;

namespace GalroLio
{
	public class BuildEffect : MonoBehaviour
	{
		private const float SCAN_DURATION = .5f;
		[SerializeField] private Transform _scanEffect;
		[SerializeField] private Vector3 _startPosition;
		[SerializeField] private float   _scanHeight;

		[SerializeField] private bool _playOnEnable;

		public void PlayEffect()
		{
			_scanEffect.gameObject.SetActive(true);
			
			_scanEffect.localPosition = _startPosition;
			_scanEffect.DOMoveY(_scanHeight, SCAN_DURATION).OnComplete(() => _scanEffect.gameObject.SetActive(false));
		}

		private void OnEnable()
		{
			if (!_playOnEnable)
			{
				return;
			}
			
			PlayEffect();
		}

		private void OnDisable()
		{
			// Killing the tween first keeps its OnComplete from running after the reset.
			_scanEffect.DOKill();
			_scanEffect.localPosition = _startPosition;
			_scanEffect.gameObject.SetActive(false);
		}
	}
}
