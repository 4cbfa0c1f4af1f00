/*
 * Declares one operation that activates the view for a given workspace descriptor.
 */
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Services
{
    public interface IModuleServices
    {
        void ActivateView(WorkspaceDescriptor workspace);
    }
}
