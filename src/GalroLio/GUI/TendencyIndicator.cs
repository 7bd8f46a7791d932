/*
 * Arrow icon that shows whether a value rose, fell or stayed level. ShowTendency fades it in with
 * a theme colour and, for a change, rotates it, while Hide clears it and CancelAnimations stops
 * its tweens.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
	public class TendencyIndicator : MonoBehaviour
	{
		public enum TendencyType
		{
			none,
			increase,
			decrease
		}
		
		[SerializeField] private UnityEngine.UI.Image _image;
		[SerializeField] private RectTransform _rt;
		[SerializeField] private UITheme _theme;

		public TendencyType Tendency { get; set; }

		public void ShowTendency(float animationDuration, float delay)
		{
			// Rotation and colour are reset first so a repeat call starts from level and
			// invisible.
			_rt.rotation = Quaternion.identity;
			_image.color = Color.clear;
			
			switch (Tendency)
			{
				// Each case starts from its theme colour at alpha 0 and tweens to full alpha after
				// the delay; SetUpdate(true) makes the tweens ignore Unity's time scale.
				case TendencyType.none:
					_image.color = new Color(_theme.Dark.r, _theme.Dark.g, _theme.Dark.b, 0);
					_image.DOColor(_theme.Dark, animationDuration).SetUpdate(true).SetDelay(delay);
					break;
				
				case TendencyType.increase:
					_image.color = new Color(_theme.PositiveBalance.r, _theme.PositiveBalance.g, _theme.PositiveBalance.b, 0);
					_image.DOColor(_theme.PositiveBalance, animationDuration).SetUpdate(true).SetDelay(delay);
					// Increase tilts the arrow to +45° around z and decrease tilts it to -45°,
					// both with a bounce ease.
					_rt.DOLocalRotate(new Vector3(0f, 0f, 45f), animationDuration).SetUpdate(true).SetEase(Ease.OutBounce).SetDelay(delay);
					break;
				
				case TendencyType.decrease:
					_image.color = new Color(_theme.NegativeBalance.r, _theme.NegativeBalance.g, _theme.NegativeBalance.b, 0); 
					_image.DOColor(_theme.NegativeBalance, animationDuration).SetUpdate(true).SetDelay(delay);
					_rt.DOLocalRotate(new Vector3(0f,0f,-45f), animationDuration).SetUpdate(true).SetEase(Ease.OutBounce).SetDelay(delay);
					break;
			}
		}

		public void Hide()
		{
			// Only the colour is cleared, so running tweens keep going unless CancelAnimations is
			// called.
			_image.color = Color.clear;
		}

		public void CancelAnimations()
		{
			_image.DOKill();
			_rt.DOKill();
		}
	}
}
