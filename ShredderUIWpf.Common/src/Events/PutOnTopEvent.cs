/*
 * Prism aggregator event whose payload is a single Boolean flag.
 */
using System;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
	public class PutOnTopEvent : CompositePresentationEvent<Boolean>
	{
		
	}
}
