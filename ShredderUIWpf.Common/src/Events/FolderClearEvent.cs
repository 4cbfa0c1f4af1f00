using System;
using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents shell resetting events
    /// </summary>
    public class FolderClearEvent : CompositePresentationEvent<Boolean> { }
}
