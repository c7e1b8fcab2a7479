/*
 * Lets the user pick a .gnd file from a toolbar button or menu entry, then passes the file's text
 * to the data handler. The constructor stores the data handler, dialog service, configuration and
 * tracker, and binds Command to SelectAndLoadFile. That method sets up an open-file dialog from
 * Lang strings and the last used folder, then shows it. On confirmation it loads the text,
 * remembers the folder and records feature use. Any exception in those steps is shown in a message
 * box and does not propagate.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.IO;


namespace IxbeVel.Solnotia.GndFileStorage.ToolbarItem
{
    /// <summary>
    /// The class is registered under both the toolbar and menu interfaces. The GenerateLangText
    /// pairs give the keys and texts that the Lang accessors look up.
    /// </summary>
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    [RegisterType(typeof(IReportBuilderMenuItem))]
    [GenerateLangText("ToolbarTitle", "Load Data")]
    [GenerateLangText("Category", "File")]
    [GenerateLangText("OpenDialogTitle", "Open ZalriVio Data File")]
    [GenerateLangText("OpenDialogFilter", "GND Files (*.gnd)|*.gnd")]
    [GenerateLangText("ErrorLoadingDataMessageBoxTitle", "Error loading data")]
    [GenerateLangText("ErrorLoadingDataMessageBoxDescription", "Error loading data: {0}")]
    public class OpenFileToolbarItem : IReportBuilderToolbarButton, IReportBuilderMenuItem
    {
        readonly ISolnotiaDataHandler _noahDataHandler;
        readonly IDialogService _dialogService;
        readonly IApplicationConfiguration _configurationInfo;
        readonly ITracking _tracker;

        public string Title => Lang.ToolbarTitle();
        public int SortOrder => 1;
        public string Category => Lang.Category();
        public string SmallIconUri => @"pack://application:,,,/IxbeVel.Solnotia.GndFileStorage.ToolbarItem;component/Resources/Graph-02_16.png";
        public string LargeIconUri => @"pack://application:,,,/IxbeVel.Solnotia.GndFileStorage.ToolbarItem;component/Resources/Graph-02_32.png";

        public ICommand Command { get; private set; }

        public OpenFileToolbarItem(ISolnotiaDataHandler noahDataHandler, 
            IDialogService dialogService, 
            IApplicationConfiguration configurationInfo,
            ITracking tracker)
        {
            _noahDataHandler = noahDataHandler;
            _dialogService = dialogService;
            _configurationInfo = configurationInfo;
            _tracker = tracker;
            
            // Command takes no parameter and is created once per instance.
            Command = new DelegateCommand(this.SelectAndLoadFile);
        }

        private void SelectAndLoadFile()
        {
            var openFileDialog = _dialogService.GetOpenFileDialog();
            openFileDialog.DefaultExt = ".gnd";
            openFileDialog.Filter = Lang.OpenDialogFilter();
            openFileDialog.Title = Lang.OpenDialogTitle();

            // The starting folder is the last load location if it is non-empty and still exists on
            // disk, otherwise the default template location if one is set. For example, a deleted
            // folder falls through to the template location. If neither applies, the dialog keeps
            // its own default.
            var initialDir = _configurationInfo.LastLoadDataLocation;

            if (!string.IsNullOrEmpty(initialDir) && Directory.Exists(initialDir))
            {
                openFileDialog.InitialDirectory = initialDir;
            }
            else if (_configurationInfo != null && _configurationInfo.DefaultTemplateLocation != null)
            {
                openFileDialog.InitialDirectory = _configurationInfo.DefaultTemplateLocation;
            }

            // Only an explicit true result proceeds, so false or null (a cancel) does nothing.
            var dialogResult = openFileDialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                try
                {
                    var txt = openFileDialog.ReadAllText();
                    // A null text skips Load, but the folder is still stored and the feature still
                    // tracked.
                    if (txt != null)
                    {
                        _noahDataHandler.Load(txt);
                    }
                    // The folder is stored only after the read and load succeed, so a file that
                    // throws leaves the next starting folder unchanged.
                    _configurationInfo.LastLoadDataLocation = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
                    _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ReportBuilder,
                        Features.ReportBuilderFileLoadData));
                }
                catch (Exception exception)
                {
                    // This catches failures from reading, loading, saving the folder or tracking.
                    // Only exception.Message reaches the user.
                    _dialogService.ShowMessageBox(Lang.ErrorLoadingDataMessageBoxTitle(),
                        Lang.ErrorLoadingDataMessageBoxDescription(exception.Message));
                }
            }
        }

        /// <summary>
        /// Always null, so no sub-items are supplied.
        /// </summary>
        public ObservableCollection<IMenuItem> MenuItems => null;
    }
}
