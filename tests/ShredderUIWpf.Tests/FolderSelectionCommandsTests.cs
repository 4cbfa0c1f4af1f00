using System.Linq;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FoldersModule.Repositories;
using Xunit;

namespace ShredderUIWpf.Tests
{
    public class FolderSelectionCommandsTests
    {
        // The folders view model starts on the first entry and returns to the Choise entry after
        // each bulk command; only that entry does nothing when picked.
        [Fact]
        public void BulkSelectionListStartsOnTheIdleEntryAndOffersAllNoneAndInvert()
        {
            var commands = new SelectionCommandRepository().GetSelectionCommands().ToList();

            Assert.Equal(SelectionCommandType.Choise, commands[0].SelectionCommandType);
            Assert.Equal(
                new[] { SelectionCommandType.UncheckAll, SelectionCommandType.SelectAll, SelectionCommandType.InvertAll },
                commands.Skip(1).Select(c => c.SelectionCommandType).ToArray());
            Assert.Equal(new[] { "Selection", "Deselect All", "Select All", "Invert Selection" }, commands.Select(c => c.Title));
        }
    }
}
