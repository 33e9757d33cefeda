/*
 * Plays an attached TweenColor forward when a bool event's context is in showEvents, and in
 * reverse when it is in hideEvents. Start throws if no TweenColor is attached. Show events are
 * checked first, so an event listed in both arrays plays forward.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("NGUI/GameOnEvent/TweenColor")]
public class ColorTweenOnEvent : MonoBehaviour
{
    public bool inOut = false;
    TweenColor tweener;
    public GameEvent[] showEvents;
    public GameEvent[] hideEvents;
    void Start()
    {
        tweener = GetComponent<TweenColor>();

        if (tweener == null)
        {
            throw new UnityException("Class needs type of UITweener attached");
        }
        GameEventDispatcher<bool>.AddReceiver(new GameEventListener<bool>(BoolListener));
    }

    void OnDestroy()
    {
        GameEventDispatcher<bool>.RemoveReceiver(new GameEventListener<bool>(BoolListener));
    }

    void BoolListener(bool data, GameEvent context)
    {
        // The payload is stored for every bool event, whether or not it matches.
        inOut = data;
        ShowHide(context);
    }

    void ShowHide(GameEvent context)
    {
        foreach (GameEvent g in showEvents)
        {
            if (context == g)
            {
                // Running coroutines on this component are stopped before a new tween direction
                // starts.
                StopAllCoroutines();
                tweener.PlayForward();
                return;
            }
        }

        foreach (GameEvent d in hideEvents)
        {
            if (context == d)
            {
                StopAllCoroutines();
                tweener.PlayReverse();
                return;
            }
        }
    }

    public void TweenFinished()
    {

    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.4f);
        tweener.Play(false);
    }
}
