/*
 * Singleton that forwards main-thread queuing and background execution to ThreadingFromLoom. It
 * also records the main thread's id so callers can ask whether they are on it.
 */
using System;
using System.Threading;
using CalbeVio.Singleton;
using UnityEngine;

namespace CalbeVio.Threading
{
	public class ThreadingHandler : Singleton<ThreadingHandler>
	{
		private int MainThreadId;
		private ThreadingFromLoom Helper;

		private void Start()
		{
			if(Logging.Logging.IsDebugging)
			{
				Logging.Logging.Log(this, "Start");
			}

			// Kept across scene loads by DontDestroyOnLoad, so queued work survives a scene
			// change.
			Helper = ThreadingFromLoom.Current;
			DontDestroyOnLoad(Helper);

			// Unity runs Start on the main thread, so the id captured here is the main thread's;
			// IsOnMainThread depends on this having run.
			MainThreadId = Thread.CurrentThread.ManagedThreadId;
		}
	
		public bool IsOnMainThread()
		{
			return MainThreadId == Thread.CurrentThread.ManagedThreadId;
		}

		public void QueueOnMainThread(Action action)
		{
			ThreadingFromLoom.QueueOnMainThread(action);
		}
	
		public void QueueOnMainThread(Action action, float delay)
		{
			ThreadingFromLoom.QueueOnMainThread(action, delay);
		}

		public void ExecuteAsync(Action action)
		{
			ThreadingFromLoom.RunAsync(action);
		}
	}
}
