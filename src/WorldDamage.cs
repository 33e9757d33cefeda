/*
 * Runs a particle burst at a hit point and holds its slot in CrossManager until Reset stops it and
 * returns it to its starting place.
 */
using UnityEngine;

public class WorldDamage : MonoBehaviour {
	public bool isActive = false;
	private ParticleSystem damageParticles;
	private Vector3 originalPos;

	// Use this for initialization
	void Start () {
		damageParticles = GetComponentInChildren<ParticleSystem>();
		damageParticles.renderer.sortingLayerName = "Background-Particles";
		// Recorded in Start, so Reset returns the effect to where it was placed in the scene.
		originalPos = transform.position;
	}
		
	public void Deploy (Vector3 position) {
		transform.position = position;
		damageParticles.Play ();
		isActive = true;
	}

	public void Reset () {
		damageParticles.Stop();
		transform.position = originalPos;
		isActive = false;
	}
}
