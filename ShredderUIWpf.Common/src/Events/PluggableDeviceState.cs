/*
 * Names the two states of a pluggable device: attached or detached.
 */
using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
	public enum PluggableDeviceState
	{
		Attached,
		Detached
	}
}
