using System.Collections.Generic;
using BriteMex.Diagnostics;

namespace NorvoVex
{
    /// <summary>
    /// Gives the viewer the names the suite's log manager writes its logs under.
    /// </summary>
    public class LogManagerProxy
    {
        private static readonly LogManagerProxy instance = new LogManagerProxy();

        public static LogManagerProxy Instance
        {
            get { return instance; }
        }

        public List<string> LogNames
        {
            get { return LogManager.LogNames; }
        }

        public string DefaultZipFileName
        {
            get { return LogManager.DefaultZipFileName; }
        }

        public string DefaultLogExtension
        {
            get { return LogManager.DefaultLogExtension; }
        }
    }
}
