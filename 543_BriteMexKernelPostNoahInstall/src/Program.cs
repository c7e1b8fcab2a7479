/*
 * Runs a post-install step that registers modules with NOAH, and only for administrator accounts.
 * When the audit base is already present, it installs the AuditBase module straight away with no
 * window. Otherwise it shows the PostNoahInstall form and installs whatever module list the form
 * raises through its InstallModules event. Each install uninstalls from the installed base
 * directory, then installs, and reports any failure in a message box.
 */
using System;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Noah3;
using BriteMex.Kernel.Data.Types;
using System.Collections.Generic;


namespace BriteMex.Kernel.PostNoahInstall
{
    static class Program
    {
        /// <summary>
        /// Stays null on the AuditBase path, which is why the failure caption checks it and why
        /// that path passes showSuccess as false.
        /// </summary>
        private static PostNoahInstall postNoahInstall;
        private static NoahInstaller installer;

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (IsAnAdministrator())
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                if (Data.Noah3.NoahInstaller.AuditBasePresent())
                {
                    // in case we run it after installation
                    InstallModules(new List<OmsModule>{OmsModule.AuditBase}, false, true);
                }
                else
                {
                    postNoahInstall = new PostNoahInstall();
                    // Must be wired before Application.Run, which blocks until the form closes.
                    postNoahInstall.InstallModules += postNoahInstall_InstallModules;
                    Application.Run(postNoahInstall);
                }
            }
        }

        static void postNoahInstall_InstallModules(object sender, Plugin.EventArgs<Tuple<List<OmsModule>, bool>> e)
        {
            // Item1 is the module list and Item2 decides whether they install as Noah3 modules;
            // success is always shown on this path.
            InstallModules(e.Value.Item1, true, e.Value.Item2);
        }

        private static void InstallModules(List<OmsModule> modulesToInstall, bool showSuccess, bool installAsNoah3Module)
        {
            installer = new NoahInstaller(postNoahInstall);
            try
            {
                // Uninstall precedes Install; an exception from either call skips the remaining
                // steps and the success message.
                installer.Uninstall(Utility.InstalledInfo.BaseDirectory, InstallLogger);
                installer.Install(Utility.InstalledInfo.BaseDirectory, InstallLogger, modulesToInstall, installAsNoah3Module);
                if (showSuccess)
                    MessageBox.Show("Installation for NOAH succeeded!", postNoahInstall.Text);
            }
            catch (Exception f)
            {
                string caption = postNoahInstall != null ? postNoahInstall.Text : string.Empty;
                MessageBox.Show(string.Format("Installation failed with the following error: {0}", f.Message), caption);
                return;
            }
        }

        /// <summary>
        /// Discards every log message the installer passes in.
        /// </summary>
        private static void InstallLogger(string message)
        {
        }

        private static bool IsAnAdministrator()
        {
            System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);

            // Non-administrators see this error, and Main then exits without showing any window.
            if (!principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
                MessageBox.Show(null, "You must run program as a user with administrator privileges.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }
    }
}
