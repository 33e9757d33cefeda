/// <summary>
/// Every event posted through GameEventDispatcher. ShowSettings is posted by the settings button.
/// </summary>
public enum GameEvent
{
    Back,
    BulletTimeFinished,
    CancelBulletTime,
    ComboIncrease,
    CountDown,
    CountDownSound,
    FreeFlash,
    GameOver,
    LifeLost,
    ModeSelected,
    ModeUnlocked,
    NewBest,
    ShotFired,
    ShowGameOver,
    ShowLeaderboard,
    ShowRanks,
    ShowSettings,
    Start,
    TapToStart
}
