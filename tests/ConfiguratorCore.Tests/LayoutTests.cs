/*
 * Checks the layout the configurator singleton keeps: collapsed panels keyed by a name and five
 * integers, operation form sizes and positions, and the display settings. It also checks how they
 * round-trip through the layout file. The file test redirects the application-data folder through
 * XDG_CONFIG_HOME to a new folder, saves, changes values in memory, loads, and then checks the
 * values and where the single file was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class LayoutTests
    {
        [Fact]
        public void CollapsedPanelsKeepTheirSizesUntilUnset()
        {
            ConfiguratorManager manager = ConfiguratorManager.GetConfiguratorCoreSingleton();

            manager.SetCollpased("Panel", 2, 3, 4, 5, 6, 300, 200);
            Assert.True(manager.IsCollpased("Panel", 2, 3, 4, 5, 6));
            // Only the last integer differs, yet the key is a different one, so every integer is
            // part of the key.
            Assert.False(manager.IsCollpased("Panel", 2, 3, 4, 5, 7));
            Assert.Equal(300, manager.GetWidth("Panel", 2, 3, 4, 5, 6));

            // Setting an existing key again overwrites its sizes.
            manager.SetCollpased("Panel", 2, 3, 4, 5, 6, 310, 210);
            Assert.Equal(210, manager.GetHeight("Panel", 2, 3, 4, 5, 6));

            manager.UnsetCollpased("Panel", 2, 3, 4, 5, 6);
            Assert.False(manager.IsCollpased("Panel", 2, 3, 4, 5, 6));
            // Once the key is unset, the size getters throw KeyNotFoundException instead of giving
            // a default.
            Assert.Throws<KeyNotFoundException>(() => manager.GetHeight("Panel", 2, 3, 4, 5, 6));
        }

        private static void AssertSavedLayout(ConfiguratorManager manager)
        {
            double dWidth, dHeight, dTop, dLeft;
            manager.GetOperationFormPositionAndSize(5, out dWidth, out dHeight, out dTop, out dLeft);
            Assert.Equal(new[] { 800.0, 600, 10, 20 }, new[] { dWidth, dHeight, dTop, dLeft });
            manager.GetOperationFormPositionAndSize(6, out dWidth, out dHeight, out dTop, out dLeft);
            // The values -1 for top and left survive the round trip unchanged.
            Assert.Equal(new[] { 1024.0, 768, -1, -1 }, new[] { dWidth, dHeight, dTop, dLeft });
            Assert.True(manager.IsCollpased("In & Out", 2, 3, 4, 5, 6));
            Assert.Equal(300, manager.GetWidth("In & Out", 2, 3, 4, 5, 6));
            Assert.Equal(200, manager.GetHeight("In & Out", 2, 3, 4, 5, 6));
            Assert.Equal(new[] { "Dark", "120", "10" }, new[] { manager.ColorScheme, manager.FormScale, manager.RecipeTextSize });
            Assert.False(manager.UseDefaults(2));
            Assert.True(manager.UseDefaults(5));
        }

        [Fact]
        public void TheLayoutFileGivesBackWhatWasSaved()
        {
            // A folder not made yet, as for a user who has no application-data folder.
            string sApplicationData = Path.Combine(TestEnvironment.NewFolder(), "config");
            // On Unix, .NET takes the application-data folder from XDG_CONFIG_HOME, so the file
            // lands under the test folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", sApplicationData);
            ConfiguratorManager manager = ConfiguratorManager.GetConfiguratorCoreSingleton();
            // Load runs while the folder and the file do not exist yet.
            manager.Load();
            manager.SetCollpased("In & Out", 2, 3, 4, 5, 6, 300, 200);
            manager.SetOperationFormPositionAndSize(5, 800, 600, 10, 20);
            manager.SetOperationFormPositionAndSize(6, 1024, 768, -1, -1);
            manager.ColorScheme = "Dark";
            manager.FormScale = "120";
            manager.RecipeTextSize = "10";

            manager.Save();
            // These changes after Save must be undone by the Load that follows.
            manager.UnsetCollpased("In & Out", 2, 3, 4, 5, 6);
            manager.SetOperationFormPositionAndSize(5, 1, 1, 1, 1);
            manager.ColorScheme = "Light";
            manager.Load();

            string sFile = Assert.Single(Directory.GetFiles(sApplicationData, "*", SearchOption.AllDirectories));
            Assert.Equal(new[] { "BelneLia", "ABPDConfiguration.bpov" }, new[] { Path.GetRelativePath(sApplicationData, sFile).Split(Path.DirectorySeparatorChar)[0], Path.GetFileName(sFile) });
            // Four path segments: BelneLia, two folders below it, then ABPDConfiguration.bpov.
            Assert.Equal(4, Path.GetRelativePath(sApplicationData, sFile).Split(Path.DirectorySeparatorChar).Length);
            AssertSavedLayout(manager);

            // A second save of the loaded layout and a second load must give the same values, so
            // the file also round-trips the name with the ampersand.
            manager.Save();
            manager.Load();
            AssertSavedLayout(manager);
        }
    }
}
