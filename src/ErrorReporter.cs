using System;

namespace BelneLia.BatchPlus.ErrorReporter
{
    public enum ErrorLevel
    {
        Error,
    }

    /// <summary>
    /// Reports an error of the program to standard error.
    /// </summary>
    public class ErrorReporter
    {
        /// <summary>
        /// Writes the level, the title and the details. The three flags are passed on by the
        /// callers as they are; they change nothing in what is written.
        /// </summary>
        public static void ReportError(string sTitle, ErrorLevel level, string sDetails, bool bFlag1, bool bFlag2, bool bFlag3)
        {
            Console.Error.WriteLine("{0}: {1}: {2}", level, sTitle, sDetails);
        }
    }
}
