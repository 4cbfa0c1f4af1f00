// Stands in for Prism 4's IEventAggregator (Microsoft.Practices.Prism.Events).
namespace Microsoft.Practices.Prism.Events
{
	public interface IEventAggregator
	{
		/// <summary>Gives the one instance of the event type, made on first request.</summary>
		TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
	}
}
