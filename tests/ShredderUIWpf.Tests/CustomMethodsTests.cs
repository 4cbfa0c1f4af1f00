using System;
using System.Collections.Generic;
using System.Linq;
using SettingsConfiguration;
using SettingsConfiguration.CustomMethodConfigure;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.MethodConfigure;
using ShredderCOM.net;
using ShredderComInterop.Wiper;
using ShredderUIWpf.ControlPanelModule.Services;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// Custom methods as the editor keeps them (ICustomMethodsService over the settings database of
    /// a temporary profile) and as the method list hands them to the engine.
    /// </summary>
    [Collection(TempProfile.Collection)]
    public class CustomMethodsTests : IDisposable
    {
        private readonly TempProfile _profile = new TempProfile();

        public CustomMethodsTests()
        {
            using (var settingsDb = new SettingsDB(StringsStorage.SettingsDBConnectionString))
                settingsDb.CreateDatabase();
        }

        public void Dispose()
        {
            _profile.Dispose();
        }

        [Fact]
        public void AMethodMadeInTheEditorGivesTheEngineItsPassesInOrder()
        {
            ICustomMethodsService editor = new CustomMethodsService();
            var method = editor.CreateNewMethod("Custom Method №1");
            method.AddWipeStep(new PatternWipeStep { Pattern = new byte[] { 0xAA } });
            method.AddWipeStep(new RandomSequenceWipeStep());
            method.AddWipeStep(new PatternWipeStep { Pattern = new byte[] { 0x01, 0x02 } });
            editor.SubmitChanges();

            // The method list reads the methods through its own service and wraps each one.
            // The service stays alive while its methods load their passes, as the control panel's does.
            var methods = new CustomMethodsService();
            var listed = methods.GetAllMethods().Select(u => new CustomWipeMethod { DataModelMethod = u }).Single();
            var engine = new PassRecorder();
            listed.Setup(engine);
            GC.KeepAlive(methods);

            Assert.Equal("Custom Method №1", listed.Name);
            Assert.Equal(new[] { "AA", "random", "0102" }, engine.Passes);
        }

        [Fact]
        public void EditsAfterApplyAreSavedByOk()
        {
            ICustomMethodsService editor = new CustomMethodsService();
            var method = editor.CreateNewMethod("Mine");
            // The editor's step list is bound to WipeSteps and reads it again when told it changed.
            var shown = method.WipeSteps;
            method.PropertyChanged += (s, e) => { if (e.PropertyName == "WipeSteps") shown = method.WipeSteps; };
            method.AddWipeStep(new RandomSequenceWipeStep());
            method.AddWipeStep(new PatternWipeStep { Pattern = new byte[] { 0x55 } });
            editor.SubmitChanges();

            shown.RemoveAt(0);
            editor.SubmitChanges();

            var list = new CustomMethodsService();
            Assert.Equal(new[] { false }, list.GetAllMethods().Single().WipeSteps.Select(u => u.IsRandomStep));
            GC.KeepAlive(list);
            GC.KeepAlive(editor);
        }

        [Fact]
        public void OnlySubmittedCustomMethodsAreListed()
        {
            ICustomMethodsService editor = new CustomMethodsService();
            editor.CreateNewMethod("Kept").AddWipeStep(new RandomSequenceWipeStep());
            editor.SubmitChanges();

            // Closing the editor without applying rolls back a new method and a deletion.
            editor.CreateNewMethod("Dropped");
            editor.DeleteMethod(editor.GetAllMethods().Single(u => u.Name == "Kept"));
            editor.RollbackChanges();
            Assert.Equal(new[] { "Kept" }, editor.GetAllMethods().Select(u => u.Name));

            // A stored method that is not custom is not offered for editing.
            using (var repository = new MethodsRepository())
            {
                repository.CreateNewNonCustomMethod("Built in", "");
                repository.CommitChanges();
            }
            var list = new CustomMethodsService();
            Assert.Equal(new[] { "Kept" }, list.GetAllMethods().Select(u => u.Name));
            GC.KeepAlive(list);
            GC.KeepAlive(editor);
        }

        [Fact]
        public void GeneratedPassesAreRandomOrOneBytePatterns()
        {
            var steps = RandomSequenceGenerator.GenerateRandomSequence(40).ToList();
            var bytes = new byte[64];
            RandomSequenceGenerator.GenerateBytes(bytes);

            Assert.Equal(40, steps.Count);
            Assert.All(steps, u => Assert.True(u.IsRandomStep || ((PatternWipeStep)u).Pattern.Length == 1));
            Assert.Contains(steps, u => u.IsRandomStep);
            Assert.Contains(steps, u => !u.IsRandomStep);
            Assert.Empty(RandomSequenceGenerator.GenerateRandomSequence(0));
            Assert.NotEqual(new byte[64], bytes);
        }

        /// <summary>
        /// The engine side of a method's Setup: the passes as given.
        /// </summary>
        private class PassRecorder : IShredder
        {
            public readonly List<string> Passes = new List<string>();

            public ShredderResult AddRandomSequenceStep()
            {
                Passes.Add("random");
                return ShredderResult.Ok;
            }

            public ShredderResult AddPatternStep(byte[] pattern)
            {
                Passes.Add(BitConverter.ToString(pattern).Replace("-", ""));
                return ShredderResult.Ok;
            }
        }
    }
}
