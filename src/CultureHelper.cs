#region NameSpaces

using System;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.Text;

#endregion

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// CultureHelper class is a wrapper class used to provide easier 
    /// access to culture sensitive data. The class provides all the 
    /// required functions and properties to the calling program. 
    /// </summary>
    public class CultureHelper
    {
        #region Private Fields declarations
        // String variable that stores the Culture Name
        private string m_strCulName = "en-US";
        // Resource Manager
        private ResourceManager m_resManager;
        // Stores a reference to the culture object.
        private CultureInfo m_cultInfo;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor in which the Resource location and the assembly 
        /// are specified; the culture defaults to en-US.
        /// </summary>
        /// <param name="ResourceLocation"></param>
        /// <param name="Assembly"></param>
        public CultureHelper(string ResourceLocation, Assembly Assembly )
             : this("en-US", ResourceLocation,Assembly ){}

        /// <summary>
        /// Constructor in which the culture name, the root name of the 
        /// resources and the assembly that holds them are passed.
        /// </summary>
        /// <param name="CultureName"></param>
        /// <param name="ResourceLocation"></param>
        /// <param name="Assembly"></param>
        public CultureHelper(string CultureName, String ResourceLocation, Assembly Assembly )
        {
            // Assign the values passed.
            m_strCulName = CultureName;

            // Set the culture.
            m_cultInfo = new CultureInfo(m_strCulName);

            // Assign the parameters to the function
            m_resManager = new ResourceManager(ResourceLocation, Assembly);

        }
        #endregion

        #region Culture Public Properties

        /// <summary>
        /// This property represents the Resource Manager Item
        /// </summary>
        public ResourceManager ResourceManager
        {
            get { return m_resManager; }
        }
        /// <summary>
        /// Lets callers point lookups at another resource set while keeping the culture.
        /// </summary>
        public void ReSetResourceManager(string ResLoc, Assembly Assm)
        {
            m_resManager = new ResourceManager(ResLoc, Assm);
        }

        /// <summary>
        /// Represents the CultureInfo object for the object for 
        /// whose culture sensitive data needs to be got.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                return m_cultInfo;
            }
            set
            {
                m_cultInfo = value;
                // Assign the culture name as well since the culture 
                // has been explictly provided.
                m_strCulName = m_cultInfo.Name;
            }
        }

        /// <summary>
        /// Represents the name of the culture whose culture 
        /// sensitive data needs to be got.
        /// </summary>
        public string CultureName 
        {
            get
            {
                return m_strCulName;
            }
            set
            {
                m_strCulName = value;
                // Create the culture from the name provided.
                m_cultInfo = new CultureInfo(m_strCulName);
            }
        }
        #endregion

        #region Culture Public Methods
        
        /// <summary>
        /// Gets the appropriate string resource for the string name 
        /// passed to it based on the Culture Name
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public string GetString(string strName)
        {
            // Return the resource by calling the Resource Manager.
            return m_resManager.GetString(strName, m_cultInfo);
        }

        /// <summary>
        /// Gets the appropriate string resource for the string name 
        /// passed to it based on the Culture Name, otherwise returns 
        /// default viewer's given string. Used in the cases where 
        /// there is no resource value retrieved from the resource 
        /// key specified. 
        /// 
        /// No error is raised in this case.
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="defaultI18nString"></param>
        /// <returns></returns>
        public string GetString(string strName,string defaultI18nString)
        {
            // A missing or empty resource falls back to the caller's default text.
            string tmpDefString = m_resManager.GetString(strName, m_cultInfo);
            if (String.IsNullOrEmpty(tmpDefString))
            {
                return defaultI18nString;
            }
            else
            {
                return tmpDefString;
            }
        }

        /// <summary>
        /// Gets the appropriate string resource for a formatted string.
        /// </summary>
        /// <param name="strName">resource key</param>
        /// <param name="parameter">formatted string parameter</param>
        /// <returns>formatted and localized string</returns>
        public string GetFormattedString(string strName, object parameter)
        {
            // A missing resource gives a null format string, which makes AppendFormat throw
            // ArgumentNullException.
            StringBuilder sb = new StringBuilder();
            // Format the desired string.
            string strValue = this.GetString(strName);
            sb.AppendFormat(strValue, parameter);

            return sb.ToString();
        }

        /// <summary>
        /// Gets the appropriate string resource for a formatted string.
        /// </summary>
        /// <param name="strName">resource key</param>
        /// <param name="parameterArray">formatted string parameterArray</param>
        /// <returns>formatted and localized string</returns>
        public string GetFormattedString(string strName, object[] parameterArray)
        {
            StringBuilder sb = new StringBuilder();
            // Format the desired string.
            string strValue = this.GetString(strName);
            sb.AppendFormat(strValue, parameterArray);

            return sb.ToString();
        }
        #endregion    
    }
}
