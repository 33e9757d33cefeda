/*
 * Fits an orthographic camera to a fixed frustum width for the current screen aspect and remembers
 * that fitted view. Start runs SetupCamera first, which stores the position, size and angles that
 * Reset returns to. GameOver and the CountDown or Back events each start a SlowZoom coroutine,
 * which moves position, rotation and orthographic size together.
 */
using UnityEngine;
using System.Collections;

public class CameraAdjustment : MonoBehaviour {
	public UIRoot uiRoot;
	public AnimationCurve zoomInCurve;
	public AnimationCurve zoomOutCurve;
	public float frustumWidth, frustumHeight;
	private Camera refCamera;

	private Vector3 originalPos;
	private float originalOrtho;
	private Vector3 originalEulers;

	// Use this for initialization
	void Start () {
		SetupCamera ();
		GameEventDispatcher<int>.AddReceiver (new GameEventListener<int> (IntegerListener));
	}

	void OnDestroy() {
		GameEventDispatcher<int>.RemoveReceiver (new GameEventListener<int> (IntegerListener));
	}

	void IntegerListener(int data, GameEvent context) {
		switch (context) {
		case GameEvent.CountDown:
		case GameEvent.Back:
			Reset();
			break;
		default:
			break;
		}
	}

	private void SetupCamera() {
		refCamera = GetComponent<Camera> ();
		float originalFactor = refCamera.orthographicSize;

		float aspect = (float)Screen.width / (float)Screen.height;
		
		float currentFrustumSizeY = frustumWidth / aspect;
		// Moving the camera down by half the unused height keeps its bottom edge where a
		// frustumHeight-tall view would put it. With aspect 1.6, frustumWidth 16 and frustumHeight
		// 12, the visible height is 10 and the camera moves down by 1.
		float offsetModifier= (frustumHeight-currentFrustumSizeY)/2;
				
		if(refCamera.orthographic) {
			Vector3 newCameraPosition = transform.position;
			newCameraPosition.y -= offsetModifier;
			refCamera.orthographicSize = currentFrustumSizeY / 2f;
			transform.position = newCameraPosition;
		} else {
			Screen.SetResolution(1280, 800, true);
		}
		
		originalPos = transform.position;
		originalOrtho = refCamera.orthographicSize;
		originalEulers = transform.eulerAngles;
	}

	public void GameOver(Vector3 hitPos) {
		// The integer Range leaves out its upper bound, so the z tilt is -10 to 9 degrees.
		int randZ = Random.Range (-10, 10);
		Vector3 newPos = new Vector3 (0, 0, randZ);
		StartCoroutine (SlowZoom (hitPos, newPos, 2, 1f));
	}
	
	private void Reset() {
		StartCoroutine (SlowZoom (originalPos, originalEulers, originalOrtho, 1f));
	}

	IEnumerator SlowZoom(Vector3 newPos, Vector3 newEulers, float newOrtho, float duration) {
		newPos.z = transform.position.z;
		float t = 0f;
		float rate = 1f/duration;
		
		float timeLastFrame = Time.realtimeSinceStartup;
		
 		// Each frame lerps from the current value with a growing t, and Lerp clamps t at 1, so the
 		// values land exactly on the target and the loop ends. Rotation is not checked here. Real
 		// time is used, so Time.timeScale does not affect the zoom.
 		while(transform.position != newPos || refCamera.orthographicSize != newOrtho)
		         {
			
			// We don't know how long it will take until this method returns.
			// So figure out how much time has passed since the last invocation.
			float deltaTime = Time.realtimeSinceStartup - timeLastFrame;
			timeLastFrame = Time.realtimeSinceStartup;
			
			t += deltaTime * rate;
 					
			transform.position = Vector3.Lerp(transform.position, newPos, t);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(newEulers), t);
						
			refCamera.orthographicSize = Mathf.Lerp(refCamera.orthographicSize, newOrtho, t);

			yield return null;
 		}
	}
}
