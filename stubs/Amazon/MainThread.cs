// Stands in for the AWS SDK's UnityMainThreadDispatcher: answers of the service stand-ins (Amazon, Facebook, Heyzap, Unity IAP)
// reach the game on a later frame, on the main thread; an answer that throws is logged and the others still come. After the
// objects were reset, a new dispatcher hands on the answers left over (the game's services are static and live on).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Amazon.Runtime.Internal
{
	internal class UnityMainThreadDispatcher : MonoBehaviour
	{
		static UnityMainThreadDispatcher _instance;
		static readonly Queue<Action> _queue = new Queue<Action>();

		internal static void Post(Action a)
		{
			if(_instance == null)
			{
				var go = new GameObject("MainThreadDispatcher");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<UnityMainThreadDispatcher>();
			}
			_queue.Enqueue(a);
		}

		void Update()
		{
			for(int n = _queue.Count; n > 0 && _queue.Count > 0; n--)
			{
				try { _queue.Dequeue()(); }
				catch(Exception e) { Debug.LogException(e); }
			}
		}
	}
}
