using System.Text;
using System.Reflection;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// Static entry point to the localized message strings of this assembly. Lookups always use
    /// en-US unless the culture of the shared helper is changed.
    /// </summary>
    public class ResourceKey
    {
        // commond key
        public const string NULL_PROPERTY_VALUE = "NULLPropertyValue";
        public const string UNKOWN_PROPERTY = "UnknowProperty";
        public const string INPUT_INVALID = "InputInvalid";
        public const string DALError = "Database";
        public const string UOMNotFound = "UOMNotFound";
        public const string FileNotFound = "FileNotFound";

        private static CultureHelper cultureHelper = null;
        private const string ResourceLocation = "ConfiguratorCore.Properties.Resources";

        static ResourceKey()
        {
            cultureHelper = new CultureHelper(ResourceLocation, typeof(ResourceKey).Assembly);
        }

        public static string GetString(string resourceKey)
        {
            return cultureHelper.GetString(resourceKey);
        }

        /// <summary>
        /// localize and format a resource string
        /// </summary>
        /// <param name="resourceKey">the key of resource string</param>
        /// <param name="parameter">in string format parameter</param>
        /// <returns>a formatted localized string</returns>
        public static string GetFormattedString(string resourceKey, object parameter)
        {
            return cultureHelper.GetFormattedString(resourceKey, parameter);
        }

        /// <summary>
        /// localize and format a resource string
        /// </summary>
        /// <param name="resourceKey">the key of resource string</param>
        /// <param name="parameterrArray">in string format parameterrArray</param>
        /// <returns>a formatted localized string</returns>
        public static string GetFormattedString(string resourceKey, object[] parameterrArray)
        {
            return cultureHelper.GetFormattedString(resourceKey, parameterrArray);
        }
    }
}
