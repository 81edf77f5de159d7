/*
 * Keeps per-user layout state: which UI elements are collapsed and at what size, and the size and
 * position of up to 100 operation forms. It also caches per-project recipe-text options and
 * preferences. The single instance is built on the first GetConfiguratorCoreSingleton call, which
 * sets form defaults and then reads an XML file from the user's application data folder. Save
 * writes the same layout back in the shape ParseConfigurations reads. Project settings are fetched
 * through ConfiguratioinsDataManager and cached by project full path, and later reloads refresh
 * the cached objects in place so holders such as LanguageManager see them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ABPDUnmanagedInterface;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    public class ConfiguratorManager
    {
        /// <summary>
        /// The three dictionaries share keys of the form "&lt;CalculateKey value&gt;.&lt;name&gt;".
        /// SetCollpased and UnsetCollpased change all three together, and Load fills them from one
        /// ExpansionState item each.
        /// </summary>
        private Dictionary<string, bool> dyCollapsed = new Dictionary<string, bool>();
        private Dictionary<string, double> dyHeights = new Dictionary<string, double>();
        private Dictionary<string, double> dyWidths = new Dictionary<string, double>();
        /// <summary>
        /// Indexed by operation form ID 0..99, and any other ID throws IndexOutOfRangeException.
        /// The constructor sets 1024 by 768 at top and left -1, and Load only overwrites the
        /// entries the file lists.
        /// </summary>
        private double[] adFormHeight = new double[100];
        private double[] adFormWidth = new double[100];
        private double[] adFormTop = new double[100];
        private double[] adFormLeft = new double[100];
        public string ColorScheme { get; set; }
        public string FormScale { get; set; }
        public string RecipeTextSize { get; set; }
        private ConfiguratorKey ckey = new ConfiguratorKey();
        /// <summary>
        /// One flag per operation ID 0..99, true until Load meets an ExpansionState item whose key
        /// belongs to that operation.
        /// </summary>
        private bool[] abUseDefaults;

        /// <summary>
        /// Both caches are keyed by project full path. An entry is created once and afterwards
        /// refreshed in place.
        /// </summary>
        private Dictionary<string, ABPDOptions> optionsDictionary = new Dictionary<string, ABPDOptions>();
        private Dictionary<string, ABPDPrefernces> preferenceDictionary = new Dictionary<string, ABPDPrefernces>();
        /// <summary>
        /// Returns the stored layout, which is the constructor default until the file or
        /// SetOperationFormPositionAndSize changes it. An ID outside 0..99 throws.
        /// </summary>
        public void GetOperationFormPositionAndSize(int nOperationID, out double dWidth, out double dHeight, out double dTop, out double dLeft)
        {
            dWidth = this.adFormWidth[nOperationID];
            dHeight = this.adFormHeight[nOperationID];
            dTop = this.adFormTop[nOperationID];
            dLeft = this.adFormLeft[nOperationID];
        }
        public void SetOperationFormPositionAndSize(int nOperationID, double dWidth, double dHeight, double dTop, double dLeft)
        {
            adFormWidth[nOperationID] = dWidth;
            adFormHeight[nOperationID] = dHeight;
            adFormTop[nOperationID] = dTop;
            adFormLeft[nOperationID] = dLeft;
        }
        /// <summary>
        /// Private, so the only instance comes from GetConfiguratorCoreSingleton. Defaults are
        /// written before Load so that forms missing from the file keep them.
        /// </summary>
        private ConfiguratorManager()
        {
            for (int i = 0; i < 100; i++)
            {
                adFormHeight[i] = 768;
                adFormWidth[i] = 1024;
                adFormLeft[i] = -1;
                adFormTop[i] = -1;
            }
            Load();
        }
        private static ConfiguratorManager ccSingleton = null;
        /// <summary>
        /// Creates the shared instance lazily, so the first caller also triggers the read of the
        /// layout file.
        /// </summary>
        public static ConfiguratorManager GetConfiguratorCoreSingleton()
        {
            if (ccSingleton == null)
            {
                ccSingleton = new ConfiguratorManager();
            }
            return ccSingleton;
        }
        /// <summary>
        /// Throws KeyNotFoundException when no height is stored under the key, as for an element
        /// never collapsed; GetWidth behaves the same way.
        /// </summary>
        public double GetHeight(string sName, int nOperationID, int nSectionID, int nSubsectionID, int nGroupID, int nGroupIndex)
        {
            ulong ulKey = CalculateKey(nOperationID, nSectionID, nSubsectionID, nGroupID, nGroupIndex);
            string sKey = ulKey.ToString() + "." + sName;
            return this.dyHeights[sKey];
        }
        public double GetWidth(string sName, int nOperationID, int nSectionID, int nSubsectionID, int nGroupID, int nGroupIndex)
        {
            ulong ulKey = CalculateKey(nOperationID, nSectionID, nSubsectionID, nGroupID, nGroupIndex);
            string sKey = ulKey.ToString() + "." + sName;
            return this.dyWidths[sKey];
        }
        /// <summary>
        /// A key that is absent counts as expanded rather than throwing.
        /// </summary>
        public bool IsCollpased(string sName, int nOperationID, int nSectionID, int nSubsectionID, int nGroupID, int nGroupIndex)
        {
            ulong ulKey = CalculateKey(nOperationID, nSectionID, nSubsectionID, nGroupID, nGroupIndex);
            string sKey = ulKey.ToString() + "." + sName;
            return (this.dyCollapsed.ContainsKey(sKey) && this.dyCollapsed[sKey]);
        }
        /// <summary>
        /// Records the element as collapsed together with its size. For a key already present the
        /// three values are overwritten instead of added, so calling this twice does not throw.
        /// </summary>
        public void SetCollpased(string sName, int nOperationID, int nSectionID, int nSubsectionID, int nGroupID, int nGroupIndex, double dWidth, double dHeight)
        {
            ulong ulKey = CalculateKey(nOperationID, nSectionID, nSubsectionID, nGroupID, nGroupIndex);
            string sKey = ulKey.ToString() + "." + sName;
            if (this.dyCollapsed.ContainsKey(sKey))
            {
                dyCollapsed[sKey] = true;
                this.dyHeights[sKey] = dHeight;
                this.dyWidths[sKey] = dWidth;
            }
            else
            {
                this.dyCollapsed.Add(sKey, true);
                this.dyHeights.Add(sKey, dHeight);
                this.dyWidths.Add(sKey, dWidth);
            }
        }
        /// <summary>
        /// Removes the key from all three dictionaries. A key that is not collapsed is ignored.
        /// </summary>
        public void UnsetCollpased(string sName, int nOperationID, int nSectionID, int nSubsectionID, int nGroupID, int nGroupIndex)
        {
            ulong ulKey = CalculateKey(nOperationID, nSectionID, nSubsectionID, nGroupID, nGroupIndex);
            string sKey = ulKey.ToString() + "." + sName;
            if (this.dyCollapsed.ContainsKey(sKey))
            {
                dyCollapsed.Remove(sKey);
                this.dyHeights.Remove(sKey);
                this.dyWidths.Remove(sKey);
            }
        }

        /// <summary>
        /// Example: operation 3, section 2, subsection 1, group 4, index 5 gives 300,000,000 +
        /// 20,000,000 + 1,000,000 + 4,000 + 5 = 321,004,005. Load recovers only the operation part,
        /// by dividing by 100,000,000.
        /// </summary>
        private ulong CalculateKey(int nOperationID, int nSectionID, int nSubsectionID, int nGroupID, int nGroupIndex)
        {
            const ulong ulMultiOperation = 100 * 1000 * 1000 ;
            const ulong ulMultiSection = 10 * 1000 * 1000 ;
            const ulong ulMultiSubsection = 1 * 1000 * 1000 ;
            const ulong ulMultiGroup = 1 * 1000;
            const ulong ulMultiGroupIndex = 1;
            return ulMultiOperation * (ulong)nOperationID + ulMultiSection * (ulong)nSectionID + ulMultiSubsection * (ulong)nSubsectionID + ulMultiGroup * (ulong)nGroupID + ulMultiGroupIndex * (ulong)nGroupIndex;
        }

        /// <summary>
        /// Rebuilds collapse state and the default flags from the file. The form arrays are not
        /// reset, so forms the file omits keep their earlier values. A missing folder or file
        /// leaves the collapse state empty and every operation on defaults.
        /// </summary>
        public void Load()
        {
            String fileLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "BelneLia", "Aspen Batch Process Developer", ABPDUnmanagedAccessManager.GetVersionNumber()) + Path.DirectorySeparatorChar;
            DirectoryInfo dir = new DirectoryInfo(fileLocation);
            dyCollapsed.Clear();
            dyWidths.Clear();
            dyHeights.Clear();
            // Reallocated on each Load so that every operation starts on defaults again before the
            // file is parsed.
            abUseDefaults = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                abUseDefaults[i] = true;
            }
            if (dir.Exists)
            {
                FileInfo file = new FileInfo(dir.FullName + "ABPDConfiguration.bpov");
                if (file.Exists)
                {
                    using XmlReader xmlReader = XmlReader.Create(file.FullName);
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(xmlReader);


                    // Index 2 skips the XML declaration and the comment that Save writes ahead of
                    // the root element. ParseConfigurations then steps into the root's first
                    // child.
                    ParseConfigurations(xmlDoc.ChildNodes[2]);

                    xmlReader.Close();
                }
            }
        }
        public bool UseDefaults( int nOperationID )
        {
            return abUseDefaults[nOperationID];
        }
        private void ParseConfigurations(XmlNode xmlnParent)
        {
           // The root's first child must be Interactive; with any other layout nothing is parsed
           // and the cleared state from Load stands.
           xmlnParent = xmlnParent.FirstChild;
           int operationID = 0;
           int operationFormID = 0;
           if (xmlnParent != null && xmlnParent.Name == "Interactive")
           {
                foreach(XmlNode xmlnChild in xmlnParent.ChildNodes)
                {
                    if (xmlnChild.Name == "Globals")
                    {
                        if(xmlnChild.HasChildNodes)
                        {
                            foreach( XmlNode xmlnGlobals in xmlnChild.ChildNodes)
                            {
                                if(xmlnGlobals.Name == "ColorScheme")
                                {
                                    // Each global takes the value of its last attribute, whatever
                                    // that attribute is named; Save writes just one, Value.
                                    foreach(XmlAttribute xmlAttr in xmlnGlobals.Attributes)
                                    {
                                        ColorScheme = xmlAttr.Value;
                                    }
                                }
                                else if(xmlnGlobals.Name == "RecipeTextSize")
                                {
                                    foreach(XmlAttribute xmlAttr in xmlnGlobals.Attributes)
                                    {
                                        RecipeTextSize = xmlAttr.Value;
                                    }
                                }
                                else if (xmlnGlobals.Name == "FormScale")
                                {
                                    foreach (XmlAttribute xmlAttr in xmlnGlobals.Attributes)
                                    {
                                        FormScale = xmlAttr.Value;
                                    }
                                }
                            }
                        }
                    }
                    if (xmlnChild.Name == "ExpansionState")
                    {
                        if(xmlnChild.HasChildNodes)
                        {
                            String sID = null;
                            foreach(XmlNode xmlnState in xmlnChild.ChildNodes)
                            {
                                // Attributes are read in document order and sID carries over
                                // between items, so ID must come before Width and Height, as Save
                                // writes it. A repeated ID makes Add throw ArgumentException, and
                                // an ID with no '.' makes Substring throw.
                                foreach(XmlAttribute xmlAttr in xmlnState.Attributes)
                                {
                                    if(xmlAttr.Name == "ID")
                                    {
                                        sID = xmlAttr.Value;
                                        dyCollapsed.Add(sID, true);
                                        // Example: ID "321004005.Panel" yields "321004005", and
                                        // 321,004,005 / 100,000,000 = 3 by integer division, so
                                        // operation 3 stops using defaults.
                                        operationID = (int)(Convert.ToUInt64(sID.Substring(0, sID.IndexOf('.')))/(1000*1000*100));
                                        abUseDefaults[operationID] = false;
                                    }
                                    else if(xmlAttr.Name == "Width")
                                    {
                                        dyWidths.Add(sID, Convert.ToDouble(xmlAttr.Value));
                                    }
                                    else if (xmlAttr.Name == "Height")
                                    {
                                        dyHeights.Add(sID, Convert.ToDouble(xmlAttr.Value));
                                    }
                                }
                            }
                        }
                    }
                    if (xmlnChild.Name == "OperationsFormState")
                    {
                        if (xmlnChild.HasChildNodes)
                        {
                            String sID = null;
                            foreach (XmlNode xmlnState in xmlnChild.ChildNodes)
                            {
                                // As with ExpansionState, ID must precede the size attributes.
                                // operationFormID keeps its previous value, starting at 0, until
                                // an ID is read.
                                foreach (XmlAttribute xmlAttr in xmlnState.Attributes)
                                {
                                    if (xmlAttr.Name == "ID")
                                    {
                                        sID = xmlAttr.Value;
                                        // The ID is the form index into the 0..99 arrays.
                                        operationFormID = Convert.ToInt32(sID);
                                    }
                                    else if (xmlAttr.Name == "Width")
                                    {
                                        this.adFormWidth[operationFormID] = Convert.ToDouble(xmlAttr.Value);
                                    }
                                    else if (xmlAttr.Name == "Height")
                                    {
                                        this.adFormHeight[operationFormID] = Convert.ToDouble(xmlAttr.Value);
                                    }
                                    else if (xmlAttr.Name == "Top")
                                    {
                                        this.adFormTop[operationFormID] = Convert.ToDouble(xmlAttr.Value);
                                    }
                                    else if (xmlAttr.Name == "Left")
                                    {
                                        this.adFormLeft[operationFormID] = Convert.ToDouble(xmlAttr.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Rewrites the whole file, creating the folder if needed, in UTF-8 without a byte-order
        /// mark, using the element layout that ParseConfigurations reads.
        /// </summary>
        public void Save()
        {
            String fileLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "BelneLia", "Aspen Batch Process Developer", ABPDUnmanagedAccessManager.GetVersionNumber()) + Path.DirectorySeparatorChar;
            DirectoryInfo dir = new DirectoryInfo(fileLocation);
            if (dir.Exists == false)
                dir.Create();
            FileInfo file = new FileInfo(dir.FullName + "ABPDConfiguration.bpov");
            System.Text.UTF8Encoding aENC = new System.Text.UTF8Encoding(false);
            using StreamWriter streamWriter = new StreamWriter(file.FullName, false, aENC );
            if(streamWriter != null)
            {
                streamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                streamWriter.WriteLine("<!-- This file is produced and consumed by the ABPD Operations User Interface -->");
                streamWriter.WriteLine("<ABPDOperationsView>");
                streamWriter.WriteLine("<Interactive>");
                streamWriter.WriteLine("<Globals>");
                // Text values are escaped, so a name with &, <, > or quotes still reads back.
                streamWriter.WriteLine("\t<ColorScheme Value=\"{0}\"/>", System.Security.SecurityElement.Escape(ColorScheme));
                streamWriter.WriteLine("\t<FormScale Value=\"{0}\"/>", System.Security.SecurityElement.Escape(FormScale));
                streamWriter.WriteLine("\t<RecipeTextSize Value=\"{0}\"/>", System.Security.SecurityElement.Escape(RecipeTextSize));
                streamWriter.WriteLine("</Globals>");

                streamWriter.WriteLine("<ExpansionState>");
                // A collapsed key with no stored width or height is written with 0 for the missing
                // value.
                foreach (string sKey in dyCollapsed.Keys)
                {
                    double dHeight = 0.0;
                    double dWidth = 0.0;
                    if(dyWidths.ContainsKey(sKey))
                    {
                        dWidth = dyWidths[sKey];
                    }
                    if (dyHeights.ContainsKey(sKey))
                    {
                        dHeight = dyHeights[sKey];
                    }
                    streamWriter.WriteLine("\t<Item ID=\"{0}\" Width=\"{1}\" Height=\"{2}\"/>", System.Security.SecurityElement.Escape(sKey), dWidth, dHeight);
   
                }
                streamWriter.WriteLine("</ExpansionState>");


                streamWriter.WriteLine("<OperationsFormState>");
                // All 100 forms are written, including those still at constructor defaults, so a
                // later Load restores every slot.
                for (int i = 0; i < 100; i++)
                {
                    streamWriter.WriteLine("\t<Item ID=\"{0}\" Width=\"{1}\" Height=\"{2}\" Top=\"{3}\" Left=\"{4}\"/>", i, adFormWidth[i], adFormHeight[i], adFormTop[i], adFormLeft[i]);
                }
                streamWriter.WriteLine("</OperationsFormState>");
                
                streamWriter.WriteLine("</Interactive>");
                streamWriter.WriteLine("</ABPDOperationsView>");
                streamWriter.Close();
            }
        }

        /// <summary>
        /// A null project does nothing. Otherwise options are reloaded before preferences.
        /// </summary>
        public void LoadSettings(ABPDProjectNamesLocations abpdpnl)
        {
            if (abpdpnl == null)
            {
                return;
            }
            ReloadABPDOptions(abpdpnl);
            ReloadABPDPrefernces(abpdpnl);
        }

        private void ReloadABPDOptions(ABPDProjectNamesLocations abpdpnl)
        {
            if (abpdpnl == null)
            {
                return;
            }
            // An existing ABPDOptions is reloaded rather than replaced, so the OptionsRecipeText
            // already handed out by GetOptionsRecipeText is refilled in place.
            if (this.optionsDictionary.ContainsKey(abpdpnl.FullPathProject))
            {
                optionsDictionary[abpdpnl.FullPathProject].Reload();
            }
            else
            {
                ABPDOptions abpdOption = new ABPDOptions(abpdpnl);
                optionsDictionary.Add(abpdpnl.FullPathProject, abpdOption);
            }
        }

        private void ReloadABPDPrefernces(ABPDProjectNamesLocations abpdpnl)
        {
            if (abpdpnl == null)
            {
                return;
            }
            // Fetched before the lookup. For a known project its contents go into the cached
            // object through UpdateABPDPrefernces, so existing references stay valid. Only a new
            // project stores the fetched object itself.
            ABPDPrefernces abpdp = ConfiguratioinsDataManager.GetSingleton().GetABPDPrefernces(abpdpnl);
            if (this.preferenceDictionary.ContainsKey(abpdpnl.FullPathProject))
            {
                preferenceDictionary[abpdpnl.FullPathProject].UpdateABPDPrefernces(abpdp);
            }
            else
            {
                preferenceDictionary.Add(abpdpnl.FullPathProject, abpdp);
            }
        }

        public void PreferencesUpdated(ABPDProjectNamesLocations abpdpnl)
        {
            if (abpdpnl == null)
            {
                return;
            }
            ReloadABPDPrefernces(abpdpnl);
        }

        public void OptionsUpdated(ABPDProjectNamesLocations abpdpnl)
        {
            if (abpdpnl == null)
            {
                return;
            }
            ReloadABPDOptions(abpdpnl);
        }

        /// <summary>
        /// abpdpnl must be non-null. The first request for a project loads its preferences; after
        /// that the cached object is returned without another fetch.
        /// </summary>
        public ABPDPrefernces GetPreferences(ABPDProjectNamesLocations abpdpnl)
        {
            if (!this.preferenceDictionary.ContainsKey(abpdpnl.FullPathProject))
            {
                ReloadABPDPrefernces(abpdpnl);
            }
            if (preferenceDictionary.ContainsKey(abpdpnl.FullPathProject))
            {
                return preferenceDictionary[abpdpnl.FullPathProject];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the project's cached OptionsRecipeText after laying the preference rounding list
        /// over it. ReloadABPDOptions refills that list from the options data, so the preference
        /// list comes back only on the next call here.
        /// </summary>
        public OptionsRecipeText GetOptionsRecipeText(ABPDProjectNamesLocations abpdpnl)
        {
            if (abpdpnl == null)
            {
                return null;
            }
            if (!optionsDictionary.ContainsKey(abpdpnl.FullPathProject))
            {
				ReloadABPDOptions(abpdpnl);
            }
            OptionsRecipeText orc = optionsDictionary[abpdpnl.FullPathProject].OptionsRecipeText;
            if (!preferenceDictionary.ContainsKey(abpdpnl.FullPathProject))
            {
				ReloadABPDPrefernces(abpdpnl);
            }
            if (orc != null && preferenceDictionary.ContainsKey(abpdpnl.FullPathProject))
            {
                // UpdateRoundingList copies the list, so later additions to the preference list do
                // not show, but the RoundingConfiguration items themselves are shared.
                orc.UpdateRoundingList(preferenceDictionary[abpdpnl.FullPathProject].RoundingList);
            }
            return orc;
        }
    }
}
