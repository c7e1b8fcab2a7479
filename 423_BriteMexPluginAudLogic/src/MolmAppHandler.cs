using System;
using System.Linq;
using BriteMex.LowLevelUtility;
using MolmApp;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Handles the Oldenburg measurement application (MOLM) the Oldenburg test runs through.
    /// </summary>
    public class MolmAppHandler : LazySingletonBase<MolmAppHandler>
    {
        /// <summary>
        /// Whether the Oldenburg tab is offered for the given audiometer, named as
        /// AudService.DeviceNameForOldenburg names it. The plug-in asks on every connection change.
        /// The test runs through the audiometer, so the tab is offered while one is named.
        /// </summary>
        public static bool GetOldenburgVisibility(string deviceName)
        {
            return !string.IsNullOrEmpty(deviceName);
        }

        /// <summary>Raised before the application runs a test; the Oldenburg view then holds a wait dialog over the kernel window.</summary>
        public event EventHandler MolmStarted;

        /// <summary>Raised when the application's run is over; the Oldenburg view closes its wait dialog.</summary>
        public event EventHandler MolmEnded;

        /// <summary>
        /// The tests the application has installed for the audiometer, one button each in the Oldenburg pane
        /// (the SETTINGS entry among them). None when the application is not installed.
        /// </summary>
        public MolmTest[] GetInstalledTests(string deviceName)
        {
            return MolmApplication.GetInstalledTests(deviceName).Select(nickName => new MolmTest(nickName)).ToArray();
        }

        /// <summary>Runs a new test, named by its nick name, with the audiometer.</summary>
        public void CreateMolmTest(string nickName, string deviceName)
        {
            Run(() => MolmApplication.RunTest(nickName, deviceName));
        }

        /// <summary>Opens a stored Oldenburg result (the data of its OtherInfo sub-action) in the application.</summary>
        public void OpenMolmTest(byte[] data, string deviceName)
        {
            Run(() => MolmApplication.OpenTest(data, deviceName));
        }

        private void Run(Func<bool> run)
        {
            // Without the application there is nothing to wait for.
            if (!MolmApplication.IsInstalled) return;

            MolmStarted?.Invoke(this, EventArgs.Empty);
            try
            {
                run();
            }
            finally
            {
                MolmEnded?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
