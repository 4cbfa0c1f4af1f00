/*
 * Prism aggregator event whose payload is a ShredderCommand value.
 */
using Microsoft.Practices.Prism.Events;
using SettingsConfiguration.Interop;

namespace ShredderUIWpf.Common.Events
{
	public class InteropCommandEvent : CompositePresentationEvent<ShredderCommand> {}
}
