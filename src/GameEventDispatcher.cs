/*
 * Static broadcast list kept per payload type T. Every listener added for T receives each Post of
 * T along with its GameEvent context.
 */
using System.Collections.Generic;

public static class GameEventDispatcher<T>
{
	static readonly List<GameEventListener<T>> receivers = new List<GameEventListener<T>>();
	
	public static void AddReceiver(GameEventListener<T> aListener)
	{
		lock(receivers)
			receivers.Add(aListener);
	}
	
	public static void RemoveReceiver(GameEventListener<T> aListener)
	{
		lock(receivers)
			receivers.Remove(aListener);
	}

	public static void Post(T data, GameEvent context)
	{
		// Listeners run in the order they were added, and one added twice is called twice.
		foreach(GameEventListener<T> item in receivers)
		{
			item(data, context);
		}
	}
}
