/*
 * Prism aggregator event whose payload is a single bool flag.
 */
using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
	public class DiskFreeAfterScanningPrepareEvent : CompositePresentationEvent<bool>
	{
	}
}
