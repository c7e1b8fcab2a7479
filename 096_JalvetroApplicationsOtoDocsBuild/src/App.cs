using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Jalvetro.Framework.Libraries.UnityShell;
using ValdaVan.Modules.Common.WindowDialogService;
using BriteMex.LowLevelUtility;


namespace Jalvetro.Applications.OtoDocs.BuildDependencyCache
{
    public class App : Application
    {
        protected override void OnStartup(StartupEventArgs args)
        {
            ResourceDictionary d = new ResourceDictionary();
            d.Source = new Uri("/ValdaVan.Modules.Common.WindowDialogService;component/ExceptionDialog/ExceptionDialogView.xaml", UriKind.Relative);

            Application.Current.Resources.MergedDictionaries.Add(d);

            byte[] publicKey = typeof(App).Assembly.GetName().GetPublicKey();

            try
            {
                // The viewer's own cache file: the kernel's cache builder (214) writes dependencyCache.bin.
                var folder = Path.GetDirectoryName(typeof(App).Assembly.Location);
                OtoDocsStart.SaveDependencyCache(publicKey, folder, Path.Combine(folder, OtoDocsStart.DependencyCacheFileName));
            }
            catch (Exception ex)
            {
                ReleaseInfo releaseInfo = new ReleaseInfo();

                if (!releaseInfo.IsReleaseVersion)
                {
                    new WindowDialogService().ShowExceptionDialog("BuildDependencyCache Exception", ex);
                }

                throw ex;
            }
            finally
            {
                Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }
    }
}
