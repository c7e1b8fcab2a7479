/*
 * Links a table of speech result rows to an audiometer. The constructor subscribes to the table's
 * row events, which write edited points back to the device, delete curves, apply settings and
 * raise StoreRequested. Each UpdateControl/UpdateView call moves the single store button to the
 * row that matches the device's current measurement conditions. The _storingDataManually flag is
 * set only while a manual point store runs, so PossiblyChangeMeasurementSettings can ignore
 * updates that arrive during that store unless the stored row is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Speech;
using BriteMex.Plugin.Aud.UI.Speech.View;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI
{
    public sealed class ResultHandler : SpeechTableHandlerBase
    {
        /// <summary>
        /// The table whose view model and events this handler drives; it is also passed to the base
        /// class through t.MyViewModel.
        /// </summary>
        private readonly IResultTable _rT;
        /// <summary>
        /// True only during the StoreDataManual call in rT_PointChanged.
        /// </summary>
        private bool _storingDataManually;

        /// <summary>
        /// The empty delegate lets rT_StoreMeasurement raise the event with no null check, even
        /// when there are no subscribers.
        /// </summary>
        internal event EventHandler<Plugin.EventArgs<bool>> StoreRequested = delegate { };

        // The design mode argument should only be used in the Design mode of Visual Studio.
        public ResultHandler(IResultTable t, IAudioDeviceSimple audiometer, ISpeechDataSource speechDataSource, bool areUserTestsLocked = false, bool isDesignMode = false)
            : base(t.MyViewModel, audiometer, speechDataSource)
        {
            _rT = t;
            // In design mode the rows are not reset, so the designer can show whatever rows the
            // view model already holds.
            if (!isDesignMode)
            {
                _rT.MyViewModel.ClearResultList();
                // The clear must come first, so the table starts with exactly one blank row after
                // any existing rows are removed.
                _rT.MyViewModel.EnsureEmptyLastRow();
            }

            _rT.PreDefToggle += PreDefToggle;
            _rT.PreDefUp += PreDefUp;
            _rT.PreDefDown += PreDefDown;
            _rT.PreDefAssignStimulus += PreDefAssignStimulus;
            _rT.PreDefAssignAcTransducer += PreDefAssignAcTransducer;

            _rT.StoreMeasurement += rT_StoreMeasurement;
            _rT.DeleteMeasurement += rT_DeleteMeasurement;
            _rT.ApplyMeasurementSettings += ApplyMeasurementSettings;
            _rT.InfoChanged += InfoChanged;
            _rT.PointChanged += rT_PointChanged;
            _rT.RowSelectionChanged += OnRowSelectionChanged;
            // Locked user tests make pinned rows read-only from the start; UpdateFromKernel later
            // changes this on Locked/Unlocked notifications.
            _rT.MyViewModel.CanPredefinedRowsBeEdited = !areUserTestsLocked;

            // Settings cannot be applied while a speech test is playing, and can be applied again
            // once it stops.
            SpeechTestHandler.Instance.PlayStarting += (sender, e) => TurnOffApplySettings();
            SpeechTestHandler.Instance.PlayStopped += (sender, e) => TurnOnApplySettings();
        }

        /// <summary>
        /// Writes the edited row back to the device as an Overwrite store. It does nothing when the
        /// device is offline, cannot store speech data, or the row shows no levels in EarSide mode.
        /// The measurement conditions come from one of three sources: a stored measurement, a
        /// pinned (predefined) row merged onto the device settings, or the device's current
        /// settings.
        /// </summary>
        private void rT_PointChanged(object sender, SpeechRowItemArgs e)
        {
            // Store the curve with the new changed parameters (score and levels) to the device as the one and only curve.
            if (!Audiometer.Connected)
            {
                return;
            }

            if (!Audiometer.CanStoreSpeechData)
            {
                return;
            }

            var row = e.SelectedItem;
            if (!row.IsLevelsVisible && row.ViewMode == LevelViewMode.EarSide)
            {
                return;
            }

            IMeasurementSettings imc;
            Audiometer.GetMeasurementSettings(out imc);

            MeasCond measCond;
            short words = 0;
            // A stored measurement keeps its own conditions and index. If it can no longer be
            // found, the edit is dropped.
            if (row.IsMeasurement)
            {
                // Could the row have been deleted?
                var speechMeasurement = GetMeasurement(SpeechDataSource.SpeechMeasurements, row);
                if (speechMeasurement == null)
                {
                    return;
                }

                // Only the first curve point's word count is reused. If the row is not a
                // measurement, words stays 0.
                measCond = new MeasCond(speechMeasurement.MeasCond) {Index = row.IdSpeechMeasurement_fk};
                // Use the same number of words as in the selected measurement
                words = speechMeasurement.Curve[0].Words;
            }
            else if (row.IsPredefined)
            {
                // Configured
                // Build new meascond due to absolute settings
                measCond = new MeasCond();
                IMeasCond rowMeasCond = GetIMeasCond(imc.MeasCond, row, Configuration);
                // The pinned row's configured conditions are merged as a delta onto the device's
                // current conditions. Index -1 marks the result as not tied to a stored
                // measurement.
                MeasCond.MergeDeltaMeasCond(measCond, imc.MeasCond, rowMeasCond);
                measCond.Index = -1;
            }
            else
            {
                // Current
                measCond = new MeasCond(imc.MeasCond);
                measCond.Index = -1;
            }

            // A row without an SNR is stored as text audiometry with SNR -32767. Otherwise it is
            // stored as SRT, and the cast truncates toward zero, so an SNR of 2.7 is stored as 2.
            measCond.SpeechMeasurementSnrMode = double.IsNaN(row.SNR) ? SnrMode.TextAudiometry : SnrMode.SRT;
            measCond.SpeechMeasurementSNRinDB = double.IsNaN(row.SNR) ? (short)(-32767) : (short)row.SNR;

            var speechPoint = GetSpeechPoint(row, imc.SpeechPoint, words);

            // The flag brackets only this call. PossiblyChangeMeasurementSettings reads it to tell
            // this indirect store apart from a direct grid edit.
            _storingDataManually = true;
            Audiometer.StoreDataManual(Plugin.Aud.Data.DataModifyType.Overwrite, measCond, imc.TonePoint,
                speechPoint, null, null, null);
            _storingDataManually = false;
        }

        /// <summary>
        /// Builds the device point from the row. Levels are in tenths of a dB, so 45.5 dB becomes
        /// 455. Score is multiplied by 100, so 0.75 becomes 75.
        /// </summary>
        private SpeechPoint GetSpeechPoint(SpeechRowEntry selectedRow, ISpeechPoint inputPoint, short? words)
        {
            var speechPoint = new SpeechPoint();
            // Only NR, DNT and CNT set a status. Any other view mode leaves the default status of
            // a new SpeechPoint.
            switch (selectedRow.ViewMode)
            {
                case LevelViewMode.NR:
                    speechPoint.Status = TPointStatus.psOutsideRange;
                    break;
                case LevelViewMode.DNT:
                    speechPoint.Status = TPointStatus.psInsufficientResponses;
                    break;
                case LevelViewMode.CNT:
                    speechPoint.Status = TPointStatus.psNotComplete;
                    break;
            }

            // A missing left level falls back to the device's current Intensity1. A missing right
            // level gets -32767 instead, and a missing score falls back to the device's score.
            if (double.IsNaN(selectedRow.LeftdBLevel))
            {
                speechPoint.Intensity1 = inputPoint.Intensity1;
            }
            else
            {
                speechPoint.Intensity1 = (short)(selectedRow.LeftdBLevel * 10);
            }

            speechPoint.Intensity2 = !double.IsNaN(selectedRow.RightdBLevel) ? 
                (short)(selectedRow.RightdBLevel * 10) : 
                (short)(-32767);

            speechPoint.Score = !double.IsNaN(selectedRow.Score) ? (short)(selectedRow.Score * 100) : inputPoint.Score;
            speechPoint.Words = words;
            return speechPoint;
        }

        /// <summary>
        /// Looks up the persisted conditions of a pinned row by its IdPredefined_fk. GetIndex must
        /// find the row, or the indexer fails. Calling this with a non-pinned row throws
        /// ArgumentException.
        /// </summary>
        private IMeasCond GetIMeasCond(IMeasCond fullMeasCond, SpeechRowEntry speechRow, Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            if (!speechRow.IsPredefined)
            {
                throw new ArgumentException("speechRow is not pinned.");
            }

            var index = config.SpeechMeasurementSettings.SpeechMeasConds.GetIndex(speechRow.IdPredefined_fk);
            var persistedMeasCond = config.SpeechMeasurementSettings.SpeechMeasConds.MeasConds[index];
            var rowMeasCond = persistedMeasCond.ToMeasCond();

            // Patch the rowMeasCond with wordList name or file selection since WordList is not stored as measurement
            if (!SpeechMaterialHelper.IsFileSelectionInWordlist(rowMeasCond.FileSelection) &&
                !System.IO.File.Exists(rowMeasCond.FileSelection))
            {
                rowMeasCond.WordListName = fullMeasCond.WordListName;
                rowMeasCond.FileSelection = fullMeasCond.FileSelection;
            }
            return rowMeasCond;
        }

        /// <summary>
        /// Deletes the device curve that belongs to the row. It builds settings from the
        /// measurement's conditions and the device's current tone point. Rows with no matching
        /// measurement are ignored.
        /// </summary>
        private void rT_DeleteMeasurement(object sender, SpeechRowItemArgs e)
        {
            var row = e.SelectedItem;
            var speechMeasurement = GetMeasurement(SpeechDataSource.SpeechMeasurements, row);
            if (speechMeasurement == null)
            {
                return;
            }

            IMeasurementSettings audiogram;
            Audiometer.GetMeasurementSettings(out audiogram);

            var meas = new MeasurementSettings(
                new MeasCond(speechMeasurement.MeasCond), new TonePoint(audiogram.TonePoint), null, null, null, null, false);
            Audiometer.DeleteCurve(meas);
        }

        /// <summary>
        /// Retrieves measurement that was associated with you selected speech row
        /// </summary>
        /// <param name="row">Selected speech row</param>
        private static ISpeechMeasurement GetMeasurement(IEnumerable<ISpeechMeasurement> speechMeasurements, SpeechRowEntry row)
        {
            return speechMeasurements.FirstOrDefault(speechMeasurement => speechMeasurement.Index == row.IdSpeechMeasurement_fk && 
                row.MySpeechTestType.SpeechTestTypeEquality(speechMeasurement.Type) &&
                row.Ear.HasFlag(speechMeasurement.Side.Convert()) &&
                row.Aided.AidedEquality(speechMeasurement.Aiding));
        }

        /// <summary>
        /// Passes the row's StoreNoResponse choice on to StoreRequested subscribers. The store
        /// itself is not done here.
        /// </summary>
        private void rT_StoreMeasurement(object sender, SpeechRowItemArgs e)
        {
            var args = new Plugin.EventArgs<bool>(e.StoreNoResponse);
            StoreRequested(this, args);
        }

        /// <summary>
        /// Menus and apply-settings are turned off whenever there is no connected audiometer. In
        /// that case the method returns before touching manual mode, the store button or word-score
        /// visibility.
        /// </summary>
        public override void UpdateControl(Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            _rT.MyViewModel.SetSortOptions(config.SpeechViewOptions.RowSorting);
            FixUpMeasurements(SpeechDataSource.SpeechMeasurements);
            _rT.MyViewModel.MenuEnabled = _rT.MyViewModel.IsApplySettingsEnabled = Audiometer != null && Audiometer.Connected;

            if (Audiometer == null || !Audiometer.Connected)
            {
                return;
            }

            _rT.MyViewModel.ManualEntryMode = Audiometer.Audiometer == Audiometers.Manual;
            // Settings can be applied only to a controllable device that is not in manual entry
            // mode. This overrides the value set two lines above.
            _rT.MyViewModel.IsApplySettingsEnabled = Audiometer.CanBeControlled && !_rT.MyViewModel.ManualEntryMode;

            IMeasurementSettings audiogram;
            Audiometer.GetMeasurementSettings(out audiogram);
            SetActiveStoreButton(audiogram.MeasCond, SpeechDataSource.Editable);
            _rT.MyViewModel.SetWordScoreVisibility(config.SpeechMeasurementSettings.CalculateWordsScore);
        }

        /// <summary>
        /// Unlike the configuration overload, this one does not check the connection here;
        /// SetActiveStoreButton does its own checks.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            SetActiveStoreButton(meas.MeasCond, SpeechDataSource.Editable);
            SetMeasurementTransducer(meas.MeasCond);
            _rT.MyViewModel.SetWordScoreVisibility(Configuration.SpeechMeasurementSettings.CalculateWordsScore);
        }

        internal void UpdateFromKernel(Plugin.NotificationId notification)
        {
            // Notifications other than Locked and Unlocked are ignored.
            switch (notification)
            {
                case Plugin.NotificationId.Locked:
                    _rT.MyViewModel.CanPredefinedRowsBeEdited = false;
                    break;

                case Plugin.NotificationId.Unlocked:
                    _rT.MyViewModel.CanPredefinedRowsBeEdited = true;
                    break;
            }
        }

        /// <summary>
        /// Moves the single store button to the row that matches imc. When the data is read-only,
        /// the button is only removed from whichever row holds it.
        /// </summary>
        private void SetActiveStoreButton(IMeasCond imc, bool isDataEditable)
        {
            if (!isDataEditable)
            {
                var rowWithStore = _rT.MyViewModel.ResultList.FirstOrDefault(p => p.IsStoreEnabled);
                RemoveStoreButtonFrom(rowWithStore);
                return;
            }

            // The button stays where it is unless the device is connected and can either be
            // controlled or have its speech measurement type set.
            if (Audiometer == null || !Audiometer.Connected || (!Audiometer.CanBeControlled && !Audiometer.CanSetSpeechMeasurementType))
            {
                return;
            }

            var StoreButtonCalculator = new StoreButtonCalculator();
            var selectedRow = StoreButtonCalculator.GetRowWithStoreButton(_rT.MyViewModel, imc);
            // This changes the caller's imc. The configured word list name is used only for a
            // word-list file on headphones, otherwise it is set to an empty string.
            imc.WordListName = SpeechMaterialHelper.IsFileSelectionInWordlist(imc.FileSelection) && imc.SoundSourceSelection == SoundSource.HeadPhone ? Configuration.SpeechMeasurementSettings.WordListName : "";
            selectedRow.ApplyMeascondToResult(imc, true, "");
            
            // Selected row is new, therefore not differing from EarSide
            if (selectedRow.IsBlank)
            {
                selectedRow.ApplySettingsOn = false;
                selectedRow.ViewMode = LevelViewMode.EarSide;
            }
            if (Audiometer.Audiometer == Plugin.Aud.Audiometers.Manual)
            {
                selectedRow.ApplyManualEntrySettingsToResult(imc);
            }

            // At most one row should hold the button. If the chosen row already has it, nothing
            // changes.
            var oldStoreRow = _rT.MyViewModel.ResultList.FirstOrDefault(p => p.IsStoreEnabled);
            if (selectedRow != oldStoreRow)
            {
                RemoveStoreButtonFrom(oldStoreRow);
                selectedRow.IsStoreEnabled = true;
            }
        }

        /// <summary>
        /// Sets the same transducer on every row. It is taken from the stimulus output, not from
        /// the conditions' own transducer.
        /// </summary>
        private void SetMeasurementTransducer(IMeasCond mc)
        {
            // We need to compensate for the Stimulus being removed from the meascond (measurment mode)
            var t = SpeechTypeConverters.CnvTransducer.Convert(mc.GetTransducerViaStimulusOutput());
            foreach (SpeechRowEntry row in _rT.MyViewModel.ResultList)
            {
                row.MeasurementTransducer = t;
            }
        }

        /// <summary>
        /// Refreshes the rows from the audiogram's measurements. When connected, it may apply the
        /// next pinned row's settings first, then reads the device settings again so the store
        /// button follows any change.
        /// </summary>
        public override void UpdateView(IAudioMeasurement audiogram)
        {
            FixUpMeasurements(audiogram.Speech.SpeechMeasurements);
            if (Audiometer != null && Audiometer.Connected)
            {
                // Change measurement settings if necessary.
                PossiblyChangeMeasurementSettings();

                IMeasurementSettings imc;
                Audiometer.GetMeasurementSettings(out imc);
                SetActiveStoreButton(imc.MeasCond, audiogram.Editable);
                var activeRow = _rT.GetActiveRow();
                UpdateTestHandler(activeRow);
            }
        }

        /// <summary>
        /// Moves on to the next row only if apply-settings is enabled, the store row is a
        /// measurement and another row follows it. The store must not be the indirect one from
        /// rT_PointChanged unless the row is selected.
        /// </summary>
        private void PossiblyChangeMeasurementSettings()
        {
            if (!_rT.MyViewModel.IsApplySettingsEnabled)
            {
                return;
            }

            var allRows = _rT.MyViewModel.ResultList;
            var storedRow = allRows.FirstOrDefault(p => p.IsStoreEnabled);

            // Did the user change anything?
            if (storedRow != null && storedRow.IsMeasurement && allRows.Count > storedRow.Index + 1)
            {
                // Only change the measurement settings if the change is done manually (directly in the grid) and not
                // indirectly via a SpeechPointChanged event
                if (!_storingDataManually || storedRow.IsRowSelected)
                {
                    // Make sure the next row is a pinned row
                    var nextRow = allRows.FirstOrDefault(r => r.Index == storedRow.Index1);
                    // Settings are applied only to a following pinned row that has not been
                    // measured yet.
                    if (nextRow != null && nextRow.IsPredefined && !nextRow.IsMeasurement)
                    {
                        ApplyMeasurementSettings(this, new SpeechRowItemArgs(nextRow, false));
                    }
                }
            }
        }

        /// <summary>
        /// Takes the store button off a row; null is allowed. A blank row is cleared, and a pinned
        /// row without a measurement gets its configured conditions back.
        /// </summary>
        private void RemoveStoreButtonFrom(SpeechRowEntry row)
        {
            if (row == null)
            {
                return;
            }

            row.IsStoreEnabled = false;

            if (row.IsBlank)
            {
                // Even though whe then set the IsStoreEnabled, we have a different row than before so we have to clear the entries
                row.Clear();
            }
            
            // If the previous row was a pinned row it must have editable entries 
            if (row.IsPredefined && !row.IsMeasurement)
            {
                var row1 = GetMeasCondFromPredefinedRow(row);
                if (row1 != null)
                {
                    row.ApplyMeascondToResult(row1, true, "");
                }
            }
        }

        /// <summary>
        /// Returns null when no persisted conditions have this pinned row's id; otherwise it
        /// returns the validated conditions.
        /// </summary>
        private IMeasCond GetMeasCondFromPredefinedRow(SpeechRowEntry row)
        {
            var persistedMeasCond = ThePersistedMeasConds.FirstOrDefault(mc => mc.SpeechRowId == row.IdPredefined_fk);
            if (persistedMeasCond == null)
            {
                return null;
            }

            return persistedMeasCond.ToValidatedMeasCond();
        }

        /// <summary>
        /// This is a hack meant for the speech unit tests
        /// </summary>
        public List<SpeechRowEntry> UnitTestResultList => _rT.MyViewModel.ResultList.ToList();
    }
}
