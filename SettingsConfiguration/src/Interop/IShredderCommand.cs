namespace SettingsConfiguration.Interop
{
    /// <summary>
    /// A single Command applies to all entries in Items together.
    /// </summary>
    public interface IShredderCommand
    {
        //Gets or sets the command that needs to be executed.
        CommandType Command
        { get; set; }
        //Gets or sets the list of items that are to be processed.
        string[] Items
        { get; set; }
        // For testing
        string test
        { get; set; }
    }
}
