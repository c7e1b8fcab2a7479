/*
 * Adds an About button to the report builder toolbar, in the Help category at sort order 116. On
 * every invocation, its command creates a new about box view model from the injected factory and
 * shows it through the dialog service. No view model is kept, so nothing carries over between
 * openings. Title and category are read from the class's resource strings each time the property
 * is accessed.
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
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.AboutBox;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
    [GenerateLangText("Title", "About")]
    [GenerateLangText("Category", "Help")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class ShowAboutBoxDialogToolbarItem : IReportBuilderToolbarButton
    {
        private readonly IObjectFactory<IAboutBoxViewModel> _aboutBoxVMFactory;
        private readonly IDialogService _dialogService;

        public string Title => Lang.Title();
        public string Category => Lang.Category();
        /// <summary>
        /// The small and large icons point to the same packed image resource in this assembly.
        /// </summary>
        public string SmallIconUri => "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/AboutUs.png";
        public string LargeIconUri => "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/AboutUs.png";
        public int SortOrder => 116;
        public ICommand Command { get; private set; }

        public ShowAboutBoxDialogToolbarItem(
            IObjectFactory<IAboutBoxViewModel> aboutBoxVmFactory,
            IDialogService dialogService)
        {
            _aboutBoxVMFactory = aboutBoxVmFactory;
            _dialogService = dialogService;
            Command = new DelegateCommand(OpenPageSetup);
        }

        /// <summary>
        /// Runs each time the command executes and discards the view model once the dialog service
        /// returns.
        /// </summary>
        private void OpenPageSetup()
        {
            var vm = _aboutBoxVMFactory.CreateInstance();
            _dialogService.ShowDialog(vm);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Each accessor throws InvalidOperationException when its key is missing, so a missing
            /// Title or Category surfaces when the property is read rather than as an empty label.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.ShowAboutBoxDialogToolbarItem",
                typeof(ShowAboutBoxDialogToolbarItem).Assembly);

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
