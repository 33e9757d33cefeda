/*
 * Stretches a splash texture to the screen width and loads the next scene in the background, but
 * activates it only after splashTime seconds.
 */
using UnityEngine;
using System.Collections;

public class CustomSplash : MonoBehaviour {
	public int nextScene = 1;
	public float splashTime = 3f;
	public GUITexture texture;
	AsyncOperation async;

	// Use this for initialization
	void Start () {
		Rect pixelInset = texture.pixelInset;
		float originalWidth = pixelInset.width;
		pixelInset.width = Screen.width;
		float ratioChange = Screen.width/originalWidth;
		// Height scales by the same ratio, which keeps the aspect. For an 800×400 inset on a
		// 1600-wide screen, the inset becomes 1600×800, centred at -800, -400.
		pixelInset.height *= ratioChange;
		pixelInset.x = -pixelInset.width/2;
		pixelInset.y = -pixelInset.height/2;

		texture.pixelInset = pixelInset;
		StartCoroutine (LoadMain ());
	}

	IEnumerator LoadMain() {
		async = Application.LoadLevelAsync (nextScene);
		async.allowSceneActivation = false;
		float time = 0;
		while (time < splashTime) {
			time += Time.deltaTime;
			yield return null;
		}
		async.allowSceneActivation = true;
	}
}
