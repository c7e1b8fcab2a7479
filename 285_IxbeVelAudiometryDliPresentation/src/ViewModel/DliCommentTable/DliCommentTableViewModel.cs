/*
 * View model for a report element that shows the current DLI comments as rows, one per selected
 * ear. Through a ViewModelUpdater on the GUI messenger it listens for DliId events from the
 * current DLI controller and rebuilds the rows on each one. Initialize and SettingsUpdated share
 * one path: store the settings, parse the ear mode, header text and show-only-if-content flag,
 * then rebuild. After every rebuild and every switch between print and design mode, HideElement is
 * recomputed from the flag, the mode and whether the selected comments are empty.
 */
namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliCommentTable
{
    using Jalvetro.Framework.DI.Interface.Register;
    using Register = Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataModel;
    using NorsaVel.WpfMvvm;
    using IxbeVel.Audiometry.DliModel.Interface;
    using IxbeVel.Audiometry.DliPresentation.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using Jalvetro.Tools.CustomTool.Interface;
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;

    [Register.RegisterResource("ViewModel\\DliCommentTable\\Resources.xaml")]
    [Register.RegisterType(typeof(IDliCommentTableViewModel))]
    [GenerateLangText("DisplayName", "DLI Comment Table")] // Remember to update language resources after changing this value. (in Resources.resw)
    public class DliCommentTableViewModel : ViewModelBase, IDliCommentTableViewModel
    {
        /// <summary>
        /// Keys read from the element's ReportElementSettingsVO in ParseSettings.
        /// </summary>
        public const string SHOW_ONLY_IF_CONTENT_KEY = "ShowOnlyIfContent";
        public const string HEADER_TEXT_KEY = "HeaderText";
        public const string EAR_SETTING_KEY = "Ear";
        private readonly ICurrentDliController _currentDliController;
        private ReportElementSettingsVO _settings;
        private readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// Generated once in the constructor and fixed for the lifetime of the instance.
        /// </summary>
        public Guid InstanceId { get; }
        public double MinWidth => 50.0;
        public double MinHeight => 80.0;
        public double OriginalWidth => 200;
        public double OriginalHeight => 80;

        public string DisplayName => ElementDisplayName;

        public string HeaderText
        {
            get => GetValue<string>(HEADER_TEXT_KEY);
            private set => SetValue(HEADER_TEXT_KEY, value);
        }

        public EarMode DisplayEarMode
        {
            get => GetValue<EarMode>("DisplayName");
            private set => SetValue("DisplayName", value);
        }

        public DliCommentTableViewModel(
            ICurrentDliController currentDliController,
            IGUIMessenger messenger)
        {
            _currentDliController = currentDliController;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Every DliId event for the current DLI controller's selected data reaches
            // HandleCurrentDliDataChanged, which rebuilds the rows.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<DliId>(HandleCurrentDliDataChanged, _currentDliController);

            InstanceId = Guid.NewGuid();
            // Starts empty; rows appear once UpdateData runs after settings arrive or a data event
            // fires.
            Comments = new ObservableCollection<CommentTableDataItem>();
        }

        private void HandleCurrentDliDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<DliId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Initial settings take the same path as later changes, so the two can never parse
        /// differently.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
            => SettingsUpdated(settings);

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // ParseSettings reads _settings, so it is assigned first. UpdateData relies on the
            // parsed ear mode, so parsing must come before it.
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        private void ParseSettings()
        {
            DisplayEarMode = Extensions.ParseEnumSetting<EarMode>(EAR_SETTING_KEY, _settings);
            HeaderText = _settings.GetTranslatableSetting(HEADER_TEXT_KEY);
            // ShowIfContent is a plain property with no change notification; visibility is
            // re-evaluated by the UpdateData call that follows.
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting(SHOW_ONLY_IF_CONTENT_KEY));
        }

        private void UpdateData()
        {
            // Builds rows with null comments first, so the selected ears still get rows when there
            // is no current data.
            UpdateDataItems(null, null);

            if (_currentDliController.CurrentDliData != null
                && _currentDliController.CurrentDliData.DataSet != null)
            {
                // Right comes first in the argument order, because UpdateDataItems takes the right
                // comment before the left.
                UpdateDataItems(
                    _currentDliController.CurrentDliData.DataSet.CommentRight,
                    _currentDliController.CurrentDliData.DataSet.CommentLeft);
            }

            // Runs after the rows are rebuilt, so HideElement matches the data just loaded.
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// Adds an R row before an L row. Example: with EarMode.Both, right "ok" and left null, the
        /// result is [("R","ok"), ("L",null)]. With EarMode.Left only the L row is added.
        /// </summary>
        private void UpdateDataItems(string rightComment, string leftComment)
        {
            Comments.Clear();
            Comments = new ObservableCollection<CommentTableDataItem>();

            if (DisplayEarMode == EarMode.Right
                || DisplayEarMode == EarMode.Both)
            {
                Comments.Add(new CommentTableDataItem("R", rightComment));
            }
            if (DisplayEarMode == EarMode.Left
                || DisplayEarMode == EarMode.Both)
            {
                Comments.Add(new CommentTableDataItem("L", leftComment));
            }
        }

        /// <summary>
        /// A static field initializer. If the DisplayName resource is missing, Lang throws during
        /// type initialization, which surfaces as a TypeInitializationException when the class is
        /// first used.
        /// </summary>
        public static string ElementDisplayName =
            Lang.DisplayName(); // "DLI Comment Table"

        public ObservableCollection<CommentTableDataItem> Comments
        {
            get => GetValue<ObservableCollection<CommentTableDataItem>>();
            private set => SetValue(value);
        }

        public bool ShowIfContent { get; private set; }
        public bool HideElement { get; private set; }

        public bool IsPrintMode
        {
            get => GetValue<bool>();
            private set
            {
                // SetValue runs first because EnsureElementConditionalVisibility reads IsPrintMode
                // and must see the new mode.
                SetValue(value);
                // Hiding is re-evaluated when the mode switches and after each data update, so
                // data that changes while in print mode also updates HideElement.
                EnsureElementConditionalVisibility();
            }
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// The checks run in order: the element is never hidden unless ShowIfContent is set and the
        /// view is in print mode. With no current data it is hidden. Otherwise it is hidden when
        /// the selected comments are empty. Example: in Both mode with left "" and right "note",
        /// HideElement is false; it becomes true only when both comments are null or empty.
        /// </summary>
        private void EnsureElementConditionalVisibility()
        {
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

            if (_currentDliController.CurrentDliData == null
                || _currentDliController.CurrentDliData.DataSet == null)
            {
                HideElement = true;
                return;
            }

            if (DisplayEarMode == EarMode.Left)
            {
                HideElement = string.IsNullOrEmpty(_currentDliController.CurrentDliData.DataSet.CommentLeft);
                return;
            }
            else if (DisplayEarMode == EarMode.Right)
            {
                HideElement = string.IsNullOrEmpty(_currentDliController.CurrentDliData.DataSet.CommentRight);
                return;
            }
            else if (DisplayEarMode == EarMode.Both)
            {
                HideElement =
                    string.IsNullOrEmpty(_currentDliController.CurrentDliData.DataSet.CommentLeft) &&
                    string.IsNullOrEmpty(_currentDliController.CurrentDliData.DataSet.CommentRight);
                return;
            }
        }

        [ExcludeFromCodeCoverage]
        // Singular-use class. Update if used in more places
        private static class Lang
        {
            public static string DisplayName() // "DLI Comment Table"
            {
                string resource = _rm.GetString("DisplayName");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: DisplayName");
                return resource;
            }

            /// <summary>
            /// The base name is this view model's full type name; GetString looks up the key under
            /// the current UI culture.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.DliPresentation.ViewModel.DliCommentTable.DliCommentTableViewModel", typeof(DliCommentTableViewModel).Assembly);
        }
    }
}
