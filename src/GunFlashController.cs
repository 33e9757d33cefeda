/*
 * Animates the static flashColor, whose alpha GunFlash and SpotlightFlash read every frame. A
 * ShotFired or FreeFlash event ramps the alpha to flashStrength, holds it for a delay set by the
 * chosen GameMode, then fades it to 0. A GameOver event fades the alpha up and leaves it there,
 * and ShowGameOver fades it out.
 */
using UnityEngine;
using System.Collections;

public class GunFlashController : MonoBehaviour {
	public static Color flashColor = new Color (1,1,1,0);
	public float flashTime = 0.2f;
	public float flashStrength = 1f;
	public bool debugLeaveOn = false;

	private GameMode mode;
	// Use this for initialization
	void Start () {
		GameEventDispatcher<bool>.AddReceiver (new GameEventListener<bool> (BoolListener));
		GameEventDispatcher<int>.AddReceiver (new GameEventListener<int> (IntegerListener));
		GameEventDispatcher<GameMode>.AddReceiver (new GameEventListener<GameMode> (ModeListener));
	}

	void OnDestroy() {
		GameEventDispatcher<bool>.RemoveReceiver (new GameEventListener<bool> (BoolListener));
		GameEventDispatcher<int>.RemoveReceiver (new GameEventListener<int> (IntegerListener));
		GameEventDispatcher<GameMode>.RemoveReceiver (new GameEventListener<GameMode> (ModeListener));
	}

	void ModeListener(GameMode data, GameEvent context) {
		if (context == GameEvent.ModeSelected) {
			mode = data;
		}
	}
	
	void BoolListener(bool data, GameEvent context) {
		if (context == GameEvent.ShotFired || context == GameEvent.FreeFlash) {
			// Stopping first leaves only one coroutine writing flashColor, so a new shot restarts
			// the flash and does not compete with the last one.
			StopAllCoroutines();
			StartCoroutine(ShotFlash());
		}
	}

	void IntegerListener(int data, GameEvent context) {
		switch (context) {
		case GameEvent.GameOver:
			StopAllCoroutines();
			StartCoroutine(Fade(flashStrength));
			break;
		case GameEvent.ShowGameOver:
			StopAllCoroutines();
			StartCoroutine(Fade(0));
			break;
		case GameEvent.CountDown:
		case GameEvent.Back:
			break;
		}
	}

	IEnumerator Fade(float alpha) {
		if (debugLeaveOn) {
			alpha = 1;
		}

		float i = 0f;
		float rate = 1f/flashTime;
		Color targetColor = GunFlashController.flashColor;
		targetColor.a = alpha;
		while(i < 1f) {
			i += Time.deltaTime*rate;
			GunFlashController.flashColor = Color.Lerp(GunFlashController.flashColor, targetColor, i);
			
			yield return null;
		}
	}

	/// <summary>
	/// Hold time in seconds: 0.2 for Easy, 0.1 for Hard, 0.05 for Insane, and none for any other
	/// mode.
	/// </summary>
	float GetDelay() {
		switch(mode) {
		case GameMode.Easy:
			return 0.2f;
		case GameMode.Hard:
			return 0.1f;
		case GameMode.Insane:
			return 0.05f;
		default:
			return 0;
		}
	}

	IEnumerator ShotFlash () {
		float i = 0f;
		float rate = 1f/flashTime;
		Color targetColor = GunFlashController.flashColor;
		targetColor.a = debugLeaveOn ? 1 : flashStrength;
		while(i < 1f) {
			i += Time.deltaTime*rate;
			GunFlashController.flashColor = Color.Lerp(GunFlashController.flashColor, targetColor, i);
			
			yield return null;
		}
		
		float delay = GetDelay ();
		float startTime = Time.realtimeSinceStartup;
		
		// Waits in real time, so the hold does not depend on Time.timeScale.
		while ( (Time.realtimeSinceStartup - startTime) < delay ) {
			yield return null;
		}
		
		i = 0f;
		// With debugLeaveOn set, the fade-out targets 1, so the flash stays fully on.
		targetColor.a = debugLeaveOn ? 1 : 0;
		while(i < 1f) {
			i += Time.deltaTime*rate;
			GunFlashController.flashColor = Color.Lerp(GunFlashController.flashColor, targetColor, i);
			
			yield return null;
		}
	}
}
