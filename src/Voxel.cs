/*
 * Gives each voxel its own material in its colour. A fully transparent paint toggles whether the
 * voxel is drawn and used.
 */
using UnityEngine;

public class Voxel : MonoBehaviour {
	public Color newColor = Color.white;
	public bool inUse = true;
	private MeshRenderer meshRenderer;

	public void OnEnable() {
		Material newMat = new Material(GetComponent<Renderer>().sharedMaterial);
		newMat.color = newColor;
		GetComponent<Renderer>().material = newMat;
	}

	public void Touch (Color color) {
		newColor = color;
		Material newMat = new Material(GetComponent<Renderer>().sharedMaterial);
		newMat.color = color;
		// Destroys the current material instance before the new one replaces it.
		Destroy(GetComponent<Renderer>().material);
		GetComponent<Renderer>().material = newMat;

		if(color.a == 0) {
			if(meshRenderer == null) {
				meshRenderer = GetComponent<MeshRenderer>();
			}
			// Painting with alpha 0 twice shows the voxel again, and inUse follows whether it is
			// drawn.
			meshRenderer.enabled = !meshRenderer.enabled;
			inUse = meshRenderer.enabled;
		}
	}
}
