// Stand-in for the "Advanced C# Messenger" event hub (Messenger with its Callback delegates): named
// events, listeners added and removed per name, broadcast to every listener of that name. A
// broadcast with no listener does nothing; a listener or broadcast whose argument types differ from
// those already registered under the name throws.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public static class Messenger
{
	static readonly Dictionary<string, Delegate> s_Events = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		Callback c = Find<Callback>(eventType);
		if (c != null) c();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Callback<T> c = Find<Callback<T>>(eventType);
		if (c != null) c(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		Callback<T, U> c = Find<Callback<T, U>>(eventType);
		if (c != null) c(arg1, arg2);
	}

	// Drops every listener (MessengerHelper calls it when it is disabled).
	public static void Cleanup()
	{
		s_Events.Clear();
	}

	static void Add(string eventType, Delegate handler)
	{
		Delegate d;
		if (s_Events.TryGetValue(eventType, out d) && d != null && d.GetType() != handler.GetType())
			throw new InvalidOperationException("Messenger: listener for \"" + eventType + "\" is " + handler.GetType().Name + ", registered listeners are " + d.GetType().Name);
		s_Events[eventType] = Delegate.Combine(d, handler);
	}

	static void Remove(string eventType, Delegate handler)
	{
		Delegate d;
		if (!s_Events.TryGetValue(eventType, out d))
			return;
		d = Delegate.Remove(d, handler);
		if (d == null)
			s_Events.Remove(eventType);
		else
			s_Events[eventType] = d;
	}

	static TCallback Find<TCallback>(string eventType) where TCallback : Delegate
	{
		Delegate d;
		if (!s_Events.TryGetValue(eventType, out d))
			return null;
		TCallback c = d as TCallback;
		if (c == null)
			throw new InvalidOperationException("Messenger: broadcast of \"" + eventType + "\" as " + typeof(TCallback).Name + ", registered listeners are " + d.GetType().Name);
		return c;
	}
}
