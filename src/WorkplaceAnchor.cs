/*
 * Controls an anchor's glow. All glow renderers share one material, so a single intensity value
 * drives them all, and the renderers are turned on only while the intensity is above zero.
 */
using DG.Tweening;
using engineflats;
using GalroLio;
using GalroLio.GUI;
using UnityEngine;
using TMPro;

public class WorkplaceAnchor : MonoBehaviour
{
	public MeshRenderer[] Glow;

	private Material _glowMaterial;
	private bool _active;

	public void Initialize()
	{
		// With no glow renderers, the method returns before the shared material is set up.
		if (Glow.Length == 0) return;
		_active = false;
		// The first renderer's material instance is given to every renderer, so one SetFloat
		// changes them all.
		_glowMaterial = Glow[0].material;
		_glowMaterial.SetFloat("_Intensity", 0);
		foreach (var m in Glow)
		{
			m.material = _glowMaterial;
			m.enabled = false;
		}
	}
	public void SetGlowIntensity(float intensity)
	{
		// Any positive value enables the renderers on the first rise and updates the intensity.
		// Zero or below disables them only if they are currently on.
		if (intensity > 0)
		{
			if (!_active)
			{
				foreach (var m in Glow) m.enabled = true;
			}
			_glowMaterial.SetFloat("_Intensity", intensity);
			_active = true;
		}
		else if (_active)
		{
			foreach (var m in Glow) m.enabled = false;
			_active = false;
		}
	}
}
