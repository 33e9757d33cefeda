/*
 * Shows the stored best score for one game mode, read from PlayerPrefs under "bestScore" plus the
 * mode name, and re-reads it whenever an int event listed in updateEvents arrives.
 */
using UnityEngine;

public class ScoreScroll : MonoBehaviour
{
    public GameEvent[] updateEvents;
    public GameMode mode;
    private UILabel label;

    private void Awake()
    {
        label = GetComponent<UILabel>();
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
        // A missing key reads as 0, so a never-played mode shows "0".
        label.text = PlayerPrefs.GetInt("bestScore" + mode.ToString()).ToString();
    }

    private void OnDestroy()
    {
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
    }

    private void IntegerListener(int data, GameEvent gameEvent)
    {
        foreach (GameEvent ge in updateEvents)
        {
            if (ge == gameEvent)
            {
                label.text = PlayerPrefs.GetInt("bestScore" + mode.ToString()).ToString();
            }
        }
    }
}
