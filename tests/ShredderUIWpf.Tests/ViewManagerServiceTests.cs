/*
 * Checks both ShowWorkspace overloads of the ViewManagerService singleton. Each module name is
 * published on ViewRequestedEvent in the order given, and ActiveWorkspace becomes the first name.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Services;
using Xunit;

namespace ShredderUIWpf.Tests
{
    public class ViewManagerServiceTests
    {
        [Fact]
        public void ShowWorkspaceRequestsEachViewInOrderAndKeepsTheFirstAsActive()
        {
            var eventAggregator = new EventAggregator();
            var requested = new List<string>();
            eventAggregator.GetEvent<ViewRequestedEvent>().Subscribe(requested.Add);

            ViewManagerService.Instance.ShowWorkspace(new[] { "FoldersModule", "FilesShreddingProgressModule" }, eventAggregator);
            Assert.Equal(new[] { "FoldersModule", "FilesShreddingProgressModule" }, requested);
            Assert.Equal("FoldersModule", ViewManagerService.Instance.ActiveWorkspace);

            // The single-name call appends a third request to the same list, so the test reads it
            // at index 2.
            ViewManagerService.Instance.ShowWorkspace("UndeleterModule", eventAggregator);
            Assert.Equal("UndeleterModule", requested[2]);
            Assert.Equal("UndeleterModule", ViewManagerService.Instance.ActiveWorkspace);
        }
    }
}
