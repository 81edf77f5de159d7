/*
 * Describes where one project's files live: a folder Path plus a base Name, from which the
 * project, material and equipment file names and full paths are built by plain concatenation. The
 * IsWorkingCopy flag picks one of two extension sets for those three files. The step, language and
 * operation-instruction database paths are stored as given. Instances are ordered by comparing one
 * comma-joined text of their fields.
 */
using System;
using System.IO;



namespace BelneLia.BatchPlus.Operations.Configuration
{
    public class ABPDProjectNamesLocations : IComparable
    {
        private bool bIsWorkingCopy = false;

        /// <summary>
        /// A new instance has IsWorkingCopy set to true, so it points at the working-copy files
        /// until the caller clears the flag.
        /// </summary>
        public ABPDProjectNamesLocations(string sPath, string sProjectName)
        {
            // An empty or null path falls back to the folder of the executing assembly, with a
            // trailing separator so the file name can be appended directly.
            if (string.IsNullOrEmpty(sPath))
            {
                // If no path set, then assume the executing assembly's directory
                sPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + System.IO.Path.DirectorySeparatorChar;
            }
            Path = sPath;
            Name = sProjectName;
            IsWorkingCopy = true;

            // The check ignores case, so "Plant.PRJ" becomes "Plant" too.
            string sLowerName = Name.ToLowerInvariant();
            if (sLowerName.EndsWith(".prj") || sLowerName.EndsWith(".wc") ||
                sLowerName.EndsWith(".mwc") || sLowerName.EndsWith(".ewc") ||
                sLowerName.EndsWith(".mtl") || sLowerName.EndsWith(".eqm") || sLowerName.EndsWith(".stp"))
            {
                // Only the last extension is cut, so "Plant.v2.prj" becomes "Plant.v2"; a name
                // with any other extension, such as "Plant.bak", stays whole.
                Name = Name.Substring(0, Name.LastIndexOf('.'));
            }
        }
                
        public string ExtensionEquipment { get; private set; }
        public string ExtensionMaterial { get; private set; }
        public string ExtensionProject { get; private set; }
        public string FileNameEquipment
        {
            get { return Name + ExtensionEquipment; }
        }
        public string FileNameMaterial
        {
            get { return Name + ExtensionMaterial; }
        }
        public string FileNameProject
        {
            get { return Name + ExtensionProject; }
        }
        /// <summary>
        /// Path and file name are joined with no separator added, so Path must end in one; with
        /// Path "data/" and Name "Plant" as a working copy this gives "data/Plant.ewc".
        /// </summary>
        public string FullPathEquipment
        {
            get { return Path + FileNameEquipment; }
        }
        public string FullPathMaterial
        {
            get { return Path + FileNameMaterial; }
        }
        public string FullPathProject
        {
            get { return Path + FileNameProject; }
        }
        public string FullPathStepDatabase { get; set; }
        public string FullPathOperationInstructions { get; set; }
        public string FullPathLanguageDatabase { get; set; }
        public bool IsWorkingCopy
        {
            get { return bIsWorkingCopy; }
            // Setting the flag rewrites all three extensions at once, so every FileName and
            // FullPath property follows it on its next read.
            set
            {
                if (value == true)
                {
                    ExtensionEquipment = ".ewc";
                    ExtensionMaterial = ".mwc";
                    ExtensionProject = ".wc";
                }
                else
                {
                    ExtensionEquipment = ".eqm";
                    ExtensionMaterial = ".mtl";
                    ExtensionProject = ".prj";
                }
                bIsWorkingCopy = value;
            }
        }
        public string Name { get; set; }
        public string Path { get; set; }


        /// <summary>
        /// Joins the flag, Path, Name and the three database paths with ", "; the flag appears as
        /// "True" or "False", and null paths appear as empty text.
        /// </summary>
        public string GetContactFullPath()
        {
            return string.Format("{0}, {1}, {2}, {3}, {4}, {5}", bIsWorkingCopy, Path, Name, FullPathStepDatabase, FullPathLanguageDatabase, FullPathOperationInstructions);
        }

        /// <summary>
        /// Any argument that is not an instance of this class, null included, raises
        /// ArgumentNullException. Ordering uses the current culture's string comparison of the two
        /// joined texts, so a differing flag decides first, then Path, then Name and the database
        /// paths.
        /// </summary>
        public int CompareTo(object obj)
        {
            ABPDProjectNamesLocations objABPDProject = obj as ABPDProjectNamesLocations;
            if (objABPDProject == null)
            {
                throw new System.ArgumentNullException();
            }
            string fullCompareString = GetContactFullPath();
            string compareValue = objABPDProject.GetContactFullPath();
            return fullCompareString.CompareTo(compareValue);
        }
    }
}
