using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Microsoft.Practices.Prism.Events;
using SettingsConfiguration.Interop;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Interproc;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// The running instance's command service, as it reads a command file that the desktop shell
    /// (or a second start) hands over and passes it on to the disk modules.
    /// </summary>
    public class CommandChannelTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();
        private readonly EventAggregator _eventAggregator = new EventAggregator();
        private readonly List<ShredderCommand> _commands = new List<ShredderCommand>();
        private readonly List<bool> _activations = new List<bool>();
        private readonly ShredderService _service;

        public CommandChannelTests()
        {
            _eventAggregator.GetEvent<InteropCommandEvent>().Subscribe(_commands.Add);
            _eventAggregator.GetEvent<WindowMakeMeActvieEvent>().Subscribe(_activations.Add);
            // The UI thread's queue is stood in for by running the queued action at once.
            _service = new ShredderService(_eventAggregator, action => action());
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void ACommandFileReachesTheModulesAndBringsTheWindowForward()
        {
            using (var stream = File.Create(_file))
                new DataContractSerializer(typeof(ShredderCommand)).WriteObject(stream,
                    new ShredderCommand { Command = CommandType.FreeDiskSpaceToShredderDisk, Items = new[] { "C:" } });

            _service.ExecuteCommand(_file);

            var command = Assert.Single(_commands);
            Assert.Equal(CommandType.FreeDiskSpaceToShredderDisk, command.Command);
            Assert.Equal(new[] { "C:" }, command.Items);
            Assert.Equal(new[] { true }, _activations);
        }

        [Fact]
        public void AFileThatHoldsNoCommandIsRefusedAndNothingIsPublished()
        {
            File.WriteAllText(_file, "C:\\secret.txt");

            Assert.ThrowsAny<Exception>(() => _service.ExecuteCommand(_file));
            Assert.Empty(_commands);
            Assert.Empty(_activations);
        }
    }
}
