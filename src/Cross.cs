/*
 * Shows a sprite marker at a point: it fades in, holds, fades out, then frees itself for reuse by
 * CrossManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cross : MonoBehaviour {
	public float flashTime = 0.2f;
	public float delay = 0.2f;
	private SpriteRenderer spriteRef;
	public bool isActive = false;

	// Use this for initialization
	void Start () {
		if (spriteRef == null) {
			spriteRef = GetComponent<SpriteRenderer>();
		}
	}

	IEnumerator ShotFlash () {
		float i = 0f;
		float rate = 1f/flashTime;
		Color targetColor = spriteRef.color;
		targetColor.a = 1;
		// Each pass lerps from the current colour with a growing i, so the alpha settles on its
		// target within about flashTime.
		while(i < 1f) {
			i += Time.deltaTime*rate;
			spriteRef.color = Color.Lerp(spriteRef.color, targetColor, i);
			yield return null;
		}

		yield return new WaitForSeconds(delay);

		i = 0f;
		targetColor.a = 0;
		while(i < 1f) {
			i += Time.deltaTime*rate;
			spriteRef.color = Color.Lerp(spriteRef.color, targetColor, i);
			yield return null;
		}

		// Cleared only after the fade-out, so CrossManager skips this cross while it is showing.
		isActive = false;
	}
	
	public void Deploy (Vector3 position) {
		isActive = true;
		transform.position = position;
		StartCoroutine (ShotFlash ());
	}

	public void Reset() {
		spriteRef.color = new Color (1, 1, 1, 0);
	}
}
