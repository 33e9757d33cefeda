/*
 * Fits this camera's viewport to the screen area between two world transforms, as seen by a source
 * camera, after each frame's updates and in edit mode. The orthographic size scales with the
 * area's height fraction.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start ()
	{
		mCam = camera;
		
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// For example, on a 1000x500 screen, tl (100,400) and br (300,100) give x 0.1, y 0.2,
			// width 0.2, height 0.6.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
		
			// With fullSize 1 and height 0.6, the orthographic size becomes 0.6.
			float fs = fullSize * rect.height;
		
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != fs) mCam.orthographicSize = fs;
		}
	}
}
