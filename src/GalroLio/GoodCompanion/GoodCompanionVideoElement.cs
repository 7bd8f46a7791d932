using UMP;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GoodCompanion
{
	/// <summary>
	/// Creates a Video from a .webm format possibly with an alpha channel.
	/// Scale is determined by the width of the parent element.
	/// </summary>
	[RequireComponent(typeof(RawImage))]
	public class GoodCompanionVideoElement : GoodCompanionElement
	{
		[SerializeField]
		private UniversalMediaPlayer _player;

		private RawImage _image;
		private float _imageRatio = 0;
		/// <summary>
		/// Defaults of 540 by 330 give a height-to-width ratio of about 0.611.
		/// </summary>
		private int _width = 540;
		private int _height = 330;

		/// <inheritdoc/>
		protected override void InitializeImpl()
		{
			_image = GetComponent<RawImage>();
			// The render target is made at initialization, so SetResolution only takes effect if
			// called before InitializeImpl.
			_image.texture = new RenderTexture(_width, _height, 24, RenderTextureFormat.ARGB32);

			//_elementData.File is the path to the video on the computer drive
			_player.Path = string.Format("file:///{0}", _elementData.File);
			_player.Loop = true;
			_player.Play();

			_image.SetNativeSize();
			var rect = _rectTransform.rect;
			// With 540 by 330, a width of 1000 gives a height of about 611.
			_imageRatio = _height / (float)_width;
		}

		/// <inheritdoc/>
		public override void SetWidth(float width)
		{
			_rectTransform.sizeDelta = new Vector2(width, width * _imageRatio);
		}

		/// <summary>
		/// Changes only the stored size; the existing texture and ratio keep their old values.
		/// </summary>
		public void SetResolution(int width, int height)
		{
			_width = width;
			_height = height;
		}
	}
}
