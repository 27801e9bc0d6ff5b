/*
 * Runs an enumerator as a Unity coroutine on one hidden runner object, created on first use and
 * kept across scene loads, so callers need no component of their own.
 */
namespace Inspector.Common
{
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// A coroutine run outside any component: it runs on a shared hidden runner object until it ends or is stopped.
	/// </summary>
	public class Task
	{
		private readonly IEnumerator _routine;
		private Coroutine _coroutine;

		public bool Running { get; private set; }

		public Task(IEnumerator routine, bool autoStart = true)
		{
			_routine = routine;
			if (autoStart) Start();
		}

		public void Start()
		{
			if (Running) return;
			Running = true;
			_coroutine = TaskRunner.Instance.StartCoroutine(Run());
		}

		public void Stop()
		{
			if (!Running) return;
			Running = false;
			if (_coroutine != null && TaskRunner.Exists) TaskRunner.Instance.StopCoroutine(_coroutine);
			_coroutine = null;
		}

		private IEnumerator Run()
		{
			// Checking Running on every step lets Stop end the routine even when StopCoroutine was
			// skipped; the same enumerator carries on after a Stop and a new Start, and once it
			// has finished, a new Start ends at once.
			while (Running && _routine.MoveNext())
				yield return _routine.Current;
			Running = false;
		}

		private class TaskRunner : MonoBehaviour
		{
			private static TaskRunner _instance;

			public static bool Exists => _instance != null;

			public static TaskRunner Instance
			{
				get
				{
					if (_instance == null)
					{
						var go = new GameObject("TaskRunner");
						Object.DontDestroyOnLoad(go);
						_instance = go.AddComponent<TaskRunner>();
					}
					return _instance;
				}
			}
		}
	}
}
