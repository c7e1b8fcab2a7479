/*
 * Provides the Page Setup toolbar button in the Report category with sort order 0. Unlike the
 * about box, one page setup view model is created in the constructor and reused for every showing,
 * with auto save turned off. Before each showing, the view model reloads its values from the model
 * so that it reflects the current report. The dialog opens both from the button command and
 * whenever a MissingPageSetupConfigurationEvent arrives on the GUI messenger.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
    [GenerateLangText("Title", "Page Setup")]
    [GenerateLangText("Category", "Report")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class ShowPageSetupDialogToolbarItem : IReportBuilderToolbarButton
    {
        private readonly IDialogService _dialogService;
        private readonly IGUIMessenger _messenger;
        private readonly IPageSetupVM _pageSetupVM;

        public string Title => Lang.Title();

        public int SortOrder => 0;

        public string Category => Lang.Category();

        public string SmallIconUri =>
            "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/PageLayout.png";

        public string LargeIconUri =>
            "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/PageLayout.png";

        public ICommand Command { get; private set; }

        public ShowPageSetupDialogToolbarItem(
            IObjectFactory<IPageSetupVM> pageSetupVMFactory,
            IDialogService dialogService,
            IGUIMessenger messenger)
        {
            _dialogService = dialogService;
            _messenger = messenger;
            _pageSetupVM = pageSetupVMFactory.CreateInstance();
            Command = new DelegateCommand(OpenPageSetup);

            // This is set once on the shared instance, and every later showing uses the same mode.
            _pageSetupVM.AutoSaveMode = false;
            // The handler is registered in the constructor, so it is active as soon as the
            // container creates this item.
            _messenger.Register<MissingPageSetupConfigurationEvent>(this, ShowPageSetupDialog);
        }

        private void ShowPageSetupDialog(MissingPageSetupConfigurationEvent obj)
        {
            OpenPageSetup();
        }

        private void OpenPageSetup()
        {
            // The refresh must come before ShowDialog. Because the view model outlives each
            // dialog, skipping it would show the values left from the previous opening.
            _pageSetupVM.UpdateValuesFromModel();
            _dialogService.ShowDialog(_pageSetupVM);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Each accessor throws InvalidOperationException when its key is missing from the
            /// resources.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.ShowPageSetupDialogToolbarItem",
                typeof(ShowPageSetupDialogToolbarItem).Assembly);

            public static string Title()
            {
                var val = _rm.GetString("Title");
                if (val == null)
                    throw new System.InvalidOperationException(
                        "Could not find string resource with key: Title");
                return val;
            }

            public static string Category()
            {
                var val = _rm.GetString("Category");
                if (val == null)
                    throw new System.InvalidOperationException(
                        "Could not find string resource with key: Category");
                return val;
            }
        }
    }
}
