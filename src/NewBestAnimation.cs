/*
 * Plays the new-best animation on the game-over screen. A NewBest bool event enables the animator
 * and records whether the round set a record. ShowGameOver then either moves the score label to
 * scoreBestPos and cancels bullet time for a record, or restores the label's normal position.
 * CountDown or Back clear the animation and, after a delay, reset the record label and disable the
 * animator.
 */
using UnityEngine;
using System.Collections;

public class NewBestAnimation : MonoBehaviour 
{
    public Vector3 scoreBestPos;
    public Transform scoreTransform;
    public UILabel recordLabel;
    private Vector3 scoreNormalPos;
    private Animator animator;
    private bool newBest;
    private Vector3 originalPos;

    private void Start()
    {
        originalPos = transform.localPosition;
        // The score label's starting position is captured here as its normal position, so it must
        // already be in place when Start runs.
        scoreNormalPos = scoreTransform.localPosition;
        animator = GetComponent<Animator>();
        GameEventDispatcher<bool>.AddReceiver(new GameEventListener<bool>(BoolListener));
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
    }

    private void OnDestroy()
    {
        GameEventDispatcher<bool>.RemoveReceiver(new GameEventListener<bool>(BoolListener));
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
    }

    private void BoolListener(bool data, GameEvent context)
    {
        if (context == GameEvent.NewBest)
        {
            animator.enabled = true;
            newBest = data;
        }
    }

    private IEnumerator DelayDisable()
    {
        // Waiting 0.75 s of scaled time keeps the animator running after NewBest is cleared before
        // it is turned off; the label also returns from the ModeUnlocked text.
        yield return new WaitForSeconds(0.75f);
        recordLabel.text = "NEW RECORD!!";
        animator.enabled = false;
    }

    private void IntegerListener(int data, GameEvent context)
    {
        switch (context) 
        {
            case GameEvent.CountDown:
            case GameEvent.Back:
                animator.SetBool("NewBest", false);
                StartCoroutine(DelayDisable());

                break;

            case GameEvent.ShowGameOver:
                if (newBest)
                {
                    scoreTransform.localPosition = scoreBestPos;
                    GameEventDispatcher<int>.Post(0, GameEvent.CancelBulletTime);
                    animator.SetBool("NewBest", true);
                }
                else 
                {
                    animator.SetBool("NewBest", false);
                    scoreTransform.localPosition = scoreNormalPos;
                }

                break;

            case GameEvent.ModeUnlocked:
                recordLabel.text = "NEW DIFFICULTY!!";
                break;
        }
        
    }
}
