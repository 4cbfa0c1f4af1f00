using System.Collections.Generic;

namespace ShredderUIWpf.Common.Model
{
    /// <summary>
    /// The views a module put into the shell's regions, under the module's name, so that
    /// IModuleServices.ActivateView can bring them forward together.
    /// </summary>
    public class WorkspaceDescriptor
    {
        public WorkspaceDescriptor(string name)
        {
            Name = name;
            Regions = new List<RegionDescriptor>();
        }

        public string Name { get; private set; }
        public IList<RegionDescriptor> Regions { get; private set; }
    }

    public class RegionDescriptor
    {
        public RegionDescriptor(string name)
        {
            Name = name;
            Views = new List<ViewDescriptor>();
        }

        public string Name { get; private set; }
        public List<ViewDescriptor> Views { get; set; }
    }

    public class ViewDescriptor
    {
        public ViewDescriptor(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
