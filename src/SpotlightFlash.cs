using UnityEngine;

public class SpotlightFlash : MonoBehaviour {
	public float maxIntensity = 3f;
	private Light spotlight;
	public bool isActive = false;

	// Use this for initialization
	void Start () {
		spotlight = GetComponent<Light> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			// Intensity tracks flash alpha scaled by maxIntensity. Example: alpha 0.5 with max 3
			// gives 1.5.
			float difference = spotlight.intensity / maxIntensity;
			if (difference != GunFlashController.flashColor.a) {
				spotlight.intensity = maxIntensity * GunFlashController.flashColor.a;
			}
		}
	}
}
