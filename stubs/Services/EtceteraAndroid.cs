// Stand-in for the EtceteraAndroid plug-in (device dialogs, notifications, share sheet): not rebuilt;
// an alert stays open until the host answers it, notifications are kept by request code until cancelled,
// and each call prints one line.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
    // Buttons of the open alert; null when no alert is open.
    public static string[] alertButtons;
    public static Dictionary<int, (int secondsFromNow, string title, string subtitle, string tickerText, string extraData)> notifications =
        new Dictionary<int, (int, string, string, string, string)>();
    public static string lastShareText;
    public static string lastShareImagePath;

    public static bool alertOpen
    {
        get { return alertButtons != null; }
    }

    public static void showAlert(string title, string message, string positiveButton)
    {
        Open(title, message, new[] { positiveButton });
    }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        Open(title, message, new[] { positiveButton, negativeButton });
    }

    private static void Open(string title, string message, string[] buttons)
    {
        alertButtons = buttons;
        Console.WriteLine("[EtceteraAndroid] alert \"" + title + "\": " + message + " [" + string.Join("] [", buttons) + "]");
    }

    // Host: answers the open alert with one of its buttons, or cancels it with null.
    public static void answerAlert(string button)
    {
        if (!alertOpen)
        {
            Console.WriteLine("[EtceteraAndroid] no alert is open");
            return;
        }
        if (button == null)
        {
            alertButtons = null;
            Console.WriteLine("[EtceteraAndroid] alert cancelled");
            EtceteraAndroidManager.RaiseAlertCancelled();
            return;
        }
        if (Array.IndexOf(alertButtons, button) < 0)
        {
            Console.WriteLine("[EtceteraAndroid] the alert has no button \"" + button + "\"");
            return;
        }
        alertButtons = null;
        Console.WriteLine("[EtceteraAndroid] alert answered: " + button);
        EtceteraAndroidManager.RaiseAlertButtonClicked(button);
    }

    /// <summary>
    /// This is only stored and printed, and nothing ever appears after secondsFromNow. The plug-in
    /// posts an Android notification once that time has passed.
    /// </summary>
    public static void scheduleNotification(int secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
    {
        notifications[requestCode] = (secondsFromNow, title, subtitle, tickerText, extraData);
        Console.WriteLine("[EtceteraAndroid] notification " + requestCode + " in " + secondsFromNow + "s: " + title + ": " + subtitle);
    }

    public static void cancelNotification(int requestCode)
    {
        bool removed = notifications.Remove(requestCode);
        Console.WriteLine("[EtceteraAndroid] notification " + requestCode + (removed ? " cancelled" : " cancelled (none scheduled)"));
    }

    /// <summary>
    /// This only records the text and image path. No share chooser opens, unlike the plug-in.
    /// </summary>
    public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string imagePath)
    {
        lastShareText = text;
        lastShareImagePath = imagePath;
        Console.WriteLine("[EtceteraAndroid] share \"" + chooserText + "\" subject \"" + subject + "\" image " + imagePath + ": " + text);
    }

    /// <summary>
    /// This only prints; isAmazon just picks which store name is printed. The plug-in opens the
    /// app's review page in that store.
    /// </summary>
    public static void openReviewPageInPlayStore(bool isAmazon)
    {
        Console.WriteLine("[EtceteraAndroid] review page opened (" + (isAmazon ? "Amazon Appstore" : "Play Store") + ")");
    }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
    public static event Action alertCancelledEvent;

    internal static void RaiseAlertButtonClicked(string button)
    {
        alertButtonClickedEvent?.Invoke(button);
    }

    internal static void RaiseAlertCancelled()
    {
        alertCancelledEvent?.Invoke();
    }
}
