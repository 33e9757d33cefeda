/*
 * Relays an animation's finish as the configured game event with payload 0.
 */
using UnityEngine;

public class AnimationCompleteEvent : MonoBehaviour {
	
	public GameEvent finishedEvent;
	
	public void AnimationFinished()
	{
		GameEventDispatcher<int>.Post(0, finishedEvent);
	}
}
