/*
 * Gives each project a LanguageManager that rounds numbers for recipe-text display and converts
 * stored values with a fixed en-US culture. Instances come from GetLanguageManagerSingleton, with
 * one per project object and one for no project. Each holds the project's OptionsRecipeText from
 * ConfiguratorManager, so option reloads done there show up in its rounding. The display culture
 * is static and shared by every instance; it is set from the language database's file name when a
 * project manager is created, and by NotifyLanguageUpdate, so the latest such call decides it for
 * all projects.
 */
namespace BelneLia.BatchPlus.Operations.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class LanguageManager
    {
        private ABPDProjectNamesLocations ABPDProjectNamesLocations;
        public OptionsRecipeText OptionsRecipeText;
        /// <summary>
        /// Built with useUserOverride false, so stored values parse the same whatever the user's
        /// regional settings are.
        /// </summary>
        public static readonly CultureInfo CultureInfoInternal = new CultureInfo("en-US", false);
        private static CultureInfo currentCulture = new CultureInfo("en-US", false);
        public static CultureInfo CurrentCulture
        {
            get 
            {
                return currentCulture;
            }
        }
        private bool RoundRecipeValues { get; set; }

        /// <summary>
        /// Keyed by the project object itself, so lookups use that type's equality.
        /// </summary>
        private static Dictionary<ABPDProjectNamesLocations, LanguageManager> dyLanguageManagers = new Dictionary<ABPDProjectNamesLocations, LanguageManager>();
        private static LanguageManager lmProjectLess = null;
        public static LanguageManager GetLanguageManagerSingleton( ABPDProjectNamesLocations abpdpnl)
        {
            if (abpdpnl == null)
            {
                if (lmProjectLess == null)
                {
                    // The project-less instance gets null options from GetOptionsRecipeText, so
                    // its FormatDouble returns values unchanged and it never changes the culture.
                    lmProjectLess = new LanguageManager(null);
                }

                return lmProjectLess;
            }

            if (dyLanguageManagers.ContainsKey(abpdpnl))
            {
                return dyLanguageManagers[abpdpnl];
            }
            else
            {
                LanguageManager lm = new LanguageManager(abpdpnl);
                dyLanguageManagers.Add(abpdpnl, lm);
                return lm;
            }
            
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this reference is set when the
        /// constructor reads the options.
        /// </summary>
        private ConfiguratorManager ConfiguratorManager = ConfiguratorManager.GetConfiguratorCoreSingleton();
        private LanguageManager(ABPDProjectNamesLocations abpdpnl)
        {
            this.ABPDProjectNamesLocations = abpdpnl;
            this.OptionsRecipeText = ConfiguratorManager.GetOptionsRecipeText(this.ABPDProjectNamesLocations);
            if (abpdpnl != null)
            {
                // Takes the language name from the file name of the language database, skipping
                // two characters after the last separator and dropping the four-character
                // extension.
                int i = abpdpnl.FullPathLanguageDatabase.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 3;
                string sLanguage = abpdpnl.FullPathLanguageDatabase.Substring(i, abpdpnl.FullPathLanguageDatabase.Length - i - 4);
                NotifyLanguageUpdate(abpdpnl, sLanguage);
            }
        }


        /// <summary>
        /// Rounding applies only when options exist and ShowRoundingValues is set; otherwise the
        /// value is returned as given.
        /// </summary>
        public Double FormatDouble(Double d)
        {
            if (this.OptionsRecipeText != null)
            {
                if (this.OptionsRecipeText.ShowRoundingValues)
                {
                    int iIndex = 0;
                    int iSize = OptionsRecipeText.RoundingList.Count;
                    // Picks the first entry whose upper limit is above the signed value, so the
                    // list is expected in ascending limit order. When no entry matches, the value
                    // passes through unrounded.
                    for (iIndex = 0; iIndex < iSize; iIndex++)
                    {
                        if (OptionsRecipeText.RoundingList[iIndex].UperLimit > d)
                        {
                            break;
                        }
                    }
                    if (iIndex < iSize)
                    {
                        Int32 iPrecision = OptionsRecipeText.RoundingList[iIndex].Precision;
                        if (OptionsRecipeText.RoundingList[iIndex].Type == RoundingType.SignificantDigits && d != 0)
                        {
                            // For significant digits the count of integer digits is subtracted.
                            // Example: 1234.567 at 3 gives floor(3.09 + 1) = 4, so precision -1,
                            // and the result is 1230. Example: 0.012345 at 2 gives floor(-1.91 +
                            // 1) = -1, so precision 3, and the result is 0.012. Zero is skipped
                            // because Log10(0) is negative infinity.
                            iPrecision -= (Int32)(Math.Floor(Math.Log10(Math.Abs(d)) + 1));
                        }
                        d = d * Math.Pow(10.0, iPrecision);
                        // Rounds half away from zero: 2.5 becomes 3 and -2.5 becomes -3. Example
                        // in decimal places: 3.14159 at 2 becomes 314.159, then 314, then 3.14.
                        if (d > 0)
                        {
                            d += 0.5;
                            d = Math.Floor(d);
                        }
                        else
                        {
                            d -= 0.5;
                            d = Math.Ceiling(d);
                        }

                        d = d / Math.Pow(10.0, iPrecision);
                    }


                }
            }
            return d;
        }

        /// <summary>
        /// Parses and prints with the current thread culture. Text that does not parse is returned
        /// unchanged instead of throwing.
        /// </summary>
        public string FormatDoubleForDisplay(string sDouble)
        {
            if (this.OptionsRecipeText != null)
            {
                if (this.OptionsRecipeText.ShowRoundingValues)
                {
                    Double d = 0;
                    try
                    {
                        d = Convert.ToDouble(sDouble);
                    }
                    catch (Exception)
                    {
                        return sDouble;
                    }
                    return FormatDouble(d).ToString();
                }
            }
            return sDouble;
        }

        public double ConvertInternalToDouble(string sValue)
        {
            return Convert.ToDouble(sValue,  CultureInfoInternal);
        }

        public UInt64 ConvertInternalToULong(string sValue)
        {
            return Convert.ToUInt64(sValue, CultureInfoInternal);
        }
        /// <summary>
        /// Only InvalidCastException, raised for a type with no conversion, becomes null. A
        /// FormatException from an unparsable string still reaches the caller.
        /// </summary>
        public Nullable<double> ConvertInternalToDouble(Object objValue)
        {
            if (objValue == null)
            {
                return null;
            }
            Nullable<double> n = null;
            try
            {
                n = Convert.ToDouble(objValue, CultureInfoInternal);
            }
            catch (System.InvalidCastException)
            {
                n = null;
            }
            return n;
        }
        public Nullable<long> ConvertInternalToLong(Object objValue)
        {
            if (objValue == null)
            {
                return null;
            }
            return Convert.ToInt64(objValue, CultureInfoInternal);
        }
        /// <summary>
        /// A name not in the list leaves en-US. The new culture replaces the static one for every
        /// instance, not just this project's.
        /// </summary>
        public void NotifyLanguageUpdate(ABPDProjectNamesLocations abpdpnl, String strLanguage)
        {
            this.ABPDProjectNamesLocations = abpdpnl;
            String strCultureName = "en-US";
            switch (strLanguage)
            {
                case "Chinese":
                    strCultureName = "zh-CN";
                    break;
                case "English":
                    strCultureName = "en-US";
                    break;
                case "French":
                    strCultureName = "fr-FR";
                    break;
                case "German":
                    strCultureName = "de-DE";
                    break;
                case "Italian":
                    strCultureName = "it-IT";
                    break;
                case "Japanese":
                    strCultureName = "ja-JP";
                    break;
                case "Korean":
                    strCultureName = "ko-KR";
                    break;
                case "Portugese":
                    strCultureName = "pt-BR";
                    break;
                case "Russian":
                    strCultureName = "ru-RU";
                    break;
                case "Spanish":
                    strCultureName = "es-ES";
                    break;
                default:
                    break;
            }
            currentCulture =  new CultureInfo(strCultureName);

        }

        /// <summary>
        /// Japanese and Chinese text gets no space between words; every other culture gets a single
        /// space.
        /// </summary>
        public String GetWordSeparator()
        {
            String sWordSeparator = " ";
            if (LanguageManager.currentCulture.Name == "ja-JP" || LanguageManager.currentCulture.Name == "zh-CN")
            {
                sWordSeparator = "";
            }
            return sWordSeparator;
        }
    }
}
