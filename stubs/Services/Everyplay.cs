// Stand-in for the Everyplay plug-in (gameplay video): not rebuilt; recording is supported and only
// tracked, ReadyForRecording answers each handler once as it subscribes, and each call prints one line.
using System;

public static class Everyplay
{
    public static bool recording;
    private static Action<bool> readyForRecording;

    public static event Action RecordingStopped;

    public static event Action<bool> ReadyForRecording
    {
        add
        {
            readyForRecording += value;
            value(true);
        }
        remove
        {
            readyForRecording -= value;
        }
    }

    public static bool IsRecordingSupported()
    {
        return true;
    }

    public static bool IsRecording()
    {
        return recording;
    }

    public static void StartRecording()
    {
        recording = true;
        Console.WriteLine("[Everyplay] recording started");
    }

    public static void StopRecording()
    {
        if (!recording)
        {
            Console.WriteLine("[Everyplay] not recording");
            return;
        }
        recording = false;
        Console.WriteLine("[Everyplay] recording stopped");
        RecordingStopped?.Invoke();
    }

    public static void SetMetadata(string key, object value)
    {
        Console.WriteLine("[Everyplay] metadata " + key + " = " + value);
    }

    public static void ShowSharingModal()
    {
        Console.WriteLine("[Everyplay] sharing modal shown");
    }

    public static void Show()
    {
        Console.WriteLine("[Everyplay] profile shown");
    }
}
