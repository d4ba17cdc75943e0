/*
 * Lets any thread queue a coroutine, which an instance of this component starts on the main thread
 * during its next Update. One lock guards the shared queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainThreadDispatcher : MonoBehaviour {

	public void Update()
	{
		lock (_lock)
		{
			while (_coroutineQueue.Count > 0)
				StartCoroutine(_coroutineQueue.Dequeue() );
		}
	}
	
	public static void ExecuteCoroutineOnMainThread(IEnumerator coroutine)
	{
		lock (_lock)
		{
			_coroutineQueue.Enqueue(coroutine);
		}
	}
	
	private static Queue<IEnumerator> _coroutineQueue = new Queue<IEnumerator>();
	private static object _lock = new object();
}
