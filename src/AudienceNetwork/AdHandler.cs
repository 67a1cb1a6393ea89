/*
 * Lets work from other threads run on Unity's main thread. executeOnMainThread adds an action to a
 * static queue that all instances share, and each Update drains that queue and runs every action
 * in order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace AudienceNetwork
{
	public class AdHandler : MonoBehaviour
	{
		private static readonly Queue<System.Action> executeOnMainThreadQueue = new Queue<System.Action>();

		public AdHandler()
		{
		}

		public void executeOnMainThread(System.Action action)
		{
			lock (executeOnMainThreadQueue)
				executeOnMainThreadQueue.Enqueue(action);
		}

		void Update()
		{
			lock (executeOnMainThreadQueue)
				while (executeOnMainThreadQueue.Count > 0)
				{
					// The lock is reentrant, so an action that enqueues another sees it run in
					// this same loop, while other threads wait until the drain ends.
					executeOnMainThreadQueue.Dequeue()();
				}
		}

		public void removeFromParent()
		{
			Destroy(this);
		}
	}
}
