/*
 * Advances the particle system, children included, by unscaled frame time; the first Update only
 * caches the component.
 */
using UnityEngine;

public class ParticleFX_UnscaledTime : MonoBehaviour
{
	private ParticleSystem _ps;
	private bool isInitialized;

	// Update is called once per frame
	void Update()
	{
		if (isInitialized)
		{
			_ps.Simulate(Time.unscaledDeltaTime, true, false);
		}
		else
		{
			_ps = GetComponent<ParticleSystem>();
			isInitialized = true;
		}
	}
}
