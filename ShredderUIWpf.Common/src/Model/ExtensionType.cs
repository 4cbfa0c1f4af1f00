/*
 * Lists the kinds a file extension can be mapped to, ending with Other.
 */
namespace ShredderUIWpf.Common.Model
{
    public enum ExtensionType
    {
        Video,
        Audio,
        Image,
        Document, 
        Archive,
        Web,
        Other
    }
}
