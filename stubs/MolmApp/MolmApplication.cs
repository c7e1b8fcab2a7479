// Stand-in for the outside Oldenburg measurement application (MOLM): finds no installed application, so it offers no test and starts nothing.
namespace MolmApp
{
    /// <summary>
    /// The Oldenburg measurement application as the audiometry plug-in reaches it: the tests it has installed
    /// for an audiometer, and a run of one test (new, or opened from a stored result).
    /// </summary>
    public static class MolmApplication
    {
        /// <summary>Whether the application is installed on this machine. It is not: there is nothing to start.</summary>
        public static bool IsInstalled
        {
            get { return false; }
        }

        /// <summary>The nick names of the tests installed for the audiometer; none without the application.</summary>
        public static string[] GetInstalledTests(string deviceName)
        {
            return new string[0];
        }

        /// <summary>Runs a new test of the nick name with the audiometer; false when it could not be started.</summary>
        public static bool RunTest(string nickName, string deviceName)
        {
            return IsInstalled;
        }

        /// <summary>Runs the stored result data again with the audiometer; false when it could not be started.</summary>
        public static bool OpenTest(byte[] data, string deviceName)
        {
            return IsInstalled;
        }
    }
}
