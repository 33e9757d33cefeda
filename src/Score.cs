/*
 * Shows the running score during play. It is hidden at start, reset to "0" on CountDown, made
 * visible on Start and then refreshed each frame from PlayerControls.score, and hidden again on
 * Back.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
    private UILabel label;
    private bool playing;

    private void Start()
    {
        label = GetComponent<UILabel>();
        label.alpha = 0f;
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
                label.text = "0";
                break;

            case GameEvent.Start:
                playing = true;
                label.alpha = 1f;
                break;

            case GameEvent.Back:
                label.alpha = 0f;
                playing = false;
                break;
        }
    }

    private void Update()
    {
        // The label only refreshes while playing is set, so after Back the last shown text stays
        // until the next CountDown.
        if (playing)
            label.text = "Score: " + PlayerControls.score;
    }
}
