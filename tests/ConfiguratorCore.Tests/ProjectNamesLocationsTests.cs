/*
 * These tests check how a project's file names and paths are derived from a folder and a given
 * file name. The working-copy flag picks which set of extensions is used. A null folder falls back
 * to the folder the assembly was loaded from. They also check that only a recognised trailing
 * extension is removed from the name. Sorting and CompareTo are checked against the order the full
 * description gives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class ProjectNamesLocationsTests
    {
        [Fact]
        public void NamesAndPathsFollowTheWorkingCopyFlag()
        {
            // A new project starts as a working copy, so the paths use the .wc, .ewc and .mwc
            // extensions, and ".prj" is dropped from "Plant.prj" to give the name.
            ABPDProjectNamesLocations project = new ABPDProjectNamesLocations("/data/", "Plant.prj");

            Assert.Equal("Plant", project.Name);
            Assert.Equal("/data/Plant.wc", project.FullPathProject);
            Assert.Equal("/data/Plant.ewc", project.FullPathEquipment);
            Assert.Equal("/data/Plant.mwc", project.FullPathMaterial);

            // Turning the flag off switches every file name to the saved-project extensions .prj,
            // .eqm and .mtl.
            project.IsWorkingCopy = false;
            Assert.Equal("Plant.prj", project.FileNameProject);
            Assert.Equal("Plant.eqm", project.FileNameEquipment);
            Assert.Equal("Plant.mtl", project.FileNameMaterial);
        }

        [Fact]
        public void WithoutAPathTheFilesAreInTheAssemblyFolder()
        {
            string sFolder = Path.GetDirectoryName(typeof(ABPDProjectNamesLocations).Assembly.Location);

            Assert.Equal(Path.Combine(sFolder, "Plant.wc"), new ABPDProjectNamesLocations(null, "Plant").FullPathProject);
        }

        /// <summary>
        /// "Plant.v2.wc" keeps ".v2" because only the last, known extension is removed, and
        /// "Plant.PRJ" shows that the match ignores case.
        /// </summary>
        [Theory]
        [InlineData("Plant.v2.wc", "Plant.v2")]
        [InlineData("Plant.PRJ", "Plant")]
        public void OnlyAKnownExtensionIsStripped(string sGiven, string sExpected)
        {
            Assert.Equal(sExpected, new ABPDProjectNamesLocations("/data/", sGiven).Name);
        }

        [Fact]
        public void ProjectsSortByTheirFullDescription()
        {
            ABPDProjectNamesLocations b = new ABPDProjectNamesLocations("/data/", "B");
            ABPDProjectNamesLocations a = new ABPDProjectNamesLocations("/data/", "A");
            ABPDProjectNamesLocations saved = new ABPDProjectNamesLocations("/data/", "A");
            // The saved copy of "A" sorts ahead of the working copy of "A", so the working-copy
            // flag is part of the compared description.
            saved.IsWorkingCopy = false;
            List<ABPDProjectNamesLocations> list = new List<ABPDProjectNamesLocations> { b, a, saved };

            list.Sort();

            Assert.Equal(new[] { saved, a, b }, list);
            // "A" and "A.prj" compare equal because the extension is stripped before comparing.
            Assert.Equal(0, a.CompareTo(new ABPDProjectNamesLocations("/data/", "A.prj")));
            // Comparing with an object that is not a project throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => a.CompareTo("A"));
        }
    }
}
