using UnityEngine;

/// <summary>
/// Adjusts the transform based on the ratio of the original to window.
/// </summary>
public class ScaleOnRatio : MonoBehaviour
{
	public float originalRatioX;
	public float originalRatioY;

	// Use this for initialization
	void Start()
	{
		//Get screen info
		Vector3 scale = transform.localScale;
		// For example, authored at 16:9 and run at 4:3 gives a factor of 1.333 / 1.778 = 0.75, so
		// the scale shrinks to 75%.
		float originalAspectRatio = originalRatioX / originalRatioY;
		// Read once in Start, so a later resolution change is not applied.
		float windowAspectRatio = (float)Screen.width / (float)Screen.height;

		scale *= (windowAspectRatio / originalAspectRatio);	
		transform.localScale = scale;	
	}
}
