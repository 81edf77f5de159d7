// Stand-in for the host program's unmanaged interface, which is not available here. It holds only
// what the library calls.
namespace ABPDUnmanagedInterface
{
    public class ABPDUnmanagedAccessManager
    {
        /// <summary>
        /// The version of this stand-in's own assembly, e.g. "1.0.0.0".
        /// </summary>
        public static string GetVersionNumber()
        {
            return typeof(ABPDUnmanagedAccessManager).Assembly.GetName().Version.ToString();
        }
    }
}
