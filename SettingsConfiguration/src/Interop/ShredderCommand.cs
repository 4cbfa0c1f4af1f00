/*
 * Serializable command message holding a command type, an array of item strings and a test string,
 * each marked as a data member.
 */
using System.Runtime.Serialization;
namespace SettingsConfiguration.Interop
{
    [DataContract]
    public class ShredderCommand : IShredderCommand
    {
        [DataMember]
        public CommandType Command { get; set; }
        [DataMember]
        public string[] Items { get; set; }
        [DataMember]
        public string test { get; set; }
    }
}
