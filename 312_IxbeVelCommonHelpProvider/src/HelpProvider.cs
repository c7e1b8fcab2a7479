/*
 * Shows a localized HTML help page in one reusable window. The constructor works out the page path
 * once, from the application base folder, a Help subfolder and the UI culture. ShowHelp opens a
 * HelpWindow on that file, or restores and activates the window if it is already open. The
 * window's Closed handler clears the reference, so the next call creates a new window.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.HelpProvider.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;

namespace IxbeVel.Common.HelpProvider
{
    [ExcludeFromCodeCoverage]
    [RegisterType(typeof(IHelpProvider))]
    public class HelpProvider : IHelpProvider, IGlobalSingletonDependency
    {
        private const string OTODOCS_HTM_HELP_FILE = "ZalriVio-Reports.htm";
        private const string HELP_FOLDER_NAME = "Help";
        private string _htmFilePath;
        private HelpWindow _helpWindow;

        public HelpProvider()
        {
            // The path is fixed at construction, so a later change of UI culture does not change
            // it.
            _htmFilePath = GetChmFilePath();
        }

        private string GetChmFilePath()
        {
            string currentFolder = AppDomain.CurrentDomain.BaseDirectory;
            string currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            // Most cultures use the two-letter language name, so en-US gives folder "en"; zh-CN
            // keeps its full name and gives folder "zh-CN".
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.ToLower() == "zh-cn")
            {
                currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            }
            string documentFullPath = Path.Combine(currentFolder, HELP_FOLDER_NAME, currentCulture, OTODOCS_HTM_HELP_FILE);

            bool fileExists = System.IO.File.Exists(documentFullPath);

            return documentFullPath;
        }

        public void ShowHelp()
        {
            try
            {
                // Does nothing when the file is missing, and any exception is ignored, so help
                // simply does not appear.
                if (!string.IsNullOrEmpty(_htmFilePath) && File.Exists(_htmFilePath))
                {
                    if (_helpWindow == null)
                    {
                        _helpWindow = new HelpWindow() { HelpFile = _htmFilePath };
                        _helpWindow.Closed += HelpWindow_Closed;
                        _helpWindow.Show();
                    }
                    else
                    {
                        if (_helpWindow.WindowState == WindowState.Minimized)
                        {
                            _helpWindow.WindowState = WindowState.Normal;
                        }
                        _helpWindow.Activate();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void HelpWindow_Closed(object sender, EventArgs e)
        {
            _helpWindow.Closed -= HelpWindow_Closed;
            _helpWindow = null;
        }
    }
}
