/*
 * Shows or hides this object when a GameObject or int event's context is in its show or hide
 * lists. Hiding moves the object far off-screen at once and deactivates it a frame later. Showing
 * cancels any pending deactivation, moves the object to its local origin and activates it. The
 * displayed flag skips events that would not change the state. The static flag records the last
 * Show or Hide across all instances.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("NGUI/GameOnEvent/EnableDisable")]
public class EnableDisableOnEvent : MonoBehaviour
{
    public GameObject gameObjRef;

    public GameEvent[] showEvents;
    public GameEvent[] hideEvents;

    bool displayed;
    public bool GetDisplayed() { return displayed; }

    public bool startHidden = true;
    public static bool popupActive = false;

    void Awake()
    {
        // The public field is overwritten with this object, so any Inspector assignment is
        // replaced.
        gameObjRef = gameObject;
    }

    void Start()
    {
        if (startHidden)
        {
            // Uses the same off-screen position as Hide, so a hidden start looks the same as a
            // hidden state.
            transform.localPosition = new Vector3(-10000.0f, -10000.0f, 0.0f);
        }
        displayed = !startHidden;

        GameEventDispatcher<GameObject>.AddReceiver(new GameEventListener<GameObject>(GUIFrameListener));
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(GUIIntegerListener));
    }

    void OnDestroy()
    {
        GameEventDispatcher<GameObject>.RemoveReceiver(new GameEventListener<GameObject>(GUIFrameListener));
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(GUIIntegerListener));
    }

    void GUIFrameListener(GameObject data, GameEvent buttonEvent)
    {
        ShowHide(buttonEvent);
    }

    void GUIIntegerListener(int data, GameEvent buttonEvent)
    {
        ShowHide(buttonEvent);
    }

    public void Show()
    {
        // Cancels an InActiveDelay still pending from an earlier Hide, which would otherwise
        // deactivate the object just after it is shown.
        StopAllCoroutines();
        displayed = true;
        popupActive = true;
        transform.localPosition = Vector3.zero;
        NGUITools.SetActive(gameObject, true);
    }

    public void Hide()
    {
        transform.localPosition = new Vector3(-10000.0f, -10000.0f, 0.0f);
        // Unity cannot start a coroutine on an inactive object, so an already inactive object is
        // only moved.
        if (gameObject.activeInHierarchy) StartCoroutine(InActiveDelay());
        displayed = false;
        // This flag is shared by every instance; the most recent Show or Hide on any instance sets
        // it.
        popupActive = false;
    }

    void ShowHide(GameEvent buttonEvent)
    {
        foreach (GameEvent g in showEvents)
        {
            if (buttonEvent == g)
            {
                if (!displayed)
                {
                    Show();
                    return;
                }
            }
        }

        foreach (GameEvent d in hideEvents)
        {
            if (buttonEvent == d)
            {
                if (displayed)
                {
                    Hide();
                    return;
                }
            }
        }
    }

    IEnumerator InActiveDelay()
    {
        yield return null;
        NGUITools.SetActive(gameObject, false);
    }

}
