using UnityEngine;

/// <summary>
/// Leaderboard button.
/// 
/// Usage: Attach to a UIButton object to (on click) broadcast 
/// a GameEvent.ShowLeaderboard event with the currently selected game mode.
/// </summary>
public class LeaderboardButton : MonoBehaviour
{
    private GameMode mode;

    private void Awake()
    {
        // Hide the leaderboard button if Amazon build
        if (SMFBuildSettings.amazon)
            this.gameObject.SetActive(false);

        // Registered in Awake so the selected mode is tracked even while this button is hidden for
        // the Amazon build.
        GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));
    }

    private void OnDestroy()
    {
        GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
    }

    private void ModeListener(GameMode data, GameEvent context)
    {
        if (context == GameEvent.ModeSelected)
            mode = data;
    }

    /// <summary>
    /// Called when the leaderboard button is tapped.
    /// </summary>
    private void OnClick()
    {
        // Until a ModeSelected event arrives, mode holds the enum default.
        GameEventDispatcher<GameMode>.Post(mode, GameEvent.ShowLeaderboard);
    }
}
