/*
 * Declares a contract for listing forbidden paths and testing whether a path is suitable.
 */
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Services
{
    public interface IForbiddenPathesService
    {
        IEnumerable<string> GetForbiddenPathes();

        bool IsSuitable(string path);
    }
}
