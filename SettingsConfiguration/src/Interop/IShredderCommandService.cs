/*
 * Declares a WCF service contract exposing one operation that takes a file string.
 */
using System.ServiceModel;

namespace SettingsConfiguration.Interop
{
    [ServiceContract]
    public interface IShredderCommandService
    {
        [OperationContract]
        void ExecuteCommand(string file);
    }
}
