/*
 * Tests the general wipe options that SettingsService reads and writes in a settings database made
 * fresh in a temporary profile for each test. One test takes the options from their defaults
 * through a submit and a rollback, then reads them again with a second service. The other stores
 * text that does not parse through SettingsManager and expects the defaults back.
 */
using System;
using SettingsConfiguration;
using SettingsConfiguration.DataModel;
using SettingsCore;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// The general options through SettingsService, on a settings database in a temporary profile.
    /// </summary>
    [Collection(TempProfile.Collection)]
    public class CommonSettingsServiceTests : IDisposable
    {
        private readonly TempProfile _profile = new TempProfile();

        public CommonSettingsServiceTests()
        {
            // The database must exist before any service below opens it, and xUnit builds a new
            // test instance, and so a new database, for each test.
            using (var settingsDb = new SettingsDB(StringsStorage.SettingsDBConnectionString))
                settingsDb.CreateDatabase();
        }

        public void Dispose()
        {
            _profile.Dispose();
        }

        [Fact]
        public void OptionsStartAtTheirDefaultsAndAreSubmittedOrRolledBack()
        {
            var settings = new SettingsService();
            int submitted = 0, rolledBack = 0;
            settings.SubmitChangesEvent += (s, e) => submitted++;
            settings.RollbackChangesEvent += (s, e) => rolledBack++;

            Assert.True(settings.UnlockFiles && settings.WipeNames && settings.DeleteAfterWipe && settings.WipeFolders
                && settings.ZeroAfterWipe && settings.FormatDiskAfterFullWipe);
            Assert.Equal(1, settings.RepeatCount);

            settings.RepeatCount = 3;
            settings.WipeNames = false;
            Assert.Equal(3, settings.RepeatCount);
            settings.SubmitChanges();

            // A committed option edited and a new one set are both dropped by the rollback.
            settings.RepeatCount = 5;
            settings.ZeroAfterWipe = false;
            settings.RollbackChanges();
            Assert.Equal(3, settings.RepeatCount);
            Assert.True(settings.ZeroAfterWipe);

            // A separate service reads the values back, so these asserts check what SubmitChanges
            // stored, not what the first service holds in memory.
            var again = new SettingsService();
            Assert.Equal(3, again.RepeatCount);
            Assert.False(again.WipeNames);
            Assert.True(again.ZeroAfterWipe);
            Assert.Equal(new[] { 1, 1 }, new[] { submitted, rolledBack });
        }

        [Fact]
        public void AStoredValueThatDoesNotParseReadsAsTheDefault()
        {
            using (var manager = new SettingsManager())
            {
                // Neither text parses as an int or a bool, so the service should fall back to
                // RepeatCount 1 and DeleteAfterWipe true, the defaults the other test checks.
                manager.SetValueByName(SettingsStringsStorage.RepeatCountSetting, SettingsStringsStorage.GeneralGroup, "three");
                manager.SetValueByName(SettingsStringsStorage.DeleteAfterWipeSetting, SettingsStringsStorage.GeneralGroup, "no");
                manager.CommitChanges();
            }

            var settings = new SettingsService();

            Assert.Equal(1, settings.RepeatCount);
            Assert.True(settings.DeleteAfterWipe);
        }
    }
}
