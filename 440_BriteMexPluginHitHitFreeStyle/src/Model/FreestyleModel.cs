/*
 * Keeps the rows of a measurement table view model in step with the list of freestyle measurement
 * setups, and sends row edits and row commands back to the shared data, configuration and test
 * handlers. UpdateMeasurementTableWithMeasurements takes the current setups. It either patches the
 * existing rows in place or rebuilds the whole row collection, depending on whether the old order
 * of unique ids is still a prefix of the new order. Each row gets relay commands and a
 * property-changed handler; field edits go through ModifySetup to DataHandler, while pinning,
 * moving and deleting go to the configuration and data singletons. The suppressUpdatesFromMe flag
 * is set for the duration of a table update, so those handlers do not write the update's own row
 * changes back as user edits. Selecting a row copies its setup into the control panel
 * configuration.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BriteMex.Plugin.Hit.HitFreeStyle.ViewModel;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Common;
using System.Collections.ObjectModel;
using BriteMex.Plugin.Hit.WpfControls;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;
using BriteMex.Diagnostics;
using TestType = BriteMex.Plugin.Hit.Common.HiTestTypes;

namespace BriteMex.Plugin.Hit.HitFreeStyle.Model
{
    public class FreestyleModel
    {
        /// <summary>
        /// Table view model whose MeasurementList, SelectedItem, StartSequence and run flags this
        /// model reads and writes.
        /// </summary>
        private MeasurementTableVM vm;
        private FreeStyleHiDetailsVM hiDetailsVM;
        private RelayCommand<object> startSequence;

        /// <summary>
        /// Chooses which ear's freestyle list, stored data and test state every DataHandler and
        /// TestHandler call uses.
        /// </summary>
        private EarStates earState;

        /// <summary>
        /// True only while UpdateMeasurementTableWithMeasurements runs. During that time the
        /// selection handler and ModifySetup, along with the pinning, deleting and moving commands,
        /// return early, so values the update writes into rows are not pushed back to the data
        /// layer.
        /// </summary>
        private bool suppressUpdatesFromMe;

        public FreestyleModel(MeasurementTableVM measurementTableVM, FreeStyleHiDetailsVM hiDetailsVM)
        {
            vm = measurementTableVM;

            // The can-execute predicate reads CanRunSequence, which forwards to vm.CanRunSequence,
            // so the button's enabled state follows whatever the owner writes through that
            // property.
            startSequence = new RelayCommand<object>(StartSequenceOfMeasurements, (p) => CanRunSequence);

            vm.StartSequence = startSequence;

            // Row selection drives the control panel; see vm_PropertyChanged.
            vm.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);

            this.hiDetailsVM = hiDetailsVM;

            // When the general measurement options change, the selected row's setup is sent to the
            // control panel again.
            Config.Instance.GeneralMeasurementSettings.OptionsChangedId += GeneralMeasSettings_OptionsChangedId;
        }

        // Kickstarts the measurement cycle.
        // Will also abort the measurement cycle.
        private void StartSequenceOfMeasurements(object o)
        {
            // Candidates are setups marked InSequence that have no data yet. The Where query is
            // deferred, so it is not evaluated here.
            var controlSetups = DataHandler.Instance.FreeStyleList(EarState)
                .Where(m => m.Setup.InSequence && !m.HasData);

            // The same command toggles: while any tests run, pressing it aborts all of them
            // instead of starting a sequence.
            if (TestHandler.Instance.TestsAreRunning())
            {
                TestHandler.Instance.AbortAllTests();
            }
            else
            {
                TestHandler.Instance.StartFreeStyleTests(controlSetups, EarState);
            }
        }

        public EarStates EarState
        {
            get { return earState; }
            set { earState = value; }
        }

        public void UpdateMeasurementTableWithMeasurements(IEnumerable<FreeStyleMeasStart> testSetups)
        {
            // This model triggers adding/removing of rows in the
            // MeasurementTableModel, so to prevent recursive handling if changed
            // events we will set a flag while updating

            suppressUpdatesFromMe = true;

            try
            {
                // Check if the list order (indices) has changed wrt. the previous order
                var newListId = testSetups.Select(s => s.Setup.GetUniqueId()).ToList();
                var originalListId = vm.MeasurementList.Select(m => m.UniqueId).ToList();

                // Check if the existing entries are still in the same order
                bool allChanged = originalListId.Count <= newListId.Count;
                // The loop runs only if the count check passed, so newListId[i] is always in
                // range. It stops at the first mismatch.
                for (int i = 0; i < originalListId.Count && allChanged; i++)
                    allChanged &= (originalListId[i] == newListId[i]);

                if (allChanged)
                    // Only existing measurements has altered values
                    UpdateMeasurementsList(testSetups);
                else
                    // All entries changed, just refresh the whole measurements list
                    InitializeMeasurementsList(testSetups);

                // Makes WPF re-evaluate every command's CanExecute, because row data such as
                // HasData or IsRunning decides which buttons are enabled.
                CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Cleared in finally so the handlers resume even when the update throws.
                suppressUpdatesFromMe = false;
            }
        }

        // Based on the information contained in start updates the
        // MeasurementEntry with new information
        private static void UpdateEntry(int indexCount, FreeStyleMeasStart start, ref MeasurementEntry entry)
        {
            // Every property is assigned only when it differs, so the row raises change
            // notifications just for real changes.
            OdsTrace.Instance.WriteVerbose("FreeStyle row " + indexCount +
                ": UniqueId = " + start.Setup.GetUniqueId() + " IsRunning = " + start.IsRunning +
                " ShowAsGain = " + start.Setup.ViewAsGain + " InSequence = " + start.Setup.InSequence +
                " CurveVisible = " + start.Setup.CurveVisible + " Comment = " + start.Setup.Comment +
                " Coupler type = " + start.Setup.CouplerType + " (" +
                start.Setup.ParameterObject().ToShortString() + ")");

            FreeStyleMeasSetup setup = start.Setup;

            if (entry.Index != indexCount) entry.Index = indexCount;
            if (entry.UniqueId != setup.GetUniqueId()) entry.UniqueId = setup.GetUniqueId();
            if (entry.IncludeInSequence != setup.InSequence) entry.IncludeInSequence = setup.InSequence;
            // The ShowAsGain toggle is shown for every test type except SUPPRESSION and PROC_T.
            if (entry.ShowAsGainVisible != (setup.HiTestType != TestType.SUPPRESSION && setup.HiTestType != TestType.PROC_T)) 
                entry.ShowAsGainVisible = (setup.HiTestType != TestType.SUPPRESSION && setup.HiTestType != TestType.PROC_T);
            if (entry.Description != setup.ParameterObject().ToShortString()) entry.Description = setup.ParameterObject().ToShortString();
            // The stored long description is the parameter's long string followed by the coupler
            // line that GetDisplayName builds.
            if (entry.DescriptionLong != setup.ParameterObject().ToLongString()) 
                entry.DescriptionLong = setup.ParameterObject().ToLongString() + GetDisplayName(start.Setup.CouplerType);
            if (entry.CurveBrush != setup.CurveBrush()) entry.CurveBrush = setup.CurveBrush();
            if (entry.ShowAsGain != setup.ViewAsGain) entry.ShowAsGain = start.Setup.ViewAsGain;
            if (entry.CurveVisible != setup.CurveVisible) entry.CurveVisible = start.Setup.CurveVisible;
            if (entry.CurveHasData != start.HasData) entry.CurveHasData = start.HasData;
            if (entry.IsPinned != start.InOptions) entry.IsPinned = start.InOptions;
            if (entry.Comment != setup.Comment) entry.Comment = start.Setup.Comment;
            // A coupler change also rebuilds the long description, so its coupler line names the
            // new coupler.
            if (entry.CouplerType != setup.CouplerType) 
            {
                entry.CouplerType = start.Setup.CouplerType;
                entry.DescriptionLong = setup.ParameterObject().ToLongString() + GetDisplayName(start.Setup.CouplerType);
            }
            if (entry.IsTestRunning != start.IsRunning) entry.IsTestRunning = start.IsRunning;
            if (entry.DerivedValue != start.DerivedValue) entry.DerivedValue = start.DerivedValue;
            // The selected row mirrors the setup that is currently the control panel.
            if (entry.IsSelected != start.IsControlPanel) entry.IsSelected = start.IsControlPanel;
        }

        /// <summary>
        /// Get the water mark to show the user the type of coupler that is used
        /// </summary>
        /// <param name="coupler">Type of coupler</param>
        /// <returns>Displayable name of the type of coupler</returns>
        private static string GetDisplayName(Coupler coupler)
        {
            // Falls back to the enum name; only Cc2 and EarSimulator have localized names.
            string couplerName = coupler.ToString();

            switch (coupler)
            {
                case Coupler.Cc2:
                    couplerName = StringResource.strCoupler2cc;
                    break;
                case Coupler.EarSimulator:
                    couplerName = StringResource.strCouplerEarSimulator;
                    break;
            }

            // The text begins with a comma and a newline so it can be appended to the long
            // description as a separate "label: name" line.
            return string.Format($",\n{StringResource.strCouplerType}: {couplerName}");    
        }


        // Perform a cheap update to the MeasurementsList by just updating
        // wpf bound properties of already existing entries.

        private void UpdateMeasurementsList(IEnumerable<FreeStyleMeasStart> testSetups)
        {
            MeasurementEntry controlPanel = null;

            // Join keeps the order of the existing rows and yields the setup whose id matches each
            // row. Because the caller checked that the old ids are a prefix of the new ones, the
            // i-th result belongs to row i.
            var entriesAndSetups = vm.MeasurementList.Join(testSetups,
                m => m.UniqueId,
                p => p.Setup.GetUniqueId(),
                (m, p) => p);

            int i = 0;
            foreach (var setup in entriesAndSetups)
            {
                // Row i is paired with the i-th joined setup, and its index is rewritten to i.
                var entry = vm.MeasurementList[i];
                UpdateEntry(i, setup, ref entry);

                if (setup.IsControlPanel) controlPanel = entry;

                i++;
            }

            // Handle any new setups which are not already in the list (shouldn't be more than 1)
            foreach (var setup in testSetups.Except(entriesAndSetups))
            {
                MeasurementEntry entry = CreateEntry(i, setup);
                if (setup.IsControlPanel) controlPanel = entry;
                vm.MeasurementList.Add(entry);

                i++;
            }

            // If no setup is the control panel, the selection is cleared. The resulting selection
            // event is ignored because suppressUpdatesFromMe is still set.
            vm.SelectedItem = controlPanel;
        }

        private MeasurementEntry CreateEntry(int indexCount, FreeStyleMeasStart start)
        {
            MeasurementEntry newEntry = new MeasurementEntry();
            // UpdateEntry runs before the PropertyChanged subscription below, so the initial
            // values never reach entry_PropertyChanged.
            UpdateEntry(indexCount, start, ref newEntry);

            // Create gui commands for each measurement line
            newEntry.StartMeasurement = new RelayCommand<MeasurementEntry>(StartSingleMeasurement, (p) => EnableTestButton(p));
            // Deleting is allowed only when the data layer permits editing for this ear and the
            // row has a curve.
            newEntry.DeleteCurve = new RelayCommand<MeasurementEntry>(DeleteCurve, (p) => DataHandler.Instance.CanEdit(EarState) && HasData(p));
            newEntry.MoveUp = new RelayCommand<MeasurementEntry>(MoveCurveUp, (p) => CanMoveUp(p));
            newEntry.MoveDown = new RelayCommand<MeasurementEntry>(MoveCurveDown, (p) => CanMoveDown(p));
            newEntry.CopyToClipboard = new RelayCommand<MeasurementEntry>(CopyToClipboard, (p) => HasData(p));
            newEntry.ChangePinning = new RelayCommand<MeasurementEntry>(ChangePinning);
            newEntry.EditColor = new RelayCommand<MeasurementEntry>(EditColor);
            newEntry.PropertyChanged += entry_PropertyChanged;

            return newEntry;
        }

        // Do a full intiialization of the list of measurements.
        // This is an expensive update, so we will only do this if something has changed wrt. the
        // contents of vm.MeasurementList (in other words number, type or order of measurements)
        private void InitializeMeasurementsList(IEnumerable<FreeStyleMeasStart> testSetups)
        {
            MeasurementEntry controlPanel = null;
            // 30 is only the initial capacity; any number of setups is accepted.
            var entries = new List<MeasurementEntry>(30);

            int i = 0;
            foreach (var setup in testSetups)
            {
                MeasurementEntry newEntry = CreateEntry(i, setup);

                entries.Add(newEntry);

                // Store which of the new entries has has to be selected
                if (setup.IsControlPanel) controlPanel = newEntry;

                i++;
            }

            // Replace vm.MeasurementList in one sweep without re-creating the bindings
            vm.MeasurementList = new ObservableCollection<MeasurementEntry>(entries);

            // Fallback command without a can-execute predicate, used only when the view model
            // holds no StartSequence command.
            if (vm.StartSequence == null)
                vm.StartSequence = new RelayCommand<object>(StartSequenceOfMeasurements);

            // Set after the collection swap. While the flag is set, this selection does not
            // rewrite the control panel setup.
            vm.SelectedItem = controlPanel;
        }

        private void GeneralMeasSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsId> e)
        {
            var coupler = (Data.RemHit.RemHit200.TCouplerType)e.ValueObject;

            // With no selected row there is nothing to refresh.
            var selected = vm.SelectedItem;
            if (selected == null) return;

            var start = FindMeasurementConfiguration(selected.UniqueId);  // Gets the currently shown measurement's setup:
            Config.Instance.FreeStyleMeasSettings.SetControlPanelSetup(start.Setup);    // Updates the control panel content with that setup

        }

        private void entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            MeasurementEntry entry = (MeasurementEntry)sender;

            // Each listed property is written back to the matching setup field; changes to any
            // other row property are ignored.
            switch (e.PropertyName)
            {
                case "IncludeInSequence":
                    IncludeInSequenceChanged(entry);
                    break;
                case "CurveVisible":
                    CurveVisibleChanged(entry);
                    break;
                case "ShowAsGain":
                    ShowAsGainChanged(entry);
                    break;
                case "Comment":
                    CommentChanged(entry);
                    break;
                case "CouplerType":
                    CouplerTypeChanged(entry);
                    break;
            }
        }

        void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // If the user selects a new row the control panel should change accordingly
                case "selectedItem":
                    // The compared name is the exact string the view model raises for a selection
                    // change.
                    SetControlPanelToEntry(vm.SelectedItem);
                    break;
            }
        }

        private void SetControlPanelToEntry(MeasurementEntry entry)
        {
            // Ignores a cleared selection and any selection made by a table update.
            if (entry == null || suppressUpdatesFromMe) return;

            // Find entry's setup and copy to control panel
            var start = FindMeasurementConfiguration(entry.UniqueId);
            Config.Instance.FreeStyleMeasSettings.SetControlPanelSetup(start.Setup);
        }

        private FreeStyleMeasStart FindMeasurementConfiguration(int uniqueId)
        {
            // Returns null when no setup in this ear's list has the id.
            return DataHandler.Instance.FreeStyleList(EarState).Where(s => s.Setup.GetUniqueId() == uniqueId).FirstOrDefault();
        }

        private void ChangePinning(MeasurementEntry entry)
        {
            if (entry == null || suppressUpdatesFromMe) return;

            // Pinning adds a copy of the row's setup to the configured setups, marked to run in
            // sequence. Unpinning deletes the configured setup with that id.
            if (!entry.IsPinned)
            {
                var setup = FindMeasurementConfiguration(entry.UniqueId).Setup.CloneTyped(false, true);

                setup.InSequence = true;

                // If the pinned measurement is the control panel, change its color to not cause ambiguity
                if (entry.UniqueId == Config.Instance.FreeStyleMeasSettings.ControlPanelSetup.GetUniqueId())
                    Config.Instance.FreeStyleMeasSettings.ControlPanelSetup.CreateNewColor();

                Config.Instance.FreeStyleMeasSettings.MeasSetups.Add(setup);
            }
            else
            {
                Config.Instance.FreeStyleMeasSettings.DeleteSetup(entry.UniqueId);
            }
        }

        private void ModifySetup(MeasurementEntry entry, Action<FreeStyleMeasSetup> modification, bool updateKernel)
        {
            if (entry == null || suppressUpdatesFromMe) return;

            // updateKernel is passed through unchanged; IncludeInSequence and CurveVisible pass
            // false, while every other edit passes true.
            DataHandler.Instance.ModifyFreeStyleSetup(EarState, modification, entry.UniqueId, updateKernel);
        }

        private void IncludeInSequenceChanged(MeasurementEntry entry)
        {
            ModifySetup(entry, (s) =>
            {
                s.InSequence = entry.IncludeInSequence;
            }, false);
        }

        private void ShowAsGainChanged(MeasurementEntry entry)
        {
            ModifySetup(entry, (s) =>
            {
                s.ViewAsGain = entry.ShowAsGain;
            }, true);
        }

        private void CurveVisibleChanged(MeasurementEntry entry)
        {
            ModifySetup(entry, (s) => { s.CurveVisible = entry.CurveVisible; }, false);
        }

        private void CouplerTypeChanged(MeasurementEntry entry)
        {
            ModifySetup(entry, (s) => {
                s.CouplerType = entry.CouplerType;
            }, true);
        }

        private void CommentChanged(MeasurementEntry entry)
        {
            ModifySetup(entry, (s) => { s.Comment = entry.Comment; }, true);
        }

        private bool HasData(MeasurementEntry entry)
        {
            if (entry == null)
                return false;

            // A null row counts as having no data, which disables the commands that depend on
            // data.
            return entry.CurveHasData;
        }

        private void CopyToClipboard(MeasurementEntry entry)
        {
            if (entry == null)
                return;

            // Rows without a curve copy nothing. Otherwise the first stored measurement with the
            // row's id is copied for this ear.
            if (entry.CurveHasData)
            {
                FreeStyleMeasurement measurement = 
                    DataHandler.Instance.QueryFreeStyleMeasurements(EarState, (m) => m.Setup.GetUniqueId() == entry.UniqueId ).FirstOrDefault();

                ClipboardHelper.Copy(EarState, measurement);
            }
        }


        /// <summary>
        /// Deletes the data curve matching the supplied entry
        /// </summary>
        /// <param name="entry"></param>
        private void DeleteCurve(MeasurementEntry entry)
        {
            if (entry == null || suppressUpdatesFromMe) return;

            // Checked again at execution time, since the can-execute state may be stale.
            if (DataHandler.Instance.CanEdit(EarState))
            {
                DataHandler.Instance.DeleteFreeStyleMeasurements(EarState, (d) => d.Setup.GetUniqueId() == entry.UniqueId);
            }
        }

        private bool EnableTestButton(MeasurementEntry entry)
        {
            if (entry == null) return false;
            // Enabled when testing is possible and the row has no curve yet, or while the row's
            // test runs so the same button can stop it.
            return (((TestHandler.Instance.CanTest(EarState) == TestHandler.CanTestResult.CAN_TEST) && !entry.CurveHasData) || entry.IsTestRunning);
        }

        private bool CanMoveUp(MeasurementEntry entry)
        {
            if (entry == null)
                return false;

            // Only pinned rows above index 0 can move up. Moving down does not check pinning.
            return entry.IsPinned && entry.Index > 0;
        }

        private bool CanMoveDown(MeasurementEntry entry)
        {
            if (entry == null)
                return false;

            // With 3 configured setups, rows at index 0 and 1 can move down and row 2 cannot.
            return entry.Index < Config.Instance.FreeStyleMeasSettings.MeasSetups.Count - 1;
        }

        private void MoveCurveUp(MeasurementEntry entry)
        {
            if (entry == null || suppressUpdatesFromMe)
                return;

            // -1 moves the setup one place toward the start and +1 one place toward the end.
            Config.Instance.FreeStyleMeasSettings.MoveSetup(entry.UniqueId, -1);
        }

        private void MoveCurveDown(MeasurementEntry entry)
        {
            if (entry == null || suppressUpdatesFromMe)
                return;

            Config.Instance.FreeStyleMeasSettings.MoveSetup(entry.UniqueId, 1);
        }

        private void StartSingleMeasurement(MeasurementEntry entry)
        {
            if (entry == null)
                return;

            // Start or stop
            // Start Tests
            if (TestHandler.Instance.TestsAreRunning())
            {
                TestHandler.Instance.AbortAllTests();
            }
            else
            {
                // Looks up this ear's setup by the row's id and starts a one-element test list.
                FreeStyleMeasStart setup = DataHandler.Instance.FreeStyleList(EarState).Where(s => s.Setup.GetUniqueId() == entry.UniqueId).FirstOrDefault();

                OdsTrace.Instance.WriteVerbose("FreeStyleModel.StartSingleMeasurement( UniqueId = " + entry.UniqueId + ")");

                TestHandler.Instance.StartFreeStyleTests(new List<FreeStyleMeasStart>() { setup }, EarState);
            }
        }

        private void EditColor(MeasurementEntry entry)
        {
            ColorDialog colorDialog = new ColorDialog()
            {
                SolidColorOnly = true,
                FullOpen = true
            };

            // Cancelling the dialog leaves the curve color unchanged.
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                System.Drawing.Color col = colorDialog.Color;

                // Copies the WinForms color channel by channel into the WPF color stored on the
                // setup.
                Color c = new Color() { A = col.A, R = col.R, G = col.G, B = col.B };

                ModifySetup(entry, s => { s.CurveColor = c; }, true);
            }
        }

        /// <summary>
        /// Forwards to the view model, which also feeds the sequence command's can-execute
        /// predicate.
        /// </summary>
        public bool CanRunSequence
        {
            get { return vm.CanRunSequence; }
            set { vm.CanRunSequence = value; }
        }

        public bool IsTestRunning
        {
            get { return vm.IsTestRunning; }
            set { vm.IsTestRunning = value; }
        }

        /// <summary>
        /// With a device available (CAN_TEST or CAN_TEST_NO_SESSION), the detected battery is
        /// shown. With no device or a device in use, the battery stored for this ear is shown. Any
        /// other result leaves both texts unchanged.
        /// </summary>
        public void UpdateBattery(Battery battery, TestHandler.CanTestResult canTest)
        {   
            switch(canTest)
            {
                case TestHandler.CanTestResult.CAN_TEST_NO_SESSION:
                case TestHandler.CanTestResult.CAN_TEST:
                    hiDetailsVM.BatteryText = battery.ToNiceString();
                    hiDetailsVM.BatteryPillLabelText = $"{StringResource.BatteryPillDetected}:";
                    break;
                case TestHandler.CanTestResult.NO_DEVICE:
                case TestHandler.CanTestResult.DEVICE_IN_USE:
                    hiDetailsVM.BatteryText = DataHandler.Instance.QueryBattery(EarState).ToNiceString();
                    hiDetailsVM.BatteryPillLabelText = $"{StringResource.BatteryPill}:";
                    break;
            }
        }

    }
}
