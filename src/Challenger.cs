/*
 * Shows a leaderboard challenger for the selected mode after a game ends. On GameOver it asks the
 * leaderboard manager for a challenger and passes two callbacks: one fills the score and the other
 * the name. The four widgets stay invisible until the name callback succeeds. They are hidden
 * again if that callback fails or if the leaderboards are not loaded. The mode comes from
 * ModeSelected events.
 */
using UnityEngine;

public class Challenger : MonoBehaviour
{

    public LeaderboardManager leaderboardManager;
    public UILabel scoreLabel;
    public UILabel nameLabel;
    public UISprite background;
    public UILabel title;
    GameMode mode;

    void Awake()
    {
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
        GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));

        // The widgets start hidden so nothing appears before a challenger is found.
        scoreLabel.alpha = 0;
        nameLabel.alpha = 0;
        title.alpha = 0;
        background.alpha = 0;
    }

    void OnDestroy()
    {
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
        GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
    }

    void IntegerListener(int data, GameEvent context)
    {
        switch (context)
        {
            case GameEvent.GameOver:
                // Without loaded leaderboards no request is made and the widgets are hidden
                // instead.
                if (leaderboardManager.leaderboardsLoaded)
                    leaderboardManager.GetChallenger(mode, ChallengerScoreFound, ChallengerNameFound);
                else
                {
                    scoreLabel.alpha = 0;
                    nameLabel.alpha = 0;
                    title.alpha = 0;
                    background.alpha = 0;
                }


                break;
        }
    }

    void ChallengerScoreFound(bool success, long score)
    {
        if (success)
        {
            scoreLabel.text = score.ToString();
            // A successful name callback replaces this text with the found name.
            nameLabel.text = gameObject.name;
        }
    }

    void ChallengerNameFound(bool success, string name)
    {
        if (success)
        {
            scoreLabel.alpha = 1;
            nameLabel.alpha = 1;
            title.alpha = 1;
            background.alpha = 1;
            // Appends ": " so the name reads as a prefix to the score.
            nameLabel.text = name + ": ";
        }
        else
        {
            scoreLabel.alpha = 0;
            nameLabel.alpha = 0;
            title.alpha = 0;
            background.alpha = 0;
        }
    }

    void ModeListener(GameMode data, GameEvent context)
    {
        if (context == GameEvent.ModeSelected) mode = data;
    }
}
