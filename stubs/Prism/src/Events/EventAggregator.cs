// Stands in for Prism 4's EventAggregator (Microsoft.Practices.Prism.Events): one event
// instance per event type; the bootstrapper registers a single aggregator.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
	public class EventAggregator : IEventAggregator
	{
		readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

		public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
		{
			// Events are asked for from worker threads too.
			lock (events)
			{
				EventBase existing;
				if (!events.TryGetValue(typeof(TEvent), out existing))
				{
					existing = new TEvent();
					events.Add(typeof(TEvent), existing);
				}
				return (TEvent)existing;
			}
		}
	}
}
