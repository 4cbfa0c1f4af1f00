namespace ShredderUIWpf.Common.Model
{
    /// <summary>
    /// What a module asks the shell to show once its view is active. A null value leaves that part
    /// of the window as it is.
    /// </summary>
    public class WindowUIElementsState
    {
        public bool? ToolbarVisibilityMode { get; set; }
        public bool? AccordionVisibilityMode { get; set; }
        public bool? ShreddingProgressVisibilityMode { get; set; }
        public GridExplorerVisibilityMode? MainViewVisibilityMode { get; set; }
    }
}
