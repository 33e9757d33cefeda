/*
 * Connects game modes to four Play Games leaderboards through PlayGameServices. It signs in
 * silently when play starts, reconciles locally stored best scores with the player's leaderboard
 * entries, posts new highs, opens a leaderboard view and looks up a rival score to beat. All of
 * this is skipped on builds where SMFBuildSettings.amazon is set. GPGManager results arrive
 * asynchronously, so handlers are detached and then reattached before each request, which keeps
 * repeated calls from stacking subscriptions. The challenger lookup holds its two callbacks in
 * fields until the scores arrive or fail. A second GetChallenger call made before the first one
 * answers replaces the earlier callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardManager : MonoBehaviour
{
	private const int RANK_BUFFER = 5;
	private const int LEADERBOARD_COUNT = 4;
    /// <summary>
    /// GetLeaderboardID, GetModeFromLeaderboard and the switch in CurrentUserScoreLoaded must all
    /// agree on which ID belongs to which mode.
    /// </summary>
    private const string EASY_LEADERBOARD_ID = "EASY_LEADERBOARD_ID_PLACEHOLDER";
    private const string HARD_LEADERBOARD_ID = "HARD_LEADERBOARD_ID_PLACEHOLDER";
    private const string INSANE_LEADERBOARD_ID = "INSANE_LEADERBOARD_ID_PLACEHOLDER";
    private const string GODLIKE_LEADERBOARD_ID = "GODLIKE_LEADERBOARD_ID_PLACEHOLDER";
	
    /// <summary>
    /// Public so PlayerControls can check it before posting a score. It becomes true only after a
    /// successful sign-in and false after a failed one.
    /// </summary>
    public bool leaderboardsLoaded;
	
    private int processCount;

    /// <summary>
    /// Callbacks from the latest GetChallenger call, held until the score load succeeds or fails.
    /// Both paths invoke them and then clear them.
    /// </summary>
    private System.Action<bool, long> challengerScoreReceived;
    private System.Action<bool, string> challengerNameReceived;

    private void Start()
    {
        GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
    }

    private void OnDestroy()
    {
        GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
    }

    private void IntegerListener(int data, GameEvent context)
    {
        // Sign-in is attempted on each TapToStart. Handlers are detached before being attached so
        // that repeated taps don't add duplicate subscriptions.
        if (context == GameEvent.TapToStart)
        {
            if (!SMFBuildSettings.amazon)
            {
                GPGManager.authenticationSucceededEvent -= AuthenticationSucceeded;
                GPGManager.authenticationFailedEvent -= AuthenticationFailed;
                GPGManager.authenticationSucceededEvent += AuthenticationSucceeded;
                GPGManager.authenticationFailedEvent += AuthenticationFailed;
                PlayGameServices.attemptSilentAuthentication();
            }
        }
    }

	public void ShowLeaderboard(GameMode mode)
	{
        if (!SMFBuildSettings.amazon)
            PlayGameServices.showLeaderboard(GetLeaderboardID(mode));
	}

	public void PostHighScore(int score, GameMode mode)
	{
        if (!SMFBuildSettings.amazon)
            PlayGameServices.submitScore(GetLeaderboardID(mode), score);
	}

	/// <summary>
	/// A successful sign-in starts the best-score reconciliation across all four leaderboards.
	/// </summary>
	private void AuthenticationSucceeded(string result)
	{
		leaderboardsLoaded = true;

		CheckBestScores();
	}

	private void AuthenticationFailed(string result)
	{
		leaderboardsLoaded = false;
	}

    /// <summary>
    /// On a load failure, both callbacks are told there is no challenger (false with 0, false with
    /// null) and are then cleared.
    /// </summary>
    private void LeaderboardFailedToLoad(string leaderboardID, string error)
    {
        if(challengerScoreReceived != null)
            challengerScoreReceived(false, 0);
        if(challengerNameReceived != null)
            challengerNameReceived(false, null);

        challengerScoreReceived = null;
        challengerNameReceived = null;
    }

    /// <summary>
    /// Scans the loaded scores in the order received and reports the first one above the stored
    /// best. The mode is taken from the first entry's leaderboard ID. For example, with a best of
    /// 120 and values 300, 150, 90, the value 300 is reported.
    /// </summary>
    private void LeaderboardLoaded(List<GPGScore> scores)
    {
        if (scores.Count > 0)
        {
            // get our scores then compare
            int currentScore = PlayerPrefs.GetInt("bestScore" + GetModeFromLeaderboard(scores[0].leaderboardId).ToString());
            for (int i = 0; i < scores.Count; i++)
            {
                // give the first one good enough to beat us
                if (scores[i].value > currentScore)
                {
                    if (challengerScoreReceived != null)
                    {
                        challengerScoreReceived(true, scores[i].value);
                        challengerNameReceived(true, scores[i].displayName);

                        challengerScoreReceived = null;
                        challengerNameReceived = null;
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        // Reached when the list is empty, when no score beats the stored best, or when no score
        // callback was waiting. The callbacks that are set receive false.
        if(challengerScoreReceived != null)
            challengerScoreReceived(false, 0);
        if(challengerNameReceived != null)
            challengerNameReceived(false, null);

        challengerScoreReceived = null;
        challengerNameReceived = null;
    }

    // check to see if the leaderboard has a better score than us
    private void CheckBestScores()
    {
        // Only the success event is hooked. Results for all four boards come back through the same
        // handler and are told apart by leaderboardId.
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= CurrentUserScoreLoaded;
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += CurrentUserScoreLoaded;

        PlayGameServices.loadCurrentPlayerLeaderboardScore(LeaderboardManager.EASY_LEADERBOARD_ID, GPGLeaderboardTimeScope.AllTime);
        PlayGameServices.loadCurrentPlayerLeaderboardScore(LeaderboardManager.HARD_LEADERBOARD_ID, GPGLeaderboardTimeScope.AllTime);
        PlayGameServices.loadCurrentPlayerLeaderboardScore(LeaderboardManager.INSANE_LEADERBOARD_ID, GPGLeaderboardTimeScope.AllTime);
        PlayGameServices.loadCurrentPlayerLeaderboardScore(LeaderboardManager.GODLIKE_LEADERBOARD_ID, GPGLeaderboardTimeScope.AllTime);
    }

    /// <summary>
    /// Syncs each mode both ways. A higher leaderboard value replaces the local best; for example,
    /// 250 online versus 180 locally stores 250. A higher local best is posted, and equal values
    /// change nothing. An ID matching no case is treated as Easy.
    /// </summary>
    private void CurrentUserScoreLoaded(GPGScore score)
    {
        // update leaderboard if lost progress
        GameMode mode = GameMode.Easy;
        switch (score.leaderboardId)
        {
            case LeaderboardManager.EASY_LEADERBOARD_ID:
                mode = GameMode.Easy;
                break;
            case LeaderboardManager.HARD_LEADERBOARD_ID:
                mode = GameMode.Hard;
                break;
            case LeaderboardManager.INSANE_LEADERBOARD_ID:
                mode = GameMode.Insane;
                break;
            case LeaderboardManager.GODLIKE_LEADERBOARD_ID:
                mode = GameMode.Godlike;
                break;
        }

        int currentScore = PlayerPrefs.GetInt("bestScore" + mode.ToString());

        // update score if leaderboard is higher
        if (score.value > currentScore)
        {
            // PlayerPrefs.SetInt takes an int, so the leaderboard value is narrowed to fit.
            PlayerPrefs.SetInt("bestScore" + mode.ToString(), (int)score.value);
        }
        // update leaderboard if ours is higher
        else if (score.value < currentScore)
        {
            // This path only runs after a Play Games sign-in, so the amazon check inside
            // PostHighScore passes.
            PostHighScore(currentScore, mode);
        }
    }

    /// <summary>
    /// The callbacks are stored before the request so that LeaderboardLoaded or
    /// LeaderboardFailedToLoad can answer later. On amazon builds they are answered at once with
    /// false.
    /// </summary>
    public void GetChallenger(GameMode mode, System.Action<bool, long> challengerScoreReceived, System.Action<bool, string> challengerNameReceived)
    {
        this.challengerScoreReceived = challengerScoreReceived;
        this.challengerNameReceived = challengerNameReceived;

        if (!SMFBuildSettings.amazon)
        {
            GPGManager.loadScoresSucceededEvent -= LeaderboardLoaded;
            GPGManager.loadScoresFailedEvent -= LeaderboardFailedToLoad;
            GPGManager.loadScoresSucceededEvent += LeaderboardLoaded;
            GPGManager.loadScoresFailedEvent += LeaderboardFailedToLoad;

            PlayGameServices.loadScoresForLeaderboard(GetLeaderboardID(mode), GPGLeaderboardTimeScope.AllTime, false, true);
        }
        else
        {
            if(challengerScoreReceived != null)
                challengerScoreReceived(false, 0);
            if(challengerNameReceived != null)
                challengerNameReceived(false, null);
        }
    }

    /// <summary>
    /// Inverse of GetLeaderboardID. Unknown IDs map to Easy, so their scores are compared against
    /// the Easy best.
    /// </summary>
    private GameMode GetModeFromLeaderboard(string id)
    {
        if (id.Equals(LeaderboardManager.EASY_LEADERBOARD_ID))
            return GameMode.Easy;
        if (id.Equals(LeaderboardManager.HARD_LEADERBOARD_ID))
            return GameMode.Hard;
        if (id.Equals(LeaderboardManager.INSANE_LEADERBOARD_ID))
            return GameMode.Insane;
        if (id.Equals(LeaderboardManager.GODLIKE_LEADERBOARD_ID))
            return GameMode.Godlike;

        return GameMode.Easy;
    }

	/// <summary>
	/// Any mode other than the four listed falls back to the Easy leaderboard.
	/// </summary>
	private string GetLeaderboardID(GameMode mode)
	{
		switch(mode)
		{
			case GameMode.Easy:
			return LeaderboardManager.EASY_LEADERBOARD_ID;
			case GameMode.Hard:
			return LeaderboardManager.HARD_LEADERBOARD_ID;
			case GameMode.Insane:
			return LeaderboardManager.INSANE_LEADERBOARD_ID;
			case GameMode.Godlike:
			return LeaderboardManager.GODLIKE_LEADERBOARD_ID;
		}

		return LeaderboardManager.EASY_LEADERBOARD_ID;
	}

	/// <summary>
	/// Opens the leaderboard for the mode carried by a ShowLeaderboard event.
	/// </summary>
	private void ModeListener(GameMode mode, GameEvent context)
	{
		if(context == GameEvent.ShowLeaderboard)
			ShowLeaderboard(mode);
	}
}
