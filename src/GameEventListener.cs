/// <summary>
/// The handler shape for game events: the posted data plus its GameEvent context.
/// </summary>
public delegate void GameEventListener<T>(T data, GameEvent context);
