/*
 * Checks how settings stored in a project database reach the library's objects. NewStoredProject
 * seeds options, rounding bands and default-type rows through TestEnvironment. The tests then read
 * them through the configurator singleton, reload them after direct SQL updates, replace and reset
 * them in memory through ABPDOptions, round numbers with them through LanguageManager, and read
 * from a missing or partial database while standard error is captured.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class DatabaseSettingsTests
    {
        /// <summary>
        /// The seed covers edge cases: a negative range type, Comments set to 0, an option name
        /// nothing reads, bands inserted with the higher limit first, and two range rows of which
        /// only one is the default.
        /// </summary>
        private static ABPDProjectNamesLocations NewStoredProject()
        {
            ABPDProjectNamesLocations project = TestEnvironment.NewProject();
            TestEnvironment.InsertOption(project, "Ranges", 1);
            TestEnvironment.InsertOption(project, "RangeTypeID", 3);
            TestEnvironment.InsertOption(project, "RangeTypeID", -4);
            TestEnvironment.InsertOption(project, "Comments", 0);
            TestEnvironment.InsertOption(project, "CommentTypeID", 5);
            TestEnvironment.InsertOption(project, "Utilities", 1);
            TestEnvironment.InsertOption(project, "RoundValues", 1);
            TestEnvironment.InsertOption(project, "AddSpace", 1);
            TestEnvironment.InsertOption(project, "NoSuchOption", 1);
            TestEnvironment.InsertBand(project, 1000, "Significant Digits", 3);
            TestEnvironment.InsertBand(project, 10, "Decimal Place", 2);
            TestEnvironment.InsertDefault(project, "TblRangeLibrary", "RangeTypeID", 7, true);
            TestEnvironment.InsertDefault(project, "TblRangeLibrary", "RangeTypeID", 8, false);
            TestEnvironment.InsertDefault(project, "TblCommentLibrary", "CommentTypeID", 9, true);
            return project;
        }

        [Fact]
        public void LoadedSettingsGiveTheStoredOptionsAndPreferences()
        {
            ABPDProjectNamesLocations project = NewStoredProject();
            ConfiguratorManager manager = ConfiguratorManager.GetConfiguratorCoreSingleton();

            manager.LoadSettings(project);
            OptionsRecipeText options = manager.GetOptionsRecipeText(project);
            ABPDPrefernces preferences = manager.GetPreferences(project);

            // Options stored as 1 give true. Comments stored as 0, and the options never stored,
            // stay false; the unknown NoSuchOption row sets none of the flags checked.
            Assert.True(options.ShowRanges && options.UtilityOptions && options.ShowRoundingValues && options.AddSpace);
            Assert.False(options.ShowComments || options.SeparationOptions || options.VentCondenserOptions || options.MeasuredValueOptions);
            // The stored value 3 gives the entry {3, true} and -4 gives {-4, false}.
            Assert.Equal(new Dictionary<long, bool> { { 3, true }, { -4, false } }, options.RangeOptions);
            Assert.Equal(new Dictionary<long, bool> { { 5, true } }, options.CommentOptions);
            // Type 7 is taken because its row is the only range row with Default true; row 8 is
            // false.
            Assert.Equal(7, preferences.DefaultRangeTypeID);
            Assert.Equal(9, preferences.DefalutCommentTypeID);
            // The bands come back sorted by upper limit, 10 before 1000, although 1000 was
            // inserted first. The stored text "Decimal Place" maps to RoundingType.DecimalPlace.
            Assert.Equal(new[] { 10.0, 1000 }, preferences.RoundingList.ConvertAll(r => r.UperLimit));
            Assert.Equal(new[] { RoundingType.DecimalPlace, RoundingType.SignificantDigits }, preferences.RoundingList.ConvertAll(r => r.Type));
            Assert.Equal(new[] { 2, 3 }, preferences.RoundingList.ConvertAll(r => r.Precision));
            Assert.Equal(preferences.RoundingList, options.RoundingList);
        }

        [Fact]
        public void UpdatesReloadTheCachedObjectsInPlace()
        {
            ABPDProjectNamesLocations project = NewStoredProject();
            ConfiguratorManager manager = ConfiguratorManager.GetConfiguratorCoreSingleton();
            OptionsRecipeText options = manager.GetOptionsRecipeText(project);
            ABPDPrefernces preferences = manager.GetPreferences(project);

            OleDbParameter[] parameters = { SQLHelper.CreateParameter("[Value]", OleDbType.Integer, "0"), SQLHelper.CreateParameter("[Options]", OleDbType.VarWChar, "Ranges") };
            // The update text holds the SET placeholder for Value, then the WHERE placeholder for
            // Options, so the parameter array lists Value first.
            SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, SQLHelper.CreateUpdateSQL("[TextRecipeOptions]", parameters[0]) + " WHERE [Options] = ?", parameters);
            // Flips both range rows, making 8 the only default. The stub brackets the bare Default
            // so that this Jet text also runs on SQLite.
            SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, "UPDATE TblRangeLibrary SET Default = NOT Default");
            manager.OptionsUpdated(project);
            manager.PreferencesUpdated(project);

            // The update calls refill the cached objects in place, so references taken before them
            // see the new values.
            Assert.Same(options, manager.GetOptionsRecipeText(project));
            Assert.False(options.ShowRanges);
            Assert.Same(preferences, manager.GetPreferences(project));
            Assert.Equal(8, preferences.DefaultRangeTypeID);
        }

        [Fact]
        public void ProjectOptionsCanBeReplacedAndReset()
        {
            ABPDOptions abpdOptions = new ABPDOptions(NewStoredProject());
            OptionsRecipeText replacement = new OptionsRecipeText { ShowComments = true };

            // The replacement changes only memory: ShowRanges takes its false. Reload reads the
            // database again, and Reset goes back to empty defaults instead of the stored values.
            abpdOptions.UpdateOptionsRecipeText(replacement);
            Assert.True(abpdOptions.OptionsRecipeText.ShowComments);
            Assert.False(abpdOptions.OptionsRecipeText.ShowRanges);

            abpdOptions.Reload();
            Assert.True(abpdOptions.OptionsRecipeText.ShowRanges);

            abpdOptions.Reset();
            Assert.False(abpdOptions.OptionsRecipeText.ShowRanges);
            Assert.Empty(abpdOptions.OptionsRecipeText.RangeOptions);
        }

        [Fact]
        public void ProjectNumbersAreRoundedByTheStoredBands()
        {
            ABPDProjectNamesLocations project = NewStoredProject();
            project.FullPathLanguageDatabase = "LgEnglish.mdb";
            LanguageManager manager = LanguageManager.GetLanguageManagerSingleton(project);

            Assert.Same(manager, LanguageManager.GetLanguageManagerSingleton(project));
            // 0.125 is below the 10 band, so it rounds to two decimal places, giving 0.13. The
            // next line gives -0.13, so halves round away from zero rather than to even, which
            // would give 0.12.
            Assert.Equal(0.13, manager.FormatDouble(0.125));
            Assert.Equal(-0.13, manager.FormatDouble(-0.125));
            // 123.456 falls in the 1000 band with three significant digits, giving 123. The next
            // value, 1234.5, is above every band and comes back unchanged.
            Assert.Equal(123, manager.FormatDouble(123.456));
            Assert.Equal(1234.5, manager.FormatDouble(1234.5));
            Assert.Equal("123", manager.FormatDoubleForDisplay("123.456"));
            // Text that is not a number is returned as it is.
            Assert.Equal("abc", manager.FormatDoubleForDisplay("abc"));
        }

        [Fact]
        public void DatabaseErrorsAreReportedAndTheDefaultsKept()
        {
            // The missing project's file is never created. The partial one holds only
            // TblRangeLibrary, with one default row.
            ABPDProjectNamesLocations missing = new ABPDProjectNamesLocations(TestEnvironment.NewFolder() + Path.DirectorySeparatorChar, "Missing");
            ABPDProjectNamesLocations partial = new ABPDProjectNamesLocations(TestEnvironment.NewFolder() + Path.DirectorySeparatorChar, "Partial");
            File.WriteAllBytes(partial.FullPathProject, new byte[0]);
            SQLCommandAdapter.ExcuteNonQuery(partial.FullPathProject, "CREATE TABLE TblRangeLibrary (RangeTypeID LONG, [Default] YESNO)");
            TestEnvironment.InsertDefault(partial, "TblRangeLibrary", "RangeTypeID", 7, true);
            StringWriter errors = new StringWriter();
            TextWriter standardError = System.Console.Error;
            // Standard error is redirected so the reports can be counted, and it is restored in
            // finally even when an assertion fails.
            System.Console.SetError(errors);
            try
            {
                ConfiguratioinsDataManager data = ConfiguratioinsDataManager.GetSingleton();
                OptionsRecipeText options = data.GetRecipeTextOptions(missing);
                ABPDPrefernces preferences = data.GetABPDPrefernces(missing);
                ABPDPrefernces partly = data.GetABPDPrefernces(partial);

                Assert.False(options.ShowRanges);
                Assert.Empty(options.RangeOptions);
                Assert.Equal(ABPDPrefernces.GeneralRangeID, preferences.DefaultRangeTypeID);
                // The range default that can be read is kept, while the comment default and the
                // bands fall back to their defaults.
                Assert.Equal(7, partly.DefaultRangeTypeID);
                Assert.Equal(ABPDPrefernces.GeneralCommentTypeID, partly.DefalutCommentTypeID);
                Assert.Empty(partly.RoundingList);
                // Reading must not create a missing database; the stub opens SQLite in ReadWrite
                // mode, which does not create files.
                Assert.False(File.Exists(missing.FullPathProject));
            }
            finally
            {
                System.Console.SetError(standardError);
            }
            // Splitting on the report text gives one more piece than there are occurrences, so
            // this counts exactly three reports in the level, title and details format of
            // ErrorReporter.
            Assert.Equal(3, errors.ToString().Split("Error: Configurator Database: System.Data.OleDb.OleDbException").Length - 1);
        }
    }
}
