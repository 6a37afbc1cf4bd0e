/*
 * Runs delayed actions as coroutines. Each waits the given seconds, runs the action, then raises
 * TaskCompleted with the task's id, or -1 when none is given.
 */
using UnityEngine;
using System.Collections;

public class TaskScheduler : MonoBehaviour
{
	/// <summary>
	/// Starting with an empty handler means raising the event needs no null check.
	/// </summary>
	public event System.Action<int> TaskCompleted = id => { };

	public void CreateTask(System.Action task, int id, float delay)
	{
		StartCoroutine(Coroutine(task, id, delay));
	}

	public void CreateTask(System.Action task, float delay)
	{
		StartCoroutine(Coroutine(task, -1, delay));
	}

	private IEnumerator Coroutine(System.Action task, int id, float delay)
	{
		// WaitForSeconds uses scaled time, so changing the time scale stretches or shrinks delays.
		yield return new WaitForSeconds(delay);
		task();
		TaskCompleted(id);
	}
}
