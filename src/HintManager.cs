/*
 * Shows a pointer over a target in Easy mode. Two seconds after each countdown, the hint object is
 * moved to the position of EnemyManager's first active regular target, converted from the main
 * camera's screen space into the UI camera's world space. Any ShotFired event or game over hides
 * the hint, or stops the delay if the hint has not appeared yet.
 */
using UnityEngine;
using System.Collections;

public class HintManager : MonoBehaviour {
	private const string DELAY_HINT_METHOD = "DelayHint";

	public Camera uiCamera;
	public EnemyManager enemyManager;
	public GameObject hintObject;

	private GameMode mode;
	private bool delayHintRunning;
	void Start () {
		GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
		GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));	
		GameEventDispatcher<bool>.AddReceiver(new GameEventListener<bool>(BoolListener));	
	}

	void OnDestroy() {
		GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
		GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
		GameEventDispatcher<bool>.RemoveReceiver(new GameEventListener<bool>(BoolListener));
	}

	private void BoolListener(bool data, GameEvent context){
		if(context == GameEvent.ShotFired){
			HideHint();
		}
	}

	/// <summary>
	/// Stopping a coroutine by name only reaches coroutines started with the same string, which is
	/// how DelayHint is started.
	/// </summary>
	private void HideHint(){
		if(hintObject.activeInHierarchy){
			hintObject.SetActive(false);
		}else if(delayHintRunning){
			StopCoroutine(DELAY_HINT_METHOD);
		}
	}

	private void ModeListener(GameMode data, GameEvent context){
		if(context == GameEvent.ModeSelected){
			mode = data;
		}
	}

	private void IntegerListener(int data, GameEvent context){
		if(context == GameEvent.CountDown && mode == GameMode.Easy){
			StartCoroutine(DELAY_HINT_METHOD);
		}else if(context == GameEvent.GameOver){
			HideHint();
		}
	}

	/// <summary>
	/// If no target is active, the hint is placed at EnemyManager's far-off fallback point,
	/// converted through both cameras.
	/// </summary>
	private IEnumerator DelayHint(){
		delayHintRunning = true;
		yield return new WaitForSeconds(2f);
		Vector3 target = Camera.main.WorldToScreenPoint(enemyManager.GetActiveTargetPos());
		target = uiCamera.ScreenToWorldPoint(target);
		target.z = 0;
		hintObject.transform.position = target;
		hintObject.SetActive(true);
		delayHintRunning = false;
	}
}
