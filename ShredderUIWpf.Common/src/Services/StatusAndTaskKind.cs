namespace ShredderUIWpf.Common.Services
{
    /// <summary>
    /// Status of a selection task.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Nothing
        /// </summary>
        None,
        /// <summary>
        /// Running
        /// </summary>
        Running,
        /// <summary>
        /// Done.
        /// </summary>
        Done
    }

    /// <summary>
    /// Task kind.
    /// </summary>
    public enum TaskKind
    {
        /// <summary>
        /// No selection task is pending.
        /// </summary>
        None,

        SelectAll,

        /// <summary>
        /// Selects the chosen items only, unlike SelectAll.
        /// </summary>
        Select,

        DeselectAll,

        Deselect,

        /// <summary>
        /// Flips the selection state of every item at once.
        /// </summary>
        InvertAll
    }
}
