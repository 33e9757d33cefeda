/*
 * Controls gameplay video recording and sharing through Everyplay. The first video-button press
 * slides the recording buttons out; later presses toggle recording, swap the icon between record
 * and stop, and show a background flash while recording. A stop made through the button attaches
 * difficulty and score metadata and opens the sharing dialog. TapToStart reveals the share widget
 * where recording is supported, and CountDown or Back fold the buttons back when no recording is
 * in progress.
 */
using UnityEngine;


public class RecordingManager : MonoBehaviour
{
    public TweenPosition[] videoButtons;

    public UIButton recordButton;


    /// <summary>
    /// Whether the recording buttons are currently slid out.
    /// </summary>
    bool open;
    bool canRecord;
    /// <summary>
    /// Set by StopRecording and cleared by StartRecording, so OnRecordingStopped shares only
    /// recordings the player stopped.
    /// </summary>
    bool manuallyStopped;
    GameMode mode;

    public GameObject shareVideoWidget;

    public GameObject bgFlash;
    void IntegerListener(int data, GameEvent context)
    {
        switch (context)
        {
            case GameEvent.TapToStart:
                if (Everyplay.IsRecordingSupported())
                {
                    shareVideoWidget.SetActive(true);
                    canRecord = true;
                }
                break;
            case GameEvent.CountDown:
            case GameEvent.Back:
                // Skipped while recording, which leaves the buttons and the stop icon in place.
                if (!Everyplay.IsRecording())
                {
                    for (int i = 0; i < videoButtons.Length; i++)
                        videoButtons[i].ResetToBeginning();
                    ChangeSprite(recordButton, "UI-Icon-Movie");
                    open = false;
                }
                break;
        }
    }

    void ModeListener(GameMode data, GameEvent context)
    {
        if (context == GameEvent.ModeSelected)
            mode = data;
    }

    public void OnReadyForRecording(bool enabled)
    {
        canRecord = enabled;
        if (enabled)
            shareVideoWidget.SetActive(true);
        // The handler unsubscribes itself after the first readiness report, so it runs once.
        Everyplay.ReadyForRecording -= OnReadyForRecording;
    }

    public void OnRecordingStopped()
    {
        if (manuallyStopped)
        {
            Everyplay.SetMetadata("Difficulty", mode.ToString());
            Everyplay.SetMetadata("Score", PlayerControls.score);
            Share();
        }
        bgFlash.SetActive(false);
        ChangeSprite(recordButton, "UI-Icon-Record");
    }

    void Awake()
    {
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
        GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));
        Everyplay.ReadyForRecording += OnReadyForRecording;
        Everyplay.RecordingStopped += OnRecordingStopped;
    }

    void OnDestroy()
    {
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
        GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
        Everyplay.ReadyForRecording -= OnReadyForRecording;
        Everyplay.RecordingStopped -= OnRecordingStopped;
    }

    void StartRecording()
    {

        if (!Everyplay.IsRecording())
        {
            manuallyStopped = false;
            Everyplay.StartRecording();
        }
    }

    void StopRecording()
    {
        if (Everyplay.IsRecording())
        {
            manuallyStopped = true;
            Everyplay.StopRecording();
        }
    }

    void Share()
    {
        Everyplay.ShowSharingModal();
    }

    void ShowProfile()
    {
        Everyplay.Show();
    }

    public void OnProfileClick()
    {
        ShowProfile();
    }

    public void OnShareClick()
    {
        Share();
    }



    public void OnVideoClick()
    {

        // The first press only opens the buttons and shows the record icon; after that each press
        // toggles recording.
        if (!open)
        {

            foreach (TweenPosition tween in videoButtons)
                tween.PlayForward();
            open = true;
            ChangeSprite(recordButton, "UI-Icon-Record");

        }
        else
        {
            if (Everyplay.IsRecording())
            {
                StopRecording();
                bgFlash.SetActive(false);
                ChangeSprite(recordButton, "UI-Icon-Record");
            }
            else
            {
                StartRecording();
                bgFlash.SetActive(true);
                ChangeSprite(recordButton, "UI-Icon-Stop");
            }
        }
    }


    void ChangeSprite(UIButton button, string spriteName)
    {
        button.normalSprite = spriteName;
        button.hoverSprite = spriteName;
        button.pressedSprite = spriteName;
        button.disabledSprite = spriteName;

        // All four states get the same sprite, so the icon stays the same on hover or press. The
        // color is set to black and applied at once.
        button.defaultColor = Color.black;
        button.UpdateColor(true);
    }
}
