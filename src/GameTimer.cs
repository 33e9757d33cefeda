using UnityEngine;
using System.Collections;

public class GameTimer : MonoBehaviour {
	private UILabel label;
	private GameMode mode;

	// Use this for initialization
	void Start () {
		label = GetComponent<UILabel> ();
		GameEventDispatcher<int>.AddReceiver (new GameEventListener<int> (IntegerListener));
		label.alpha = 0;
	}

	void OnDestroy() {
		GameEventDispatcher<int>.RemoveReceiver (new GameEventListener<int> (IntegerListener));
	}
	
	void IntegerListener(int data, GameEvent context) {
	}

	/// <summary>
	/// Counts down from PlayerControls.MAX_TIMER to 0, one step per second, and posts
	/// CountDownSound for each value of 5 or below. The label is shown only while the count runs.
	/// </summary>
	IEnumerator CountDownTimer() {
		label.alpha = 1;
		for (int i = PlayerControls.MAX_TIMER; i >= 0; i--) {
			label.text = i.ToString ();
			if(i <= 5) {
				GameEventDispatcher<bool>.Post(true, GameEvent.CountDownSound);
			}
			yield return new WaitForSeconds(1f);
		}
		label.alpha = 0;
	}
}
