/*
 * Backs a resizable dialog that edits a speech table configuration: the fixed rows (ear,
 * transducer, test type, hearing aid, stimulus source and in-noise flag), the row limit, the row
 * sorting and which columns are shown. The constructor fills the choice lists, loads an optional
 * starting configuration and builds the commands. Initialize then reads the stored setting under a
 * key, rebuilds the column list, reloads the rows and takes the callback that marks the setting as
 * changed. Add, delete, OK and Cancel call that callback, and OK and Cancel then call the delegate
 * passed to RegisterWindowCloseDelegate, so Initialize and that registration must both happen
 * before any of these commands runs. ApplyChanges turns the current rows, limit, sorting and
 * columns back into a configuration and writes it under the same key when the edit is flagged as
 * altered.
 */
using System;
using System.Linq;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;

using System.Windows.Input;

using NorsaVel.WpfMvvm;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;

using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

using IxbeVel.Audiometry.SpeechPresentation.Controls;

using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.SpeechPresentation.SettingEditor
{
    // Each key declared here with its default text is read by a matching method of the nested Lang
    // class through GetText.
    [GenerateLangText("Ear_Left", "Left")]
    [GenerateLangText("Ear_Right", "Right")]
    [GenerateLangText("Ear_Binaural", "Binaural")]
    [GenerateLangText("Transducer_Air", "AC")]
    [GenerateLangText("Transducer_Bone", "BC")]
    [GenerateLangText("Transducer_SoundField", "SF")]
    [GenerateLangText("HearingAid_Unaided", "Unaided")]
    [GenerateLangText("HearingAid_Aided1", "Aided1")]
    [GenerateLangText("HearingAid_Aided2", "Aided2")]
    [GenerateLangText("SpeechTestType_SDT", "SDT")]
    [GenerateLangText("SpeechTestType_SRT", "SRT")]
    [GenerateLangText("SpeechTestType_MCL", "MCL")]
    [GenerateLangText("SpeechTestType_UCL", "UCL")]
    [GenerateLangText("SpeechTestType_WRS", "WRS")]
    [GenerateLangText("SpeechTestStimulusSource_Live", "Live")]
    [GenerateLangText("SpeechTestStimulusSource_LineIn", "LineIn")]
    [GenerateLangText("SpeechTestStimulusSource_Cd", "Cd")]
    [GenerateLangText("SpeechTestStimulusSource_File", "File")]
    [GenerateLangText("RowSortingType_IndexAsc", "Index Ascending")]
    [GenerateLangText("RowSortingType_TimeAsc", "Time Ascending")]
    [GenerateLangText("RowSortingType_TimeDesc", "Time Descending")]
    [GenerateLangText("Save_Setting_ErrorMessage", "Cannot add duplicate row -")]
    [GenerateLangText("Save_Setting_ErrorMessage_Title", "Save Setting")]
    [GenerateLangText("Configuration_Window_Title", "Speech Table Configuration View")]
    [GenerateLangText("MaximumRowsReached_WarningMessage_Title", "Reached Maximum Row Limit")]
    [GenerateLangText("MaximumRowsReached_Warning_Message", "Cannot add more rows, please increase maximum no. of rows.")]
    [RegisterResource("SettingEditor/Resources.xaml")]
    public class SpeechReportElementSettingEditorViewModel : ViewModelBase, IDialogViewModel
    {
        /// <summary>
        /// Shows the warning when an add would go past the row limit.
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Receives true or false to report whether the setting was changed. It is set only in
        /// Initialize, so it is null until then.
        /// </summary>
        private Action<bool> _alterFlagAction;
        /// <summary>
        /// Closes the hosting window. It is supplied through RegisterWindowCloseDelegate and called
        /// after OK or Cancel.
        /// </summary>
        private Action _windowCloseDelegate;

        /// <summary>
        /// Choice lists for the row editors. Each entry pairs an enum value with its localized
        /// label. Rows hold these same entry objects, because GetSpeechTableBindableRow and
        /// ExecuteAddItemCommand look the entries up by value.
        /// </summary>
        public ObservableCollection<BindableType<Ears>> EarTypes
        {
            get { return GetValue<ObservableCollection<BindableType<Ears>>>("EarTypes"); }
            set { SetValue("EarTypes", value); }
        }

        public ObservableCollection<BindableType<TransducerType>> Transducers
        {
            get { return GetValue<ObservableCollection<BindableType<TransducerType>>>("Transducers"); }
            set { SetValue("Transducers", value); }
        }

        public ObservableCollection<BindableType<SpeechTestType>> TestTypes
        {
            get { return GetValue<ObservableCollection<BindableType<SpeechTestType>>>("TestTypes"); }
            set { SetValue("TestTypes", value); }
        }

        public ObservableCollection<BindableType<Aided>> HearingAids
        {
            get { return GetValue<ObservableCollection<BindableType<Aided>>>("HearingAids"); }
            set { SetValue("HearingAids", value); }
        }

        public ObservableCollection<BindableType<SpeechTestStimulusSource>> StimulusSources
        {
            get { return GetValue<ObservableCollection<BindableType<SpeechTestStimulusSource>>>("StimulusSources"); }
            set { SetValue("StimulusSources", value); }
        }

        public ObservableCollection<BindableType<RowSortingType>> RowSortingTypes
        {
            get { return GetValue<ObservableCollection<BindableType<RowSortingType>>>("RowSortingTypes"); }
            set { SetValue("RowSortingTypes", value); }
        }

        /// <summary>
        /// Written to the configuration as RowSorting in CreateNewComplexTypeDefinition.
        /// </summary>
        public RowSortingType SelectedRowSortingType
        {
            get { return GetValue<RowSortingType>("SelectedRowSortingType"); }
            set { SetValue("SelectedRowSortingType", value); }
        }

        /// <summary>
        /// The row that ExecuteAddItemCommand copies. After an add it points at the new row.
        /// </summary>
        public BindableSpeechTableRow SelectedRow
        {
            get { return GetValue<BindableSpeechTableRow>("SelectedRow"); }
            set { SetValue("SelectedRow", value); }
        }

        public int MaximumRows
        {
            get { return GetValue<int>("MaximumRows"); }
            set
            {
                // A new limit below the current row count is ignored without notice, so the limit
                // never drops under the rows already configured. Before ConfiguredRows exists
                // every value is ignored, which is why InitializeDefaultSetting assigns MaxRows
                // only after building ConfiguredRows from the same configuration.
                if (ConfiguredRows != null && value >= ConfiguredRows.Count)
                {
                    SetValue("MaximumRows", value);
                }
            }
        }

        /// <summary>
        /// Column layout for the editor grid. Initialize rebuilds it from the stored setting, and
        /// ApplyChanges writes it back in its current order.
        /// </summary>
        public ObservableCollection<ColumnInfo> ColumnInfoCollection
        {
            get { return GetValue<ObservableCollection<ColumnInfo>>("ColumnInfoCollection"); }
            set { SetValue("ColumnInfoCollection", value); }
        }

        /// <summary>
        /// Editable rows. InitializeDefaultSetting replaces this with a new collection each time it
        /// receives a configuration, and it stays null until then.
        /// </summary>
        public ObservableCollection<BindableSpeechTableRow> ConfiguredRows
        {
            get { return GetValue<ObservableCollection<BindableSpeechTableRow>>("ConfiguredRows"); }
            set { SetValue("ConfiguredRows", value); }
        }

        #region ICommands

        /// <summary>
        /// Adds a row copied from SelectedRow, or a default row, unless the row limit has been
        /// reached.
        /// </summary>
        public ICommand AddItemCommand { get; private set; }

        /// <summary>
        /// Takes the row to remove as its parameter. It is enabled only while ConfiguredRows holds
        /// at least one row.
        /// </summary>
        public ICommand DeleteItemCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand OkCommand { get; private set; }

        #endregion

        /// <summary>
        /// Each of these header properties returns one fixed TableHeaders member, which exposes the
        /// enum values as members of the view model.
        /// </summary>
        public TableHeaders Index
        {
            get { return TableHeaders.Index; }
        }

        public TableHeaders Ear
        {
            get { return TableHeaders.Ear; }
        }

        public TableHeaders Curve
        {
            get { return TableHeaders.Curve; }
        }

        public TableHeaders UnMasked
        {
            get { return TableHeaders.UnMasked; }
        }

        public TableHeaders Masked
        {
            get { return TableHeaders.Masked; }
        }

        public TableHeaders TestTypeHeader
        {
            get { return TableHeaders.TestType; }
        }

        public TableHeaders DB
        {
            get { return TableHeaders.DB; }
        }

        public TableHeaders Score
        {
            get { return TableHeaders.Score; }
        }

        public TableHeaders CorrectScore
        {
            get { return TableHeaders.CorrectScore; }
        }

        public TableHeaders SNRHeader
        {
            get { return TableHeaders.SNR; }
        }

        public TableHeaders TransducerHeader
        {
            get { return TableHeaders.Transducer; }
        }

        public TableHeaders HearingAid
        {
            get { return TableHeaders.HearingAid; }
        }

        public TableHeaders Stimulus
        {
            get { return TableHeaders.Stimulus; }
        }

        /// <summary>
        /// Maps a TableHeaders value to a string from StringResource. CreateEditorGridColumns uses
        /// that string as the column's PropertyPath.
        /// </summary>
        private readonly EnumResourceProvider<TableHeaders> _speechTableResourceProvider = new EnumResourceProvider<TableHeaders>(typeof(StringResource));

        public SpeechReportElementSettingEditorViewModel(ISpeechTableRowsConfiguration defaultValue, IDialogService dialogService)
        {
            // Opening size is 634 by 328. MinWidth 360 and MinHeight 220 bound how far it can
            // shrink.
            InitialHeight = 328;
            InitialWidth = 634;
            Title = Lang.Configuration_Window_Title();
            CanResize = true;

            this._dialogService = dialogService;
            // The choice lists must exist before InitializeDefaultSetting, because converting
            // stored rows looks up their entries by value. With a null defaultValue nothing is
            // loaded and ConfiguredRows stays null.
            this.InitializeRowItems();
            this.InitializeDefaultSetting(defaultValue);
            // Created empty here; Initialize clears and fills it.
            ColumnInfoCollection = new ObservableCollection<ColumnInfo>();

            AddItemCommand = new DelegateCommand(ExecuteAddItemCommand);
            OkCommand = new DelegateCommand(ExecuteOkCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            // Only delete has a can-execute check, which requires a non-null, non-empty row list.
            DeleteItemCommand = new DelegateCommand<BindableSpeechTableRow>(this, ExecuteDeleteItemCommand, (param) => { return (ConfiguredRows != null) && (ConfiguredRows.Count > 0); });
        }

        /// <summary>
        /// Passes false to the change callback and closes the window. Rows added or deleted during
        /// the edit are not reverted here.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            _alterFlagAction(false);
            _windowCloseDelegate();
        }

        /// <summary>
        /// Passes true to the change callback whether or not anything was edited, then closes the
        /// window.
        /// </summary>
        private void ExecuteOkCommand()
        {
            _alterFlagAction(true);
            _windowCloseDelegate();
        }

        /// <summary>
        /// Loads the setting stored under settingKeyToEdit. It keeps instanceModifiedDelegate as
        /// the change callback that every command uses.
        /// </summary>
        public void Initialize(IReportElementSettings settings, string settingKeyToEdit
                             , Action<bool> instanceModifiedDelegate)
        {
            this._alterFlagAction = instanceModifiedDelegate;

            var migratedSetting = settings.GetComplexXmlSetting<SpeechTableRowsConfiguration>(settingKeyToEdit);
            // Cleared first so that calling Initialize again does not duplicate columns.
            ColumnInfoCollection.Clear();
            foreach (var column in migratedSetting.EditableColumnCollection.Elements)
            {
                ColumnInfoCollection.Add(CreateEditorGridColumns(column));
            }
            // Replaces sorting, rows and limit with the stored values. The limit goes through the
            // MaximumRows rule, so a stored MaxRows below the new row count leaves the previous
            // limit in place.
            InitializeDefaultSetting(migratedSetting);
        }

        /// <summary>
        /// ColumnTag keeps the header enum so ApplyChanges can write it back, while PropertyPath is
        /// that header's resource string. No sort direction is set.
        /// </summary>
        private ColumnInfo CreateEditorGridColumns(VisibleColumn column)
        {
            return new ColumnInfo
            {
                DisplayIndex = column.DisplayIndex,
                ColumnTag = column.ColumnHeader,
                PropertyPath = _speechTableResourceProvider.GetString(column.ColumnHeader),
                IsVisible = column.IsVisible,
                SortDirection = null
            };
        }

        /// <summary>
        /// Builds the configuration from the current editor state on every call. It stores the
        /// result only when isAltered is true and settings is not null; otherwise the result is
        /// dropped.
        /// </summary>
        public void ApplyChanges(bool isAltered, IReportElementSettings settings,
                                                             string settingKeyToEdit)
        {
            SpeechTableRowsConfiguration value = CreateNewComplexTypeDefinition();
            foreach (var column in ColumnInfoCollection)
            {
                // Only DisplayIndex, IsVisible and the header enum are stored. PropertyPath and
                // SortDirection are derived again from the header on the next Initialize.
                var columnToAdd = new VisibleColumn()
                {
                    DisplayIndex = column.DisplayIndex,
                    IsVisible = column.IsVisible,
                    ColumnHeader = column.ColumnTag
                };
                value.EditableColumnCollection.Add(columnToAdd);
            }

            if (isAltered && settings != null)
            {
                settings.SetComplexXmlSetting<SpeechTableRowsConfiguration>(settingKeyToEdit, value);
            }
        }

        #region "-- Initialize ViewModel --"

        /// <summary>
        /// Each list is built once, with every label taken from Lang, so a missing resource key
        /// throws here during construction.
        /// </summary>
        private void InitializeRowItems()
        {
            EarTypes = new ObservableCollection<BindableType<Ears>>();
            EarTypes.Add(new BindableType<Ears>(Ears.Left, Lang.Ear_Left()));
            EarTypes.Add(new BindableType<Ears>(Ears.Right, Lang.Ear_Right()));
            EarTypes.Add(new BindableType<Ears>(Ears.Binaural, Lang.Ear_Binaural()));
            // The combined left-and-right value has no label of its own. It shows the left and
            // right labels joined by two spaces.
            EarTypes.Add(new BindableType<Ears>(Ears.BinauralPresentationForLeftAndRight, (Lang.Ear_Left()) + "  " + (Lang.Ear_Right())));

            Transducers = new ObservableCollection<BindableType<TransducerType>>();
            Transducers.Add(new BindableType<TransducerType>(TransducerType.Air, Lang.Transducer_Air()));
            Transducers.Add(new BindableType<TransducerType>(TransducerType.Bone, Lang.Transducer_Bone()));
            Transducers.Add(new BindableType<TransducerType>(TransducerType.SoundField, Lang.Transducer_SoundField()));

            TestTypes = new ObservableCollection<BindableType<SpeechTestType>>();
            TestTypes.Add(new BindableType<SpeechTestType>(SpeechTestType.SDT, Lang.SpeechTestType_SDT()));
            TestTypes.Add(new BindableType<SpeechTestType>(SpeechTestType.SRT, Lang.SpeechTestType_SRT()));
            TestTypes.Add(new BindableType<SpeechTestType>(SpeechTestType.MCL, Lang.SpeechTestType_MCL()));
            TestTypes.Add(new BindableType<SpeechTestType>(SpeechTestType.UCL, Lang.SpeechTestType_UCL()));
            TestTypes.Add(new BindableType<SpeechTestType>(SpeechTestType.WRS, Lang.SpeechTestType_WRS()));

            HearingAids = new ObservableCollection<BindableType<Aided>>();
            HearingAids.Add(new BindableType<Aided>(Aided.Unaided, Lang.HearingAid_Unaided()));
            HearingAids.Add(new BindableType<Aided>(Aided.Aided1, Lang.HearingAid_Aided1()));
            HearingAids.Add(new BindableType<Aided>(Aided.Aided2, Lang.HearingAid_Aided2()));

            StimulusSources = new ObservableCollection<BindableType<SpeechTestStimulusSource>>();
            StimulusSources.Add(new BindableType<SpeechTestStimulusSource>(SpeechTestStimulusSource.Live, Lang.SpeechTestStimulusSource_Live()));
            StimulusSources.Add(new BindableType<SpeechTestStimulusSource>(SpeechTestStimulusSource.LineIn, Lang.SpeechTestStimulusSource_LineIn()));
            StimulusSources.Add(new BindableType<SpeechTestStimulusSource>(SpeechTestStimulusSource.Cd, Lang.SpeechTestStimulusSource_Cd()));
            StimulusSources.Add(new BindableType<SpeechTestStimulusSource>(SpeechTestStimulusSource.File, Lang.SpeechTestStimulusSource_File()));

            RowSortingTypes = new ObservableCollection<BindableType<RowSortingType>>();
            RowSortingTypes.Add(new BindableType<RowSortingType>(RowSortingType.Index, Lang.RowSortingType_IndexAsc()));
            RowSortingTypes.Add(new BindableType<RowSortingType>(RowSortingType.TimeAsc, Lang.RowSortingType_TimeAsc()));
            RowSortingTypes.Add(new BindableType<RowSortingType>(RowSortingType.TimeDesc, Lang.RowSortingType_TimeDesc()));
        }

        /// <summary>
        /// A null input leaves everything as it was. Otherwise the sorting is set, ConfiguredRows
        /// is replaced by rows converted from FixRows in stored order, and the limit is assigned
        /// last so the MaximumRows setter checks it against the new row count.
        /// </summary>
        private void InitializeDefaultSetting(ISpeechTableRowsConfiguration configuration)
        {
            if (configuration == null)
            {
                return;
            }
            this.SelectedRowSortingType = configuration.RowSorting;

            this.ConfiguredRows = new ObservableCollection<BindableSpeechTableRow>();
            foreach (SpeechTableRow speechTableRow in configuration.FixRows)
            {
                var newRow = GetSpeechTableBindableRow(speechTableRow);
                this.ConfiguredRows.Add(newRow);
            }
            this.MaximumRows = configuration.MaxRows;
        }

        /// <summary>
        /// Converts a stored row by finding the entry with the same value in each choice list.
        /// FirstOrDefault yields null for a value that has no entry, and InNoise is passed through
        /// unchanged.
        /// </summary>
        private BindableSpeechTableRow GetSpeechTableBindableRow(SpeechTableRow speechTableRow)
        {
            return new BindableSpeechTableRow(EarTypes.FirstOrDefault(x => x.Value == speechTableRow.TargetEar),
                Transducers.FirstOrDefault(x => x.Value == speechTableRow.Transducer),
               TestTypes.FirstOrDefault(x => x.Value == speechTableRow.SpeechTestType),
               HearingAids.FirstOrDefault(x => x.Value == speechTableRow.Aid),
               StimulusSources.FirstOrDefault(x => x.Value == speechTableRow.StimulusSource), speechTableRow.InNoise);
        }

        #endregion

        /// <summary>
        /// The add is blocked only when the row count equals MaximumRows exactly and the warning
        /// box returns Ok, its only button. Example: with a limit of 4 and 3 rows the add goes
        /// ahead, and the next add shows the warning and adds nothing.
        /// </summary>
        private void ExecuteAddItemCommand()
        {
            if (ConfiguredRows.Count == MaximumRows
                && this._dialogService.ShowWarningMessageBox(Lang.MaximumRowsReached_WarningMessage_Title(),
                            Lang.MaximumRowsReached_Warning_Message(), JalvetroMessageBoxButtons.Ok)
                            == JalvetroMessageBoxResult.Ok)
            {
                return;
            }

            BindableSpeechTableRow newRow;
            // A copy of the selected row has the same six values, so IsEqual treats the two as
            // equal. First throws if a selected value has no entry in its list.
            if (SelectedRow != null)
            {
                newRow = new BindableSpeechTableRow(EarTypes.First(x => x.Value == SelectedRow.Ear.Value),
                Transducers.First(x => x.Value == SelectedRow.TransducerType.Value),
                TestTypes.First(x => x.Value == SelectedRow.TestType.Value),
                HearingAids.First(x => x.Value == SelectedRow.HearingAidType.Value),
                    StimulusSources.First(x => x.Value == SelectedRow.Stimulus.Value), SelectedRow.InNoise);
            }
            else
            {
                // Default row: left ear, Air transducer, SDT, unaided, live stimulus, not in
                // noise.
                newRow = new BindableSpeechTableRow(EarTypes.First(x => x.Value == Ears.Left),
                    Transducers.First(x => x.Value == TransducerType.Air),
                    TestTypes.First(x => x.Value == SpeechTestType.SDT),
                    HearingAids.First(x => x.Value ==  Aided.Unaided),
                    StimulusSources.First(x => x.Value == SpeechTestStimulusSource.Live), false);
            }

            // Marks the setting as changed before adding the row. It then selects the new last
            // row, so another add copies it.
            _alterFlagAction(true);
            this.ConfiguredRows.Add(newRow);
            this.SelectedRow = this.ConfiguredRows.Last();
        }

        /// <summary>
        /// Removes the first row whose six values equal the parameter's, not necessarily the
        /// parameter object itself. Example: with rows A, B and a copy of A, and the copy selected,
        /// the row at index 0 is removed, leaving B and the copy.
        /// </summary>
        private void ExecuteDeleteItemCommand(BindableSpeechTableRow selecteItem)
        {
            // A null parameter returns before the change callback, so nothing is flagged.
            if (selecteItem == null)
            {
                return;
            }

            for (int index = 0; index < ConfiguredRows.Count; index++)
            {
                if (IsEqual(ConfiguredRows[index], selecteItem))
                {
                    this.ConfiguredRows.RemoveAt(index);
                    break;
                }
            }

            // Flagged as changed even when no row matched.
            _alterFlagAction(true);
        }

        /// <summary>
        /// Copies the limit, the sorting and the rows into a new configuration, converting each row
        /// back through GetSpeechTableRow in display order. ApplyChanges fills
        /// EditableColumnCollection afterwards.
        /// </summary>
        private SpeechTableRowsConfiguration CreateNewComplexTypeDefinition()
        {
            var instance = new SpeechTableRowsConfiguration();
            instance.MaxRows = this.MaximumRows;

            var configuredRow = new List<SpeechTableRow>();
            foreach (var item in ConfiguredRows)
            {
                configuredRow.Add(item.GetSpeechTableRow());
            }
            instance.FixRows = configuredRow;
            instance.RowSorting = SelectedRowSortingType;

            return instance;
        }

        /// <summary>
        /// Returns the earliest row that has an equal row somewhere after it, or null for a null,
        /// empty or duplicate-free list. Each pair is compared once. Example: rows A, B, A return
        /// rows[0]; rows A, B, B return rows[1].
        /// </summary>
        private SpeechTableRow GetDuplicateRow(List<SpeechTableRow> rows)
        {
            if (rows == null || rows.Count == 0)
            {
                return null;
            }

            for (var sourceIndex = 0; sourceIndex < rows.Count; sourceIndex++)
            {
                for (var targetIndex = sourceIndex + 1; targetIndex < rows.Count; targetIndex++)
                {
                    if (IsEqual(rows[sourceIndex], rows[targetIndex]))
                    {
                        return rows[sourceIndex];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Two rows are equal when all six fields match. A null on either side gives false, even
        /// when both are null.
        /// </summary>
        private bool IsEqual(SpeechTableRow source, SpeechTableRow target)
        {
            if (source != null && target != null)
            {
                return source.TargetEar.Equals(target.TargetEar) &&
                       source.Transducer.Equals(target.Transducer) &&
                       source.SpeechTestType.Equals(target.SpeechTestType) &&
                       source.Aid.Equals(target.Aid) &&
                       source.StimulusSource.Equals(target.StimulusSource) &&
                       source.InNoise.Equals(target.InNoise);
            }
            return false;
        }

        /// <summary>
        /// Same rule for editor rows. Here the choice fields are compared with Equals on the list
        /// entry objects the rows hold.
        /// </summary>
        private bool IsEqual(BindableSpeechTableRow source, BindableSpeechTableRow target)
        {
            if (source != null && target != null)
            {
                return source.Ear.Equals(target.Ear) &&
                       source.TransducerType.Equals(target.TransducerType) &&
                       source.TestType.Equals(target.TestType) &&
                       source.HearingAidType.Equals(target.HearingAidType) &&
                       source.Stimulus.Equals(target.Stimulus) &&
                       source.InNoise.Equals(target.InNoise);
            }
            return false;
        }


        /// <summary>
        /// Closing is never vetoed.
        /// </summary>
        public bool CanWindowClose()
        {
            return true;
        }

        /// <summary>
        /// Stores the callback that OK and Cancel invoke after reporting the change flag.
        /// </summary>
        public void RegisterWindowCloseDelegate(Action windowCloseDelegate)
        {
            this._windowCloseDelegate = windowCloseDelegate;
        }

        public string Title
        {
            get { return GetValue<string>("Title"); }
            private set { SetValue("Title", value); }
        }

        public string IconUri
        {
            get { return GetValue<string>("IconUri"); }
            private set { SetValue("IconUri", value); }
        }

        public bool CanResize
        {
            get { return GetValue<bool>("CanResize"); }
            private set { SetValue("CanResize", value); }
        }

        /// <summary>
        /// Window options that are fixed at false.
        /// </summary>
        public bool CanContentScale
        {
            get { return false; }
        }

        public bool CanHideMinimizeAndMaximize
        {
            get { return false; }
        }

        /// <summary>
        /// Lower bounds for the window size, returned as constants.
        /// </summary>
        public double MinWidth
        {
            get { return 360; }
        }

        public double MinHeight
        {
            get { return 220; }
        }

        public double InitialWidth
        {
            get { return GetValue<double>("InitialWidth"); }
            private set { SetValue("InitialWidth", value); }
        }

        public double InitialHeight
        {
            get { return GetValue<double>("InitialHeight"); }
            private set { SetValue("InitialHeight", value); }
        }

        /// <summary>
        /// Maps an ear to its label. Any other value, including the combined left-and-right value,
        /// gives an empty string.
        /// </summary>
        private string GetEarLangString(Ears ear)
        {
            switch (ear)
            {
                case Ears.Left:
                    return Lang.Ear_Left();
                case Ears.Right:
                    return Lang.Ear_Right();
                case Ears.Binaural:
                    return Lang.Ear_Binaural();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the transducer label, or an empty string for any value other than the three
        /// listed.
        /// </summary>
        private string GetTransducerLangString(TransducerType transducerType)
        {
            switch (transducerType)
            {
                case TransducerType.Air:
                    return Lang.Transducer_Air();
                case TransducerType.Bone:
                    return Lang.Transducer_Bone();
                case TransducerType.SoundField:
                    return Lang.Transducer_SoundField();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only the two aided values have labels here; Unaided and any other value give an empty
        /// string.
        /// </summary>
        private string GetAidLangString(Aided aided)
        {
            switch (aided)
            {
                case Aided.Aided1:
                    return Lang.HearingAid_Aided1();
                case Aided.Aided2:
                    return Lang.HearingAid_Aided2();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the test type label, or an empty string for any value outside the five listed.
        /// </summary>
        private string GetSpeechTestTypeString(SpeechTestType speechTestType)
        {
            switch (speechTestType)
            {
                case SpeechTestType.MCL:
                    return Lang.SpeechTestType_MCL();
                case SpeechTestType.SDT:
                    return Lang.SpeechTestType_SDT();
                case SpeechTestType.SRT:
                    return Lang.SpeechTestType_SRT();
                case SpeechTestType.UCL:
                    return Lang.SpeechTestType_UCL();
                case SpeechTestType.WRS:
                    return Lang.SpeechTestType_WRS();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Looks up each label by key in the assembly resources named after this view model class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SpeechPresentation.SettingEditor.SpeechReportElementSettingEditorViewModel", typeof(SpeechReportElementSettingEditorViewModel).Assembly);

            public static string Ear_Left() { return GetText("Ear_Left"); }
            public static string Ear_Right() { return GetText("Ear_Right"); }
            public static string Ear_Binaural() { return GetText("Ear_Binaural"); }
            public static string Transducer_Air() { return GetText("Transducer_Air"); }
            public static string Transducer_Bone() { return GetText("Transducer_Bone"); }
            public static string Transducer_SoundField() { return GetText("Transducer_SoundField"); }
            public static string HearingAid_Unaided() { return GetText("HearingAid_Unaided"); }
            public static string HearingAid_Aided1() { return GetText("HearingAid_Aided1"); }
            public static string HearingAid_Aided2() { return GetText("HearingAid_Aided2"); }
            public static string SpeechTestType_SDT() { return GetText("SpeechTestType_SDT"); }
            public static string SpeechTestType_SRT() { return GetText("SpeechTestType_SRT"); }
            public static string SpeechTestType_MCL() { return GetText("SpeechTestType_MCL"); }
            public static string SpeechTestType_UCL() { return GetText("SpeechTestType_UCL"); }
            public static string SpeechTestType_WRS() { return GetText("SpeechTestType_WRS"); }
            public static string SpeechTestStimulusSource_Live() { return GetText("SpeechTestStimulusSource_Live"); }
            public static string SpeechTestStimulusSource_LineIn() { return GetText("SpeechTestStimulusSource_LineIn"); }
            public static string SpeechTestStimulusSource_Cd() { return GetText("SpeechTestStimulusSource_Cd"); }
            public static string SpeechTestStimulusSource_File() { return GetText("SpeechTestStimulusSource_File"); }
            public static string RowSortingType_IndexAsc() { return GetText("RowSortingType_IndexAsc"); }
            public static string RowSortingType_TimeAsc() { return GetText("RowSortingType_TimeAsc"); }
            public static string RowSortingType_TimeDesc() { return GetText("RowSortingType_TimeDesc"); }
            public static string Save_Setting_ErrorMessage() { return GetText("Save_Setting_ErrorMessage"); }
            public static string Save_Setting_ErrorMessage_Title() { return GetText("Save_Setting_ErrorMessage_Title"); }
            public static string Configuration_Window_Title() { return GetText("Configuration_Window_Title"); }
            public static string MaximumRowsReached_WarningMessage_Title() { return GetText("MaximumRowsReached_WarningMessage_Title"); }
            public static string MaximumRowsReached_Warning_Message() { return GetText("MaximumRowsReached_Warning_Message"); }

            /// <summary>
            /// Throws instead of returning null, so a missing key fails at the first call that
            /// needs it. ResourceManager returns the text for the current UI culture.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
