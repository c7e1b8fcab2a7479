/*
 * Builds a report element that shows the SISI comment for the right ear, the left ear or both,
 * taken from the current SISI data set. Settings arrive through SettingsUpdated, which parses the
 * ear mode, header text and show-only-if-content flag and then rebuilds the rows. Data changes
 * reach UpdateData through the handler registered with the updater in the constructor. Both paths,
 * and each switch between print and design mode, end in the visibility check that sets
 * HideElement. Settings must be parsed before rows are built, since the ear mode decides which
 * rows exist.
 */
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.SiSiModel.Interface;
using IxbeVel.Audiometry.SiSiPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Reflection;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiCommentTable
{
    [RegisterType(typeof(ISiSiCommentTableViewModel))]
    [RegisterResource("ViewModel\\SiSiCommentTable\\Resources.xaml")]
    [GenerateLangText("DisplayName", "SISI Comment Table")]
    public class SiSiCommentTableViewModel : ViewModelBase, ISiSiCommentTableViewModel
    {
        /// <summary>
        /// Source of CurrentSisiData, read again on every update and visibility check rather than
        /// cached.
        /// </summary>
        private ICurrentSiSiController _controller;
        /// <summary>
        /// Last settings passed to SettingsUpdated; ParseSettings reads them, so they must be
        /// stored before it runs.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Kept for the object's lifetime to hold the registration made in the constructor.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// Read from resources once, when the type is first used; a missing DisplayName resource
        /// makes Lang throw InvalidOperationException during that type initialization.
        /// </summary>
        public static string ElementDisplayName = Lang.DisplayName();

        public Guid InstanceId { get; }

        public double MinWidth => 50d;
        public double MinHeight => 80d;
        public double OriginalWidth => 200d;
        public double OriginalHeight => 80d;

        public string DisplayName
        {
            get { return ElementDisplayName; }
        }

        public string HeaderText
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Set only by ParseSettings; while false, the element is never hidden.
        /// </summary>
        public bool ShowIfContent { get; private set; }

        public bool HideElement { get; private set; }

        /// <summary>
        /// The setter reruns the visibility check, so entering print mode can hide an empty element
        /// and leaving it shows the element again.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            set
            {
                SetValue(value);
                EnsureElementConditionalVisibility();
            }
        }

        /// <summary>
        /// Chooses which rows InitializeDefaultDataItem builds and which comments the visibility
        /// check looks at.
        /// </summary>
        public EarMode DisplayEarMode
        {
            get { return GetValue<EarMode>(); } 
            private set { SetValue(value); }
        }

        /// <summary>
        /// Replaced with a new collection on every update rather than edited in place.
        /// </summary>
        public ObservableCollection<SiSiCommentTableDataItem> Comments
        {
            get { return GetValue<ObservableCollection<SiSiCommentTableDataItem>>(); } 
            private set { SetValue(value); }
        }

        public SiSiCommentTableViewModel(IGUIMessenger messenger, ICurrentSiSiController currentSiSiController)
        {
            InstanceId = Guid.NewGuid();
            _controller = currentSiSiController;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Registers CurrentSiSiDataChanged as the updater's handler for SiSiId events from the
            // controller; no rows are built until Initialize or a data event.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<SiSiId>(CurrentSiSiDataChanged, currentSiSiController);
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            // Parsing comes first because UpdateData reads DisplayEarMode to decide the rows.
            ParseSettings();
            UpdateData();
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        private void ParseSettings()
        {
            DisplayEarMode = Extensions.ParseEnumSetting<EarMode>("Ear", _settings);
            HeaderText = _settings.GetTranslatableSetting("HeaderText");
            // Convert.ToBoolean turns a missing (null) value into false, so the element is then
            // always shown.
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting("ShowOnlyIfContent"));
        }

        private void CurrentSiSiDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<SiSiId> obj)
        {
            UpdateData();
        }

        private void UpdateData()
        {
            // Rows are first built with null comments so the R and L rows exist even without a
            // data set; they are rebuilt with the real comments when one exists.
            InitializeDefaultDataItem(null, null);

            if (_controller.CurrentSisiData != null)
            {
                if (_controller.CurrentSisiData.DataSet != null)
                {
                    InitializeDefaultDataItem(_controller.CurrentSisiData.DataSet.CommentRight, _controller.CurrentSisiData.DataSet.CommentLeft);
                }
            }   

            // Rechecked after every rebuild so HideElement follows the new comments.
            EnsureElementConditionalVisibility();
        }

        private void InitializeDefaultDataItem(string rightComment, string leftComment)
        {
            Comments = new ObservableCollection<SiSiCommentTableDataItem>();

            // Example: Both gives two rows, R then L; Left gives only L; any other mode gives an
            // empty list.
            if (DisplayEarMode == EarMode.Right || DisplayEarMode == EarMode.Both)
            {
                Comments.Add(new SiSiCommentTableDataItem("R", rightComment));
            }
            
            if (DisplayEarMode == EarMode.Left || DisplayEarMode == EarMode.Both)
            {
                Comments.Add(new SiSiCommentTableDataItem("L", leftComment));
            }
        }

        /// <summary>
        /// This runs when the print mode is set and after each UpdateData, so later changes to data
        /// or settings also update HideElement.
        /// </summary>
        private void EnsureElementConditionalVisibility()
        {

            // The flag and mode checks come first, so outside print mode a missing data set never
            // hides the element.
            if (!ShowIfContent)
            {
                HideElement = false;
                return;
            }
            if (!IsPrintMode)
            {
                HideElement = false;
                return;
            }
            if (_controller.CurrentSisiData == null || _controller.CurrentSisiData.DataSet == null)
            {
                HideElement = true;
                return;
            }

            if (DisplayEarMode == EarMode.Left)
            {
                HideElement = string.IsNullOrEmpty(_controller.CurrentSisiData.DataSet.CommentLeft);
                return;
            }

            if (DisplayEarMode == EarMode.Right)
            {
                HideElement = string.IsNullOrEmpty(_controller.CurrentSisiData.DataSet.CommentRight);
                return;
            }

            // Both hides only when both comments are null or empty; a left comment "ok" with an
            // empty right comment keeps the element shown.
            if (DisplayEarMode == EarMode.Both)
            {
                HideElement = string.IsNullOrEmpty(_controller.CurrentSisiData.DataSet.CommentLeft) && string.IsNullOrEmpty(_controller.CurrentSisiData.DataSet.CommentRight);
            }

        }
        
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is the namespace followed by the class name.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(typeof(SiSiCommentTableViewModel).Namespace + "." + nameof(SiSiCommentTableViewModel), typeof(SiSiCommentTableViewModel).Assembly);
            public static string DisplayName()
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                return _rm.GetString("DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: DisplayName");
            }
        }
    }
}
