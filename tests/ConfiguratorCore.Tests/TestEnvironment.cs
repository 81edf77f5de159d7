using System;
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

        internal static string NewFolder()
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "ConfiguratorCoreTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }
    }
}
