using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.Common;

namespace ShredderUIWpf.Common.Events
{
	/// <summary>
	/// Represents request to stop or start shredding process
	/// </summary>
	public class ShreddingRequestEvent : CompositePresentationEvent<ShreddingRequestState> { }
}
