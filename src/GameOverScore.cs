/*
 * On GameOver, copies the static PlayerControls score into this object's label.
 */
using UnityEngine;

public class GameOverScore : MonoBehaviour {
	private UILabel label;
	// Use this for initialization
	void Awake()
	{
		label = GetComponent<UILabel>();
		GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
	}

	void OnDestroy()
	{
		GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
	}
	
	void IntegerListener(int data, GameEvent context)
	{
		switch(context)
		{
			case GameEvent.GameOver:
				// The score is read when the event arrives, so the label shows the value at game
				// over.
				label.text = PlayerControls.score.ToString();
				break;
		}
	}
}
