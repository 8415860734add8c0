using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Loom: runs queued actions on the main thread in Update, after an optional delay in seconds,
/// and runs actions on a worker thread.
/// </summary>
public class ThreadingFromLoom : MonoBehaviour
{
	private static ThreadingFromLoom _current;
	// Time.time of the last Update; Time may only be read on the main thread.
	private static float _now;
	private static readonly List<KeyValuePair<float, Action>> Queued = new List<KeyValuePair<float, Action>>();
	private readonly List<Action> _due = new List<Action>();

	public static ThreadingFromLoom Current
	{
		get
		{
			if (_current == null)
			{
				_current = new GameObject("Loom").AddComponent<ThreadingFromLoom>();
			}
			return _current;
		}
	}

	public static void QueueOnMainThread(Action action)
	{
		QueueOnMainThread(action, 0f);
	}

	public static void QueueOnMainThread(Action action, float delay)
	{
		lock (Queued)
		{
			Queued.Add(new KeyValuePair<float, Action>(_now + delay, action));
		}
	}

	public static void RunAsync(Action action)
	{
		ThreadPool.QueueUserWorkItem(_ => action());
	}

	private void Update()
	{
		_now = UnityEngine.Time.time;
		lock (Queued)
		{
			for (int i = 0; i < Queued.Count; i++)
			{
				if (Queued[i].Key <= _now)
				{
					_due.Add(Queued[i].Value);
					Queued.RemoveAt(i--);
				}
			}
		}
		foreach (Action action in _due)
		{
			action();
		}
		_due.Clear();
	}
}
