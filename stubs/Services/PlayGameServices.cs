// Stand-in for the Play Game Services plug-in (sign-in, leaderboards): not rebuilt; silent sign-in
// succeeds as "Player", each board keeps every player's best score, the loads answer at once through
// GPGManager's events, and each call prints one line.
using System;
using System.Collections.Generic;
using System.Linq;

public enum GPGLeaderboardTimeScope
{
    AllTime
}

public class GPGScore
{
    public string leaderboardId;
    public long value;
    public string displayName;
}

public static class PlayGameServices
{
    public const string localPlayerName = "Player";

    // Leaderboard id -> player name -> best score.
    public static Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

    /// <summary>
    /// Sign-in always succeeds here. The plug-in can instead raise authenticationFailedEvent.
    /// </summary>
    public static void attemptSilentAuthentication()
    {
        Console.WriteLine("[PlayGameServices] signed in as " + localPlayerName);
        GPGManager.RaiseAuthenticationSucceeded(localPlayerName);
    }

    public static void submitScore(string leaderboardId, long score)
    {
        Dictionary<string, long> board = Board(leaderboardId);
        long best;
        if (!board.TryGetValue(localPlayerName, out best) || score > best)
            board[localPlayerName] = best = score;
        Console.WriteLine("[PlayGameServices] submitScore " + leaderboardId + ": " + score + " (best " + best + ")");
    }

    public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope)
    {
        long value;
        Board(leaderboardId).TryGetValue(localPlayerName, out value);
        Console.WriteLine("[PlayGameServices] player score on " + leaderboardId + ": " + value);
        GPGManager.RaiseLoadCurrentPlayerLeaderboardScoreSucceeded(Score(leaderboardId, localPlayerName, value));
    }

    /// <summary>
    /// timeScope, isSocial and personalWindow are ignored, so every stored score comes back ranked.
    /// The plug-in narrows the results by time span, to friends, or to a window around the player.
    /// </summary>
    public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
    {
        List<GPGScore> scores = Ranked(leaderboardId);
        Console.WriteLine("[PlayGameServices] loaded " + scores.Count + " scores from " + leaderboardId);
        GPGManager.RaiseLoadScoresSucceeded(scores);
    }

    /// <summary>
    /// This prints the ranking instead of opening the plug-in's leaderboard screen.
    /// </summary>
    public static void showLeaderboard(string leaderboardId)
    {
        List<GPGScore> scores = Ranked(leaderboardId);
        string entries = scores.Count == 0 ? "(empty)" : string.Join(", ", scores.Select(s => s.displayName + ": " + s.value));
        Console.WriteLine("[PlayGameServices] leaderboard " + leaderboardId + ": " + entries);
    }

    // Test only: puts another player's score on a board.
    public static void putScore(string leaderboardId, string displayName, long value)
    {
        Board(leaderboardId)[displayName] = value;
        Console.WriteLine("[PlayGameServices] putScore " + leaderboardId + ": " + displayName + ": " + value);
    }

    private static Dictionary<string, long> Board(string leaderboardId)
    {
        Dictionary<string, long> board;
        if (!boards.TryGetValue(leaderboardId, out board))
            boards[leaderboardId] = board = new Dictionary<string, long>();
        return board;
    }

    private static List<GPGScore> Ranked(string leaderboardId)
    {
        return Board(leaderboardId).OrderByDescending(e => e.Value).ThenBy(e => e.Key, StringComparer.Ordinal)
            .Select(e => Score(leaderboardId, e.Key, e.Value)).ToList();
    }

    private static GPGScore Score(string leaderboardId, string displayName, long value)
    {
        return new GPGScore { leaderboardId = leaderboardId, displayName = displayName, value = value };
    }
}

public static class GPGManager
{
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
    public static event Action<List<GPGScore>> loadScoresSucceededEvent;
#pragma warning disable CS0067 // subscribed by the game; sign-in and loads never fail here
    public static event Action<string> authenticationFailedEvent;
    public static event Action<string, string> loadScoresFailedEvent;
#pragma warning restore CS0067

    internal static void RaiseAuthenticationSucceeded(string playerName)
    {
        authenticationSucceededEvent?.Invoke(playerName);
    }

    internal static void RaiseLoadCurrentPlayerLeaderboardScoreSucceeded(GPGScore score)
    {
        loadCurrentPlayerLeaderboardScoreSucceededEvent?.Invoke(score);
    }

    internal static void RaiseLoadScoresSucceeded(List<GPGScore> scores)
    {
        loadScoresSucceededEvent?.Invoke(scores);
    }
}
