/*
 * Slows game time in response to integer game events. A combo increase other than 1 starts a
 * regular slow-down that eases back to normal speed. Game over starts one with the game-over
 * duration and scale that snaps straight back. Countdown or cancel events restore normal speed at
 * once. The coroutine waits in real time, because scaled time is slowed, then posts
 * BulletTimeFinished. While one runs, isActive blocks a new combo slow-down.
 */
using UnityEngine;
using System.Collections;

/*
 * This script implements bullet time! Click objects quickly to chain sequences for higher scores...
 */
public class BulletTime : MonoBehaviour 
{
	/*
	 * The time scale is changed for both regular and game over bullet time
	 */
	public float regularTimeScale = 0.3f;
	public float gameOverTimeScale = 0.1f;
    public float regularDuration = 3f;
    public float gameOverDuration = 5f;
    private float scaleVelocity;
    private const string BULLET_TIME_FUNCTION = "StartBulletTime";
    private const float scaleBuffer = 0.01f;

    private bool isActive;

    private const float FADE_TIME = 6.5f;

    private float duration;
    private float minimumTimeScale;

	// Use this for initialization
	private void Start () 
	{
		GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
	}

	private void OnDestroy()
	{
		GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
	}

	public void IntegerListener(int data, GameEvent context)
	{
        if (context == GameEvent.ComboIncrease)
        {
            if (!isActive && data != 1)
            {
                // Stopping first leaves only one coroutine driving timeScale.
                StopAllCoroutines();
                duration = regularDuration;
                minimumTimeScale = regularTimeScale;
                StartCoroutine(BULLET_TIME_FUNCTION, true);
            }
        }

        else if (context == GameEvent.GameOver)
		{
            StopAllCoroutines();
            duration = gameOverDuration;
            minimumTimeScale = gameOverTimeScale;
            // Game over runs even when a slow-down is active and replaces it; false makes it snap
            // back to 1 instead of easing.
            StartCoroutine(BULLET_TIME_FUNCTION, false);
		}
        else if (context == GameEvent.CountDown || context == GameEvent.CancelBulletTime)
        {
            StopAllCoroutines();
            Time.timeScale = 1;
            isActive = false;
        }
	}

    private IEnumerator StartBulletTime(bool easeOut)
    {
        isActive = true;

        float timeAtCurrentFrame = 0;
        float deltaTime = 0;
        float timeAtLastFrame = 0;
        Time.timeScale = minimumTimeScale; // Set the time scale, in seconds per second
        
        // Wait for the duration in real time
        float targetTime = Time.realtimeSinceStartup + duration;
        // realtimeSinceStartup ignores timeScale, so the wait lasts duration seconds of wall time,
        // e.g. 3 at the default regular duration.
        while (Time.realtimeSinceStartup < targetTime)
        {
            yield return null;
        }
        
        scaleVelocity = 0;

        float i = 0;
        float rate = 1 / FADE_TIME;
        timeAtLastFrame = Time.realtimeSinceStartup;

        if (easeOut)
        {
            while (Time.timeScale != 1f)
            {
                timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = timeAtCurrentFrame - timeAtLastFrame;
                timeAtLastFrame = timeAtCurrentFrame;

                // i grows by real elapsed time at 1/6.5 per second, so the lerp factor reaches 1
                // and timeScale lands exactly on 1 within 6.5 real seconds, which ends the loop.
                i += deltaTime * rate;
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, i);

                yield return null;
            }
        }
        else
        {
            Time.timeScale = 1;
        }

        isActive = false;
        GameEventDispatcher<int>.Post(0, GameEvent.BulletTimeFinished);
    }
}
