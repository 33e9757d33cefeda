/*
 * Schedules an Android rank-up reminder whose delay grows from one day to three days and then
 * stops. On start and on resume it cancels the pending reminder, advances the delay step, and
 * records that step with the current hour. On pause and on destroy it schedules a notification
 * with the points still needed in the selected mode. ClearReminder promotes the recorded step only
 * after more hours than that step have passed.
 */
using UnityEngine;
using System;

public class ReminderManager : MonoBehaviour
{
    public RankManager rankManager;

    const int HOURS_PER_DAY = 24;
    const int DAY_1 = HOURS_PER_DAY;
    const int DAY_3 = 3 * HOURS_PER_DAY;
    const int DAY_NEVER = 1337;
    
    /// <summary>
    /// The notification id reuses the DAY_NEVER value, so cancel and schedule always target the
    /// same notification.
    /// </summary>
    const int REQUEST_CODE = DAY_NEVER;

    const int HOURS_TO_SECONDS = 60 * 60;

    const string LAST_REMINDER_HOURS = "lastReminderHoursKey";
    const string LAST_REMINDER_LENGTH = "lastReminderLengthKey";
    const string CURRENT_LENGTH = "currentLengthKey";

    public static readonly System.DateTime Jan1st1970 = new System.DateTime
    (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    int currentLength;
    GameMode mode;


    // Use this for initialization
    void Start()
    {
        ClearReminder();
        PlanReminder();

        GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
    }

    void IntegerListener(int data, GameEvent context)
    {
        if (context == GameEvent.TapToStart)
        {

        }
    }

    void ModeListener(GameMode data, GameEvent context)
    {
        if (context == GameEvent.ModeSelected)
            mode = data;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) SetReminder();
        else
        {
            ClearReminder();
            PlanReminder();
        }
    }


    void PlanReminder()
    {

        // Unset reads as 0 and plans 24 hours; a stored 24 plans 72, and a stored 72 plans
        // DAY_NEVER, which ends reminders.
        currentLength = PlayerPrefs.GetInt(CURRENT_LENGTH, 0);

        switch (currentLength)
        {
            case 0: currentLength = DAY_1; break;
            case DAY_1: currentLength = DAY_3; break;
            case DAY_3: currentLength = DAY_NEVER; break;
        }

        // Once reminders have ended, no step or hour is recorded.
        if (currentLength != DAY_NEVER)
        {
            PlayerPrefs.SetInt(LAST_REMINDER_LENGTH, currentLength);
            PlayerPrefs.SetInt(LAST_REMINDER_HOURS, CurrentTimeHours());
        }
    }

    void OnDestroy()
    {
        GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
        SetReminder();
    }

    public static long CurrentTimeMillis()
    {
        return (long)(System.DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }

    public static long CurrentTimeSeconds()
    {
        return CurrentTimeMillis() / 1000;
    }

    public static int CurrentTimeMinutes()
    {
        return (int)(CurrentTimeSeconds() / 60);
    }

    public static int CurrentTimeHours()
    {
        // Whole hours since the Unix epoch, truncated at each division.
        return CurrentTimeMinutes() / 60;
    }

    void SetReminder()
    {
        if (currentLength != DAY_NEVER)
        {
			int ptsToRank = rankManager.GetRemainingForRank(mode);
			string ptsMsg = ptsToRank == 1 ? " point" : " points";
			// With 250 points left in Hard the text is "250 points to your next Hard rank!";
			// exactly 1 uses "point".
			string msg = ptsToRank + ptsMsg + " to your next " + mode.ToString() + " rank!";
			// The delay is converted to seconds, so 24 hours becomes 86400.
			EtceteraAndroid.scheduleNotification(currentLength * HOURS_TO_SECONDS, "Rank Up", msg, msg, "", REQUEST_CODE);
        }
    }

    void ClearReminder()
    {
        EtceteraAndroid.cancelNotification(REQUEST_CODE);

        int curHours = CurrentTimeHours();
        int lastHours = PlayerPrefs.GetInt(LAST_REMINDER_HOURS, 1110000000);
        int lastLength = PlayerPrefs.GetInt(LAST_REMINDER_LENGTH, -1);

        // With a 24-hour step recorded at hour H, a return at H+25 advances the next plan to 72
        // hours; a return at H+10 plans 24 hours again.
        if (lastLength != -1 && curHours - lastHours > lastLength)
            PlayerPrefs.SetInt(CURRENT_LENGTH, lastLength);
    }
}
