/*
 * Exercises the settings database in a temporary profile folder: options by group and name, custom
 * wipe methods and their passes, presets, schedules, and file rules by extension and attribute.
 * Every test first calls OpenOrCreate, which repeats the start-up check and leaves a fresh
 * database file in the profile. It then works through one or more repositories or managers, and
 * reopens them or SettingsDB to check what was stored. SettingsManager and MethodsRepository write
 * only on CommitChanges, while presets and schedules are persisted by each call. The class shares
 * TempProfile.Collection, so xUnit does not run it in parallel with the other profile-based tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SettingsConfiguration;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.FileSystemConfigure;
using SettingsConfiguration.MethodConfigure;
using SettingsConfiguration.PresetsConfigure;
using SettingsConfiguration.ScheduleConfigure;
using SettingsCore;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// The settings database in a temporary profile folder, through the SQL Server Compact stand-in.
    /// </summary>
    [Collection(TempProfile.Collection)]
    public class SettingsDatabaseTests : IDisposable
    {
        private readonly TempProfile _profile = new TempProfile();

        public void Dispose()
        {
            _profile.Dispose();
        }

        /// <summary>
        /// Bootstrapper.ConfigureContainer's start-up check: open, or delete the file and create the
        /// database. True when it opened.
        /// </summary>
        private static bool OpenOrCreate()
        {
            // The connection string leads into the temporary profile: the first test finds
            // SettingsDB.sdf created there.
            var settingsDb = new SettingsDB(StringsStorage.SettingsDBConnectionString);
            try
            {
                // Opening and closing at once only probes the file; nothing is read.
                settingsDb.Connection.Open();
                settingsDb.Connection.Close();
                return true;
            }
            catch (Exception)
            {
                // Any failure to open counts as a broken or missing database: the file named by
                // Connection.Database is removed if present and a new database is created. The
                // result is therefore false on the first call in a fresh profile.
                if (File.Exists(settingsDb.Connection.Database))
                    File.Delete(settingsDb.Connection.Database);
                settingsDb.CreateDatabase();
                return false;
            }
            finally
            {
                // Disposed on both paths, after the return value is already fixed.
                settingsDb.Dispose();
            }
        }

        private static Methods CustomMethod(MethodsRepository methods, string name, params byte[][] patterns)
        {
            var method = methods.CreateNewCustomMethod(name);
            // A null pattern adds a random pass and any other array a pattern pass, in argument
            // order. Nothing is committed here, so callers commit themselves.
            foreach (var pattern in patterns)
                method.AddWipeStep(pattern == null ? (WipeStep)new RandomSequenceWipeStep() : new PatternWipeStep { Pattern = pattern });
            return method;
        }

        [Fact]
        public void DatabaseIsCreatedWhenItCannotBeOpenedAndOpensTheNextTime()
        {
            // First call: there is no file in the new profile, so it is created and false comes
            // back; the second call opens it.
            Assert.False(OpenOrCreate());
            Assert.True(File.Exists(Path.Combine(_profile.Folder, "SettingsDB.sdf")));
            Assert.True(OpenOrCreate());
        }

        [Fact]
        public void OptionsAreCommittedByGroupAndNameAndUncommittedOnesRolledBack()
        {
            OpenOrCreate();
            using (var settings = new SettingsManager())
            {
                settings.SetValueByName("RepeatCount", "General", "3");
                settings.SetValueByName("WipeNames", "General", "False");
                settings.CommitChanges();
                settings.SetValueByName("RepeatCount", "General", "7");
                settings.SetValueByName("ZeroAfterWipe", "General", "False");
                // Rollback drops the second value of RepeatCount, 7, and the never-committed
                // ZeroAfterWipe.
                settings.RollbackChanges();
            }
            using (var settings = new SettingsManager())
            {
                string value;
                // Name and group are matched regardless of case, so "repeatcount" in "GENERAL"
                // finds the committed 3.
                Assert.True(settings.TryGetValueByName("repeatcount", "GENERAL", out value));
                Assert.Equal("3", value);
                Assert.True(settings.TryGetValueByName("WipeNames", "General", out value));
                Assert.Equal("False", value);
                // ZeroAfterWipe was only ever rolled back, so no entry exists for it.
                Assert.False(settings.TryGetValueByName("ZeroAfterWipe", "General", out value));
            }
        }

        [Fact]
        public void CustomMethodKeepsItsPassesInOrderAndIsRenamedAndDeleted()
        {
            OpenOrCreate();
            using (var methods = new MethodsRepository())
            {
                CustomMethod(methods, "Mine", new byte[] { 0x55 }, null, new byte[] { 0xAA, 0x01 });
                methods.CommitChanges();
            }
            using (var methods = new MethodsRepository())
            {
                // Single succeeds, so the repository holds just this custom method and none
                // besides.
                var method = methods.GetAllMethods().Single();
                Assert.True(method.IsCustom);
                // Pass order survives the round trip: pattern, random, pattern.
                Assert.Equal(new[] { false, true, false }, method.WipeSteps.Select(s => s.IsRandomStep));
                Assert.Equal(new byte[] { 0x55 }, ((PatternWipeStep)method.WipeSteps[0]).Pattern);
                Assert.Equal(new byte[] { 0xAA, 0x01 }, ((PatternWipeStep)method.WipeSteps[2]).Pattern);

                methods.RenameCustomMethod(method, "Renamed");
                methods.CommitChanges();
                // A second repository sees the rename once it is committed, while the first is
                // still open.
                using (var reloaded = new MethodsRepository())
                    Assert.Equal("Renamed", reloaded.GetAllMethods().Single().Name);

                methods.DeleteCustomMethod(method);
                methods.CommitChanges();
            }
            using (var db = new SettingsDB(StringsStorage.SettingsDBConnectionString))
            {
                Assert.Empty(db.Methods);
                // Nodes is empty too, so deleting the method leaves none of its rows there.
                Assert.Empty(db.Nodes);
            }
        }

        [Fact]
        public void PresetOfFoldersAndAMethodIsAddedEditedAndDeleted()
        {
            OpenOrCreate();
            using (var methods = new MethodsRepository())
            using (var presets = new PresetsManager())
            {
                var first = CustomMethod(methods, "First", (byte[])null);
                var second = CustomMethod(methods, "Second", new byte[] { 0 });
                methods.CommitChanges();

                var preset = presets.AddNewPreset("Browser", "/home/a/.cache", first);
                // Neither call is followed by a commit, yet the next manager reads the edited
                // name, folders and method.
                presets.EditPreset(preset, "Browsers", "/home/a/.cache;/home/a/.mozilla", second);
            }
            using (var presets = new PresetsManager())
            {
                // The preset is found by a name differing only in case.
                var preset = presets.GetPresetByName("BROWSERS");
                Assert.Equal("/home/a/.cache;/home/a/.mozilla", preset.Folders);
                Assert.Equal("Second", preset.Methods.Name);
                presets.DeletePreset(preset);
                Assert.Empty(presets.GetAllPresets());
            }
            // Deleting the preset leaves both methods in place.
            using (var methods = new MethodsRepository())
                Assert.Equal(2, methods.GetAllMethods().Count());
        }

        [Fact]
        public void ScheduleOfPresetsIsReadBackAndWorksOutItsNextStart()
        {
            OpenOrCreate();
            Presets preset;
            using (var presets = new PresetsManager())
                preset = presets.AddNewPreset("Temp", "/tmp/a", null);
            // Due one minute ago, so the schedule is already waiting when it is read back.
            var due = DateTime.Now.AddMinutes(-1);
            using (var scheduler = new Scheduler())
                scheduler.AddNewSchedule(due, TimeSpan.FromHours(2), "Nightly", new List<Presets> { preset });

            using (var scheduler = new Scheduler())
            {
                var schedule = scheduler.GetAllSchedules().Single();
                Assert.Equal("Nightly", schedule.Name);
                Assert.Equal(due, schedule.NextStart);
                Assert.Equal(TimeSpan.FromHours(2), schedule.Interval);
                Assert.Equal(new[] { preset.ID }, schedule.SchedulePresets.Select(p => p.PresetID));
                // The waiting list hands back the same instance GetAllSchedules gave.
                Assert.Same(schedule, scheduler.GetScheduleWaitingList().Single());

                Schedule ran = null;
                scheduler.SubscribeForSchedule(schedule, s => ran = s);
                var before = DateTime.Now;
                // Running calls the subscribed callback with the schedule and moves NextStart to
                // the run time plus the interval, between before + 2 h and now + 2 h. After that
                // the schedule is no longer waiting.
                scheduler.RunSchedule(schedule);
                Assert.Same(schedule, ran);
                Assert.InRange(schedule.NextStart, before.AddHours(2), DateTime.Now.AddHours(2));
                Assert.Empty(scheduler.GetScheduleWaitingList());
            }
            // The new NextStart is stored: a fresh Scheduler reads a start more than an hour away.
            using (var scheduler = new Scheduler())
                Assert.True(scheduler.GetAllSchedules().Single().NextStart > DateTime.Now.AddHours(1));
        }

        [Fact]
        public void FileRulesByExtensionAndAttributeDecideWhichPathsPass()
        {
            OpenOrCreate();
            var folder = Directory.CreateDirectory(Path.Combine(_profile.Folder, "files")).FullName;
            Func<string, string> file = name => { var path = Path.Combine(folder, name); File.WriteAllText(path, "x"); return path; };
            // gone.txt is never written, so it is the path of a missing file.
            var paths = new[] { file("a.bak"), file("b.TXT"), file("c.log"), file(".hidden.log"), file(".hidden.doc"), Path.Combine(folder, "gone.txt") };
            using (var actions = new ActionsManager())
            {
                actions.SetBehaviorByFileType(actions.AddNewFileType(".bak"), Behaviors.Skip);
                actions.SetBehaviorByFileType(actions.AddNewFileType(".txt"), Behaviors.Do);
                actions.SetBehaviorByFileAttribute(actions.AddNewFileAttribute(FileAttributes.Hidden, "Hidden"), Behaviors.Ask);
                actions.SetBehaviorByFileType(actions.AddNewFileType(".doc"), Behaviors.Do);
                var asked = new List<string>();
                // Each ask records the extension and answers Do only for .log.
                actions.AskBehaviorEvent += (s, e) => { asked.Add(e.FileType); e.isDo = e.FileType == ".log"; };

                // The attribute rule (Ask, weight 2) outweighs the extension rule (.doc: Do, weight 1).
                Assert.Equal(new[] { paths[1], paths[2], paths[3] }, actions.FilterPaths(paths));
                // Trace: a.bak is skipped by its rule, and b.TXT passes through the .txt rule
                // despite its case. c.log has no rule and takes the default Do. .hidden.log and
                // .hidden.doc each match the Hidden rule and are asked, and only .log is accepted.
                // gone.txt is dropped although .txt is Do, as it does not exist.
                Assert.Equal(new[] { ".log", ".doc" }, asked);
            }
        }

        [Fact]
        public void NamesDifferingOnlyInCaseAreOneOptionInOneGroup()
        {
            OpenOrCreate();
            using (var settings = new SettingsManager())
            {
                settings.SetValueByName("RepeatCount", "General", "2");
                settings.SetValueByName("WipeNames", "general", "False");
                settings.SetValueByName("repeatcount", "GENERAL", "5");
                settings.CommitChanges();
            }
            using (var db = new SettingsDB(StringsStorage.SettingsDBConnectionString))
            {
                // The group names General, general and GENERAL become one group.
                Assert.Equal(1, db.SettingsGroups.Count());
                // RepeatCount and repeatcount are one option holding the last value, 5;
                // AsEnumerable moves the string joining out of the query into memory.
                Assert.Equal(new[] { "RepeatCount=5", "WipeNames=False" }, db.NameValuePairs.OrderBy(p => p.Name).AsEnumerable().Select(p => p.Name + "=" + p.Value));
            }
        }

        [Fact]
        public void MethodReadBackIsUnchangedAndItsPassesAreNotRewrittenOnCommit()
        {
            OpenOrCreate();
            using (var methods = new MethodsRepository())
            {
                var saved = CustomMethod(methods, "Mine", new byte[] { 0x55 }, null);
                methods.CommitChanges();
                // A committed method reports no pending changes.
                Assert.False(saved.HaveChanges);
            }
            using (var methods = new MethodsRepository())
            {
                var method = methods.GetAllMethods().Single();
                var head = method.NodeID;
                Assert.False(method.HaveChanges);
                methods.CommitChanges();
                // Committing an unchanged method leaves its NodeID as it was, so the passes are
                // not written again.
                Assert.Equal(head, method.NodeID);
            }
        }

        [Fact]
        public void LookupsSeePendingMethodsAndNotDeletedOrMissingOnes()
        {
            OpenOrCreate();
            using (var methods = new MethodsRepository())
            {
                var kept = CustomMethod(methods, "Kept", (byte[])null);
                var gone = CustomMethod(methods, "Gone", (byte[])null);
                methods.CommitChanges();
                var pending = methods.CreateNewCustomMethod("Pending");
                // Neither the new Pending method nor Gone's deletion is committed, yet the lookups
                // below already reflect both.
                methods.DeleteCustomMethod(gone);

                // Names are matched without case, and the uncommitted method is found.
                Assert.Same(pending, methods.GetMethodByName("PENDING"));
                Assert.Same(kept, methods.GetMethodByID(kept.ID));
                // A method deleted but not yet committed is already missing from lookups by ID.
                Assert.Null(methods.GetMethodByID(gone.ID));
                Assert.Null(methods.GetMethodByName("Missing"));
            }
        }

        [Fact]
        public void PresetIsNotAddedWithAMethodThatIsGone()
        {
            OpenOrCreate();
            using (var methods = new MethodsRepository())
            using (var presets = new PresetsManager())
            {
                var method = CustomMethod(methods, "Gone", (byte[])null);
                methods.CommitChanges();
                methods.DeleteCustomMethod(method);
                methods.CommitChanges();

                // The method object is still in memory but its deletion has been committed, so
                // adding a preset with it throws.
                Assert.Throws<InvalidOperationException>(() => presets.AddNewPreset("Browser", "/home/a/.cache", method));
            }
            using (var db = new SettingsDB(StringsStorage.SettingsDBConnectionString))
            {
                // The failed add wrote nothing, and the deleted method stays deleted.
                Assert.Empty(db.Presets);
                Assert.Empty(db.Methods);
            }
        }

        [Fact]
        public void EditedScheduleKeepsOnlyItsNewPresetsAndADeletedOneIsGone()
        {
            OpenOrCreate();
            Presets first, second;
            using (var presets = new PresetsManager())
            {
                first = presets.AddNewPreset("First", "/tmp/a", null);
                second = presets.AddNewPreset("Second", "/tmp/b", null);
            }
            using (var scheduler = new Scheduler())
            {
                var schedule = scheduler.AddNewSchedule(DateTime.Now, TimeSpan.FromDays(1), "Daily", new List<Presets> { first });
                scheduler.EditSchedule(schedule, DateTime.Now, TimeSpan.FromDays(1), "Daily", new List<Presets> { second });
                // Editing twice with the same list still leaves one link, not two.
                scheduler.EditSchedule(schedule, DateTime.Now, TimeSpan.FromDays(1), "Daily", new List<Presets> { second });
                // A schedule may be added with null for its presets.
                scheduler.AddNewSchedule(DateTime.Now, TimeSpan.FromDays(7), "Weekly", null);
            }
            using (var scheduler = new Scheduler())
            {
                var daily = scheduler.GetAllSchedules().Single(s => s.Name == "Daily");
                Assert.Equal(new[] { second.ID }, daily.SchedulePresets.Select(p => p.PresetID));
                scheduler.DeleteSchedule(daily);
                // DeleteSchedule takes effect without a commit and leaves Weekly alone.
                Assert.Equal("Weekly", scheduler.GetAllSchedules().Single().Name);
            }
            using (var db = new SettingsDB(StringsStorage.SettingsDBConnectionString))
            {
                Assert.Equal("Weekly", db.Schedule.Single().Name);
                // The Daily schedule's preset links went with it; Weekly has none.
                Assert.Empty(db.SchedulePresets);
            }
        }

        [Fact]
        public void ChangedRulesAreObeyedAndAnUnknownBehaviourIsRefused()
        {
            OpenOrCreate();
            using (var db = new SettingsDB(StringsStorage.SettingsDBConnectionString))
            {
                // A behaviour row named Shred, weight 4, is inserted straight through SettingsDB
                // for the last check.
                db.Behavior.InsertOnSubmit(new Behavior { Name = "Shred", Weights = new Weights { Description = "Shred", Value = 4 } });
                db.SubmitChanges();
            }
            var folder = Directory.CreateDirectory(Path.Combine(_profile.Folder, "files")).FullName;
            var tmp = Path.Combine(folder, "a.tmp");
            var hidden = Path.Combine(folder, ".b.txt");
            File.WriteAllText(tmp, "x");
            File.WriteAllText(hidden, "x");
            using (var actions = new ActionsManager())
            {
                var type = actions.AddNewFileType(".tmp");
                var attribute = actions.AddNewFileAttribute(FileAttributes.Hidden, "Hidden");
                actions.SetBehaviorByFileType(type, Behaviors.Skip);
                actions.SetBehaviorByFileAttribute(attribute, Behaviors.Skip);
                // Both rules skip: a.tmp by its extension, .b.txt by the Hidden attribute.
                Assert.Empty(actions.FilterPaths(new[] { tmp, hidden }));

                // Rules can also be changed by extension string, matched without case, and by
                // attribute value.
                actions.SetBehaviorByFileType(".TMP", Behaviors.Do);
                actions.SetBehaviorByFileAttribute(FileAttributes.Hidden, Behaviors.Do);
                Assert.Equal(new[] { tmp, hidden }, actions.FilterPaths(new[] { tmp, hidden }));
                // A type without a rule takes the default, as a path without one does.
                Assert.Equal(Behaviors.Do, actions.GetBehaviorByFileType(".doc"));

                using (var db = new SettingsDB(StringsStorage.SettingsDBConnectionString))
                {
                    // The .tmp rule, the only file-type row, is pointed at the Shred behaviour
                    // directly in the table.
                    db.FileTypesBehavior.Single().BehaviorID = db.Behavior.Single(b => b.Name == "Shred").ID;
                    db.SubmitChanges();
                }
                // A new ActionsManager that meets this rule while filtering throws
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => new ActionsManager().FilterPaths(new[] { tmp }));
            }
        }
    }
}
