/// <summary>
/// Four modes from Easy to Godlike; ResetEvents clears and re-prints this type's dispatcher.
/// </summary>
public enum GameMode
{
    Easy,
    Hard,
    Insane,
    Godlike
}
