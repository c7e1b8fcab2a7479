using System;
using System.IO;
using System.Windows.Forms;
using BriteMex.Diagnostics;

namespace BriteMex.Utility
{
    /// <summary>
    /// Where the program's help file is. Defaults to Help/Help.chm below the installation folder;
    /// the host may set another file.
    /// </summary>
    public static class HelpNamespaceProvider
    {
        private static string _helpNamespace;

        public static string HelpNamespace
        {
            get { return _helpNamespace ?? Path.Combine(Path.Combine(InstalledInfo.BaseDirectory, "Help"), "Help.chm"); }
            set { _helpNamespace = value; }
        }
    }

    /// <summary>
    /// Opens a help topic (F1) and writes to the log which window asked for which topic. When the
    /// help file is not there (or cannot be shown on this system) only the log line is written.
    /// </summary>
    public static class HelpLogger
    {
        /// <summary>
        /// Shows <paramref name="helpKeyword"/> of <paramref name="helpNamespace"/> for a Windows
        /// Forms help request and marks the request handled.
        /// </summary>
        public static void ShowHelp(string caller, string helpNamespace, string helpKeyword, HelpEventArgs hlpevent)
        {
            if (hlpevent != null)
                hlpevent.Handled = true;
            Show(caller, helpNamespace, helpKeyword);
        }

        /// <summary>
        /// Shows a help topic for a WPF window (no Windows Forms help request to mark).
        /// </summary>
        public static void ShowHelpWpf(string caller, string helpNamespace, string helpKeyword)
        {
            Show(caller, helpNamespace, helpKeyword);
        }

        private static void Show(string caller, string helpNamespace, string helpKeyword)
        {
            OdsTrace.Instance.WriteInfo(string.Format("Help requested by '{0}': keyword '{1}' in '{2}'.", caller, helpKeyword, helpNamespace));
            if (string.IsNullOrEmpty(helpNamespace) || !File.Exists(helpNamespace))
            {
                OdsTrace.Instance.WriteWarning("Help file not found: " + helpNamespace);
                return;
            }
            try
            {
                if (string.IsNullOrEmpty(helpKeyword))
                    Help.ShowHelp(null, helpNamespace);
                else
                    Help.ShowHelp(null, helpNamespace, HelpNavigator.KeywordIndex, helpKeyword);
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteWarning("Help could not be shown: " + ex.Message);
            }
        }
    }
}
