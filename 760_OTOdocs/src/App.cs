using System;
using System.Windows;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Initialize;

namespace Jalvetro.Applications.OtoDocs
{
    /// <summary>
    /// The report viewer, ZalriVio REPORTS (process OTOdocs): its start builds the container, the
    /// main window shows the report builder's view model with its ribbon, and a file named on the
    /// command line (a session file or a report template) is opened into it.
    /// </summary>
    public class App : Application
    {
        private OtoDocsStart _start;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The dialog service's exception dialog finds its view here, as in the cache builder (096).
            ResourceDictionary d = new ResourceDictionary();
            d.Source = new Uri("/ValdaVan.Modules.Common.WindowDialogService;component/ExceptionDialog/ExceptionDialogView.xaml", UriKind.Relative);
            Resources.MergedDictionaries.Add(d);

            _start = new OtoDocsStart(new ResourceDictionaryRegistrationHandler(this));

            var window = new MainWindow((IRibbonMainWindowViewModel)_start.MainWindowViewModel);
            MainWindow = window;
            window.Show();

            if (e.Args.Length > 0)
            {
                _start.Open(e.Args[0]);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _start?.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }

        /// <summary>
        /// The modules' resource dictionaries (their views' DataTemplates and styles) go into the
        /// application's resources, so the main window and its dialogs find them.
        /// </summary>
        private class ResourceDictionaryRegistrationHandler : IResourceDictionaryRegistrationHandler
        {
            private readonly Application _application;

            public ResourceDictionaryRegistrationHandler(Application application)
            {
                _application = application;
            }

            public void Register(Uri resourceDictionaryUri)
            {
                _application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = resourceDictionaryUri });
            }
        }
    }
}
