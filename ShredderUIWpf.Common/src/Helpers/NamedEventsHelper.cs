using System.Threading;

namespace ShredderUIWpf.Common.Helpers
{
    /// <summary>
    /// Named events that processes of the same user share; once set, they stay set and release
    /// every waiter.
    /// </summary>
    public static class NamedEventsHelper
    {
        public static EventWaitHandle OpenOrCreate(string name)
        {
            return new EventWaitHandle(false, EventResetMode.ManualReset, name);
        }

        /// <summary>
        /// Null when no process has created the event.
        /// </summary>
        public static EventWaitHandle OpenExists(string name)
        {
            EventWaitHandle result;
            return EventWaitHandle.TryOpenExisting(name, out result) ? result : null;
        }
    }
}
