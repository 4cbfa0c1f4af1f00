using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// Points HOME, XDG_CONFIG_HOME, XDG_DATA_HOME and APPDATA at a new temporary folder, so the
    /// settings database (%APPDATA%\SettingsDB.sdf; under Mono $XDG_CONFIG_HOME), the engine's trial
    /// count and the home trash never touch the user's own; Dispose puts them back and deletes the
    /// folder. Tests that use it run in the collection below, alone.
    /// </summary>
    public sealed class TempProfile : IDisposable
    {
        public const string Collection = "Temporary profile folder";
        private static readonly string[] Variables = { "HOME", "XDG_CONFIG_HOME", "XDG_DATA_HOME", "APPDATA" };
        private readonly string[] _saved = Variables.Select(Environment.GetEnvironmentVariable).ToArray();

        public TempProfile()
        {
            Folder = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            foreach (var variable in Variables)
                Environment.SetEnvironmentVariable(variable, Folder);
        }

        public string Folder { get; private set; }

        public void Dispose()
        {
            for (int i = 0; i < Variables.Length; i++)
                Environment.SetEnvironmentVariable(Variables[i], _saved[i]);
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition(TempProfile.Collection, DisableParallelization = true)]
    public class TempProfileCollection
    {
    }
}
