using System;
using System.Data.OleDb;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The library keeps process-wide state (singletons, the current culture), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    internal static class TestEnvironment
    {
        /// <summary>
        /// Points the application-data folder (XDG_CONFIG_HOME on Linux) at a new temporary folder
        /// before any test runs, so the layout file of the user running the tests is never touched.
        /// </summary>
        [ModuleInitializer]
        internal static void Initialize()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
        }

        /// <summary>
        /// A project in a new folder whose database is made from the schema that ships with the
        /// library: an empty file, then the schema's statements one by one.
        /// </summary>
        internal static ABPDProjectNamesLocations NewProject()
        {
            ABPDProjectNamesLocations project = new ABPDProjectNamesLocations(NewFolder() + Path.DirectorySeparatorChar, "Plant.prj");
            File.WriteAllBytes(project.FullPathProject, new byte[0]);
            foreach (string sStatement in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ConfiguratorSchema.sql")).Split(';'))
            {
                if (sStatement.Trim().Length > 0)
                {
                    SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, sStatement);
                }
            }
            return project;
        }

        internal static int Insert(ABPDProjectNamesLocations project, string sTable, params OleDbParameter[] parameters)
        {
            return SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, SQLHelper.CreateInsertSQL(sTable, parameters), parameters);
        }

        internal static void InsertOption(ABPDProjectNamesLocations project, string sOption, int nValue)
        {
            Insert(project, "[TextRecipeOptions]", SQLHelper.CreateParameter("[Options]", OleDbType.VarWChar, sOption), SQLHelper.CreateParameter("[Value]", OleDbType.Integer, nValue));
        }

        internal static void InsertBand(ABPDProjectNamesLocations project, double dUpperLimit, string sType, int nPrecision)
        {
            Insert(project, "[PREFER-ResultRounding]", SQLHelper.CreateParameter("[UpperLimit]", OleDbType.Double, dUpperLimit), SQLHelper.CreateParameter("[Type]", OleDbType.VarWChar, sType), SQLHelper.CreateParameter("[Precision]", OleDbType.Integer, nPrecision));
        }

        internal static void InsertDefault(ABPDProjectNamesLocations project, string sTable, string sIDField, int nID, bool bDefault)
        {
            Insert(project, sTable, SQLHelper.CreateParameter(sIDField, OleDbType.Integer, nID), SQLHelper.CreateParameter("Default", OleDbType.Boolean, bDefault));
        }

        internal static string NewFolder()
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "ConfiguratorCoreTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }
    }
}
