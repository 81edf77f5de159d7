/*
 * Builds a project database, fills it with settings and reads them back through the library, as
 * the host program would. A folder is created and the project and language database paths are set.
 * The schema script and the seed rows are written through SQLCommandAdapter. The configurator
 * singleton then loads the settings and prints the options, the preferences and the rounding
 * bands. The language manager formats a few sample numbers. Finally a layout is saved, overwritten
 * in memory and loaded again, so that the printed layout comes from the saved file.
 */
using System;
using System.Data.OleDb;
using System.IO;

namespace BelneLia.BatchPlus.Operations.Configuration.Example
{
    /// <summary>
    /// Does the host program's part: makes a project database in the folder given (a new temporary
    /// folder when none is), enters a few settings, then reads them back through the library.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // With no argument, the folder is a new one under the temp path, named by a GUID in
            // "N" format (32 hex digits without hyphens). A relative argument is resolved against
            // the current directory.
            string sFolder = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            // The folder is passed with a trailing separator, as the tests also do.
            ABPDProjectNamesLocations project = new ABPDProjectNamesLocations(sFolder + Path.DirectorySeparatorChar, "Example.prj");
            project.FullPathLanguageDatabase = Path.Combine(sFolder, "LgGerman.mdb");

            // An empty file, then the schema that ships with the library, statement by statement.
            File.WriteAllBytes(project.FullPathProject, new byte[0]);
            // The schema is read from the running program's folder. Each piece between semicolons
            // runs as a statement of its own, so the script may use semicolons only to end
            // statements.
            foreach (string sStatement in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ConfiguratorSchema.sql")).Split(';'))
            {
                // Skips the empty piece after the final semicolon and any pieces that hold only
                // whitespace.
                if (sStatement.Trim().Length > 0)
                {
                    SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, sStatement);
                }
            }
            // Each pair is one row of name and value. RangeTypeID appears twice, giving two rows
            // and therefore two entries in RangeOptions.
            foreach (var option in new[] { ("Ranges", 1), ("RangeTypeID", 3), ("RangeTypeID", 4), ("Comments", 1), ("CommentTypeID", 5), ("RoundValues", 1) })
            {
                Insert(project, "[TextRecipeOptions]", SQLHelper.CreateParameter("[Options]", OleDbType.VarWChar, option.Item1), SQLHelper.CreateParameter("[Value]", OleDbType.Integer, option.Item2));
            }
            // Marks range type 4 as the default. The next line does the same for comment type 5.
            Insert(project, "TblRangeLibrary", SQLHelper.CreateParameter("RangeTypeID", OleDbType.Integer, 4), SQLHelper.CreateParameter("Default", OleDbType.Boolean, true));
            Insert(project, "TblCommentLibrary", SQLHelper.CreateParameter("CommentTypeID", OleDbType.Integer, 5), SQLHelper.CreateParameter("Default", OleDbType.Boolean, true));
            // Each tuple is one rounding band: upper limit, rounding type as stored text, and
            // precision.
            foreach (var band in new[] { (1.0, "Decimal Place", 3), (100.0, "Decimal Place", 1), (100000.0, "Significant Digits", 4) })
            {
                Insert(project, "[PREFER-ResultRounding]", SQLHelper.CreateParameter("[UpperLimit]", OleDbType.Double, band.Item1), SQLHelper.CreateParameter("[Type]", OleDbType.VarWChar, band.Item2), SQLHelper.CreateParameter("[Precision]", OleDbType.Integer, band.Item3));
            }
            Console.WriteLine("Project database: {0}", project.FullPathProject);

            ConfiguratorManager manager = ConfiguratorManager.GetConfiguratorCoreSingleton();
            manager.LoadSettings(project);
            OptionsRecipeText options = manager.GetOptionsRecipeText(project);
            Console.WriteLine("Options: ranges {0} (types {1}), comments {2} (types {3}), rounding {4}", options.ShowRanges, string.Join(", ", options.RangeOptions.Keys), options.ShowComments, string.Join(", ", options.CommentOptions.Keys), options.ShowRoundingValues);
            ABPDPrefernces preferences = manager.GetPreferences(project);
            Console.WriteLine("Preferences: default range type {0}, default comment type {1}", preferences.DefaultRangeTypeID, preferences.DefalutCommentTypeID);
            foreach (RoundingConfiguration rounding in preferences.RoundingList)
            {
                Console.WriteLine("  below {0}: {1} {2}", rounding.UperLimit, rounding.Precision, rounding.Type);
            }

            LanguageManager language = LanguageManager.GetLanguageManagerSingleton(project);
            Console.WriteLine("Culture: {0}", LanguageManager.CurrentCulture.Name);
            // As the tests show for their own bands, a value takes the band of the lowest limit
            // above it. So 0.123456 rounds to three decimal places, and 987654.3, above every
            // limit, stays unrounded.
            foreach (string sNumber in new[] { "0.123456", "3.14159", "12345.678", "987654.3" })
            {
                Console.WriteLine("  {0} shows as {1}", sNumber, language.FormatDoubleForDisplay(sNumber));
            }

            // The panel key is the name plus five integers; 250 and 120 are its width and height.
            manager.SetCollpased("Materials", 1, 0, 0, 0, 0, 250, 120);
            // The arguments are form number, width, height, top and left, in the same order as the
            // out parameters read below.
            manager.SetOperationFormPositionAndSize(1, 800, 600, 40, 60);
            manager.Save();
            // Zeroing the form after Save means the values printed below can only come from Load
            // reading the saved file.
            manager.SetOperationFormPositionAndSize(1, 0, 0, 0, 0);
            manager.Load();
            double dWidth, dHeight, dTop, dLeft;
            manager.GetOperationFormPositionAndSize(1, out dWidth, out dHeight, out dTop, out dLeft);
            Console.WriteLine("Layout read back: panel collapsed {0}, {1} x {2}; operation form 1 {3} x {4} at top {5}, left {6}", manager.IsCollpased("Materials", 1, 0, 0, 0, 0), manager.GetWidth("Materials", 1, 0, 0, 0, 0), manager.GetHeight("Materials", 1, 0, 0, 0, 0), dWidth, dHeight, dTop, dLeft);
        }

        /// <summary>
        /// The same parameters build the INSERT text and fill its placeholders, so their order also
        /// gives the order of the values.
        /// </summary>
        private static void Insert(ABPDProjectNamesLocations project, string sTable, params OleDbParameter[] parameters)
        {
            SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, SQLHelper.CreateInsertSQL(sTable, parameters), parameters);
        }
    }
}
