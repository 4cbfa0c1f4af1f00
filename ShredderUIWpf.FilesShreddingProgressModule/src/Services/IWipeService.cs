using System.Collections.Generic;
using ShredderComInterop.Wiper;

namespace ShredderUIWpf.FilesShreddingProgressModule.Services
{
    /// <summary>
    /// Turns the shredding list into a run of the files operation: the order of its items, and
    /// the operation with the chosen method and the options of ISettingsService.
    /// </summary>
    public interface IWipeService
    {
        /// <summary>
        /// The run's items in the order the operation takes them: the files as given, then, when
        /// the options remove folders, the folders deepest first (they are given parents first).
        /// </summary>
        IList<T> GetRunOrder<T>(IEnumerable<T> files, IEnumerable<T> folders);

        /// <summary>
        /// A files operation over the paths; a ShreddingException when no method is chosen.
        /// </summary>
        FileWipeOperation CreateOperation(WipeMethod method, IEnumerable<string> paths);
    }
}
