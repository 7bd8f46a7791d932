using UnityEngine;

namespace GalroLio
{
	/// <summary>
	/// Keeps the Preloader's background visuals alive between key scene changes.
	/// </summary>
	public class PreloaderBackground : MonoBehaviour
	{
		public CanvasGroup CanvasGroup { get { return _group; } }

		[SerializeField] CanvasGroup _group;

		private void Awake()
		{
			// Survives scene loads so the background stays visible while the menu scene takes
			// over.
			DontDestroyOnLoad(gameObject);
		}
	}
}
