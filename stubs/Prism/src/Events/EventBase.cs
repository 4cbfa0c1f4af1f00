// Stands in for Prism 4's EventBase (Microsoft.Practices.Prism.Events): the base that
// IEventAggregator.GetEvent asks of its events.
namespace Microsoft.Practices.Prism.Events
{
	public abstract class EventBase
	{
	}
}
