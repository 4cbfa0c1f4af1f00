/*
 * Declares mapping an extension string to one of the ExtensionType kinds.
 */
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Services
{
    public interface IExtensionAnalizerService
    {
        #region Methods

        ExtensionType Analyze(string extension);

        #endregion
    }
}
