using UnityEngine;
using System.Collections;

/// <summary>
/// Retry button.
/// 
/// Usage: Attach to a UIButton object to (on click) broadcast 
/// a GameEvent.CountDown event, or a GameEvent.Back event after a mode was unlocked.
/// </summary>
public class RetryButton : MonoBehaviour
{
    public UILabel buttonLabel;
    /// <summary>
    /// Reset to CountDown by CountDown or Back; after ModeUnlocked the next click goes back to the
    /// menu instead.
    /// </summary>
    private GameEvent dispatchEvent = GameEvent.CountDown;

    private void Awake()
    {
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
    }

    private void OnDestroy()
    {
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
    }

    private void IntegerListener(int data, GameEvent context)
    {
        switch (context)
        {
            case GameEvent.CountDown:
            case GameEvent.Back:
                buttonLabel.text = "RETRY";
                dispatchEvent = GameEvent.CountDown;
                break;

            case GameEvent.ModeUnlocked:
                dispatchEvent = GameEvent.Back;
                buttonLabel.text = "BRING IT ON!";
                break;
        }
    }

    private void OnClick()
    {
        GameEventDispatcher<int>.Post(0, dispatchEvent);
    }

    /// <summary>
    /// Never started here.
    /// </summary>
    private IEnumerator DelayReset()
    {
        yield return new WaitForSeconds(0.75f);
        buttonLabel.text = "RETRY";
        dispatchEvent = GameEvent.CountDown;
    }
}
