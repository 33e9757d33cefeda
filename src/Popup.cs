/*
 * Slides a UI element in and out with its TweenPosition in response to game events posted with
 * GameObject or int data. Start treats the current position as the visible or the hidden end of
 * the tween, depending on startHidden, and displayed tracks which end the element sits at. A
 * matching show event plays toward the visible end only when hidden, and a hide event plays back
 * only when shown. The static popupActive flag mirrors the last such change across all popups.
 */
using UnityEngine;

/// <summary>
/// Popup script.
/// 
/// Move element from screen in/out based on start value and tween response to event params
/// </summary>
public class Popup : MonoBehaviour
{
    public static bool popupActive = false;
    public GameEvent[] showEvents;
    public GameEvent[] hideEvents;
    public bool startHidden = true;
    private bool displayed;
    private TweenPosition tweener;


    // Use this for initialization
    private void Start()
    {
        tweener = GetComponent<TweenPosition>();
        if (tweener == null)
        {
            // Throws from Start when no TweenPosition is attached, so the listeners below are
            // never registered.
            throw new UnityException("Class needs type of UITweener attached");
        }

        if (!startHidden)
        {
            tweener.from = transform.localPosition;
        }
        else
        {
            tweener.to = transform.localPosition;
            // Playing backward moves the element toward the tween's from end, so the position it
            // has in the scene becomes the shown end.
            tweener.Play(false);
        }

        displayed = !startHidden;
        GameEventDispatcher<GameObject>.AddReceiver(new GameEventListener<GameObject>(GUIFrameListener));
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(GUIIntegerListener));
    }

    private void OnDestroy()
    {
        GameEventDispatcher<GameObject>.RemoveReceiver(new GameEventListener<GameObject>(GUIFrameListener));
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(GUIIntegerListener));
    }

    private void GUIFrameListener(GameObject data, GameEvent buttonEvent)
    {
        ShowHide(buttonEvent);
    }

    private void GUIIntegerListener(int data, GameEvent buttonEvent)
    {
        ShowHide(buttonEvent);
    }

    private void ShowHide(GameEvent buttonEvent)
    {
        foreach (GameEvent showEvent in showEvents)
        {
            if (buttonEvent == showEvent && !displayed)
            {
                displayed = true;
                popupActive = true;
                if (startHidden)
                {
                    tweener.Play(true);
                }
                else
                {

                    tweener.Play(false);
                }

                return;
            }
        }

        foreach (GameEvent hideEvent in hideEvents)
        {
            if (buttonEvent == hideEvent && displayed)
            {
                if (startHidden)
                {
                    tweener.Play(false);
                }
                else
                {
                    tweener.Play(true);
                }
                displayed = false;
                popupActive = false;
                return;
            }
        }
    }
}
