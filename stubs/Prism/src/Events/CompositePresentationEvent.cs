// Stands in for Prism 4's CompositePresentationEvent<TPayload> (Microsoft.Practices.Prism.Events)
// with its defaults as the program uses them: each subscriber runs on the publishing thread.
// Subscribers are held strongly, so every one of them is reached by Publish.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
	public class CompositePresentationEvent<TPayload> : EventBase
	{
		readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

		public void Subscribe(Action<TPayload> action)
		{
			lock (subscribers)
			{
				subscribers.Add(action);
			}
		}

		/// <summary>
		/// Calls every subscriber in the order they subscribed, on this thread. Publishing happens
		/// from worker threads too, so the list is copied under the lock first.
		/// </summary>
		public void Publish(TPayload payload)
		{
			Action<TPayload>[] current;
			lock (subscribers)
			{
				current = subscribers.ToArray();
			}
			foreach (Action<TPayload> action in current)
			{
				action(payload);
			}
		}
	}
}
