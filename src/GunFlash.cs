/*
 * Drives a sprite's alpha each frame from the shared GunFlashController.flashColor while active,
 * offset by alphaDif or inverted.
 */
using UnityEngine;

public class GunFlash : MonoBehaviour {
	public float flashTime = 0.2f;
	public SpriteRenderer spriteRef;
	public bool isActive = false;
	public float alphaDif = 0;
	public bool invert = false;

	// Use this for initialization
	void Start () {
		if (spriteRef == null) {
			spriteRef = GetComponent<SpriteRenderer>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			if (invert) {
				// For a flash alpha of 0.3 and alphaDif of 0.1, the sprite gets 0.4 normally and
				// 0.6 when inverted.
				if (spriteRef.color.a != (1-(GunFlashController.flashColor.a + alphaDif))) {
					Color newColor = spriteRef.color;
					newColor.a = 1 - GunFlashController.flashColor.a;
					newColor.a -= alphaDif;
					spriteRef.color = newColor;
				}
			} else if (spriteRef.color.a != (GunFlashController.flashColor.a + alphaDif)) {
				Color newColor = spriteRef.color;
				newColor.a = GunFlashController.flashColor.a;
				newColor.a += alphaDif;
				spriteRef.color = newColor;
			}
		}
	}

	public void Deploy() {
		Color newColor = spriteRef.color;
		newColor.a = GunFlashController.flashColor.a;
		spriteRef.color = newColor;
		isActive = true;
	}
	
	/// <summary>
	/// Sets alpha to alphaDif alone, which is what Update gives with a flash alpha of 0 and no
	/// invert. isActive is left as it is.
	/// </summary>
	public void Reset() {
		Color newColor = spriteRef.color;
		newColor.a = alphaDif;
		spriteRef.color = newColor;
	}
}
