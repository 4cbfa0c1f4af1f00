/*
 * Declares wipe option properties plus submit and rollback methods, each paired with a similarly
 * named event.
 */
using System;

namespace ShredderUIWpf.Common.Services
{
    public interface ISettingsService 
    {
        event EventHandler SubmitChangesEvent;
        
        event EventHandler RollbackChangesEvent;

        bool UnlockFiles { get; set; }
        bool WipeNames { get; set; }
        bool DeleteAfterWipe { get; set; }
        bool WipeFolders { get; set; }
        bool ZeroAfterWipe { get; set; }
        /// <summary>
        /// The interface itself places no bound on this count.
        /// </summary>
        int RepeatCount { get; set; }
        bool FormatDiskAfterFullWipe { get; set; }
        void SubmitChanges();
        void RollbackChanges();
    }
}
