/*
 * Hosts the standard test view: it links the singleton data, test and configuration services to a
 * result table, a details panel and the frequency, front/back and input/output graphs, all
 * filtered by the selected ear side. Service events can arrive on other threads, so each handler
 * checks Dispatcher.CheckAccess and either runs its "Unsafe" twin at once or queues it on the UI
 * thread. Precondition and gain requests open modal dialogs whose answers are written back into
 * the event argument, and whose screen positions are saved in personal settings. Changing EarState
 * redraws every graph and recomputes whether a test can run. WindowWrapper exposes a raw window
 * handle as a WinForms IWin32Window.
 */
using BriteMex.Drivers.AuricalHit;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.Plugin.Hit.WpfControls;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Hit.HitTm
{
    /// <summary>
    /// Interaction logic for HitStdTm.xaml
    /// </summary>

    [ToolboxBitmap(typeof(HitStdTm), "Res.HitStdTm.png"), PluginMeta(typeof(StringResource), "HitStdTm", "HitStdTmDescription", null, "")]
    [CLSCompliant(false)] public partial class HitStdTm
        : HitTmBase
        {
        /// <summary>
        /// Countdown dialog for the front/back ratio measurement; it is set when the measurement
        /// starts and closed when it ends.
        /// </summary>
        private ButtonDialog progressWindow;
        /// <summary>
        /// Side whose data every query and graph in this view shows; it starts on the right ear.
        /// </summary>
        private EarStates earState = EarStates.Right;
        /// <summary>
        /// Created lazily by InitializeMenuCommon, so Menu, ToolBar and CanTestChangedUnsafe all
        /// share one instance.
        /// </summary>
        private MenuCommon menuCommon = null;

        /// <summary>
        /// Registers the handlers, wires the ear-side getters into the child controls, draws the
        /// input/output frequency axis and sets the initial can-test state.
        /// </summary>
        public HitStdTm()
        {
            InitializeComponent();
            // In the designer the view returns right after InitializeComponent, so no service
            // events are hooked and no data is queried.
            if (DesignerProperties.GetIsInDesignMode(this))
            { // the following code messes up design mode
                return;
            }

            //register events
            DataHandler.Instance.HitDataChanged += HitDataChanged;
            TestHandler.Instance.DeviceStatusChanged += testHandler_DeviceStatusChanged;
            TestHandler.Instance.BatteryChanged += testHandler_BatteryChanged;
            TestHandler.Instance.PreconditionRequired += testHandler_PreconditionRequired;
            TestHandler.Instance.RefTestGainAdjustment += testHandler_RefTestGainAdjustment;
            TestHandler.Instance.FrontBackMeasurementHasStarted += testHandler_FrontBackMeasurementHasStarted;
            TestHandler.Instance.FrontBackMeasurementHasEnded += testHandler_FrontBackMeasurementHasEnded;
            Config.Instance.StdTmMeasSettings.OptionsChangedId += StdTmSettings_MeasSettingsChangedId;
            Config.Instance.StdTmViewOptions.OptionsChangedId += StdTmViewOptions_OptionsChangedId;
            Config.Instance.GeneralMeasurementSettings.OptionsChangedId += GeneralMeasurementSettings_OptionsChangedId;

            //initialize
            resultTable.GetEarState = () => EarState;
            // GetEarState is assigned before Initialize so that the control can already read the
            // side during setup.
            resultTable.Initialize();
            hiDetails.GetEarState = () => EarState;
            hiDetails.Initialize();

            var inSituData = DataHandler.Instance.QueryInputOutputMeasurements(io => io.Side == EarState).ToList();

            IOGraphHelper.UpdateFrequency(ioGraph1.IoGraph, inSituData);
            // On the UI thread this runs CanTestChangedUnsafe at once, which also creates
            // menuCommon before any settings event can reach it.
            CanTestChanged();
        }

        /// <summary>
        /// Refreshes the battery display only when testing is blocked; the CanTest result is passed
        /// on so that both panels show the same state.
        /// </summary>
        void testHandler_BatteryChanged(Battery battery)
        {
            Action<Battery, TestHandler.CanTestResult> act = testHandler_BatteryChangedUnsafe;

            var test = TestHandler.Instance.CanTest(EarState);
            if (test == TestHandler.CanTestResult.Ok)
            { // we don't need to change data, because a new PE test will overwrite it
                return;
            }

            if (Dispatcher.CheckAccess())
            {
                testHandler_BatteryChangedUnsafe(battery, test);
            }
            else
            {
                // BeginInvoke queues the update without waiting, so the thread that raised the
                // event is not blocked by UI work.
                Dispatcher.BeginInvoke(act, battery, test);
            }
        }

        private void testHandler_BatteryChangedUnsafe(Battery battery, TestHandler.CanTestResult canTest)
        {
            hiDetails.UpdateBattery(battery, canTest);
            resultTable.UpdateBattery(battery, canTest);
        }

        /// <summary>
        /// Only the coupler type setting is handled; it relies on menuCommon already existing from
        /// the constructor's CanTestChanged call.
        /// </summary>
        void GeneralMeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsId> e)
        {
            switch (e.Id)
            {
                case MeasurementSettingsId.GeneralMeas_CouplerType:
                    menuCommon.UpdateCouplerType((Coupler)e.ValueObject);
                    break;
            }
        }

        /// <summary>
        /// A change of in-situ type re-reads this side's input/output measurements and updates the
        /// frequency shown on the input/output graph.
        /// </summary>
        void StdTmSettings_MeasSettingsChangedId(object sender, EventArgsId<MeasurementSettingsId> e)
        {
            switch (e.Id)
            {
                case MeasurementSettingsId.StdTm_InSituType:
                    var inSituData = DataHandler.Instance.QueryInputOutputMeasurements(io => io.Side == EarState).ToList();

                    IOGraphHelper.UpdateFrequency(ioGraph1.IoGraph, inSituData);
                    break;
            }
        }

        /// <summary>
        /// The two switches are separate because FrequenceGainOffset belongs to both groups, so
        /// that one option reinitializes and redraws both the frequency and the input/output
        /// graphs.
        /// </summary>
        void StdTmViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsId> e)
        {
            switch (e.Id)
            {
                case ViewOptionsId.FrequencyRangeSpl:
                case ViewOptionsId.FrequencyRangeThd:
                case ViewOptionsId.FrequenceGainOffset:
                    FreqGraphHelper.ReInitialize(freqRespGraph1.FreqRespGrph, Config.Instance.StdTmViewOptions.FreqRespSplRange, Config.Instance.StdTmViewOptions.FreqRespGainOffset);
                    DisplayFrequencyGraphs();
                    break;
            }

            switch (e.Id)
            {
                case ViewOptionsId.InSituRangeSpl:
                case ViewOptionsId.FrequenceGainOffset:
                    IOGraphHelper.ReInitializeIOGraph(ioGraph1.IoGraph, Config.Instance.StdTmViewOptions.IoOutSplRange);
                    DisplayIOGraph();
                    break;
            }
        }

        /// <summary>
        /// Prefixes each verbose trace message with the class name so that its entries can be
        /// picked out in the trace output.
        /// </summary>
        private void logVerbose(string text)
        {
            OdsTrace.Instance.WriteVerbose("HitStdTm." + text);
        }

        /// <summary>
        /// Setting a value of another type stores null, because the cast uses "as".
        /// </summary>
        public override object MeasurementSettings
        {
            get { return Config.Instance.StdTmMeasSettings;; }
            set { Config.Instance.StdTmMeasSettings = value as StdTmMeasSettings; }
        }

        public override object ViewOptions
        {
            get { return Config.Instance.StdTmViewOptions; }
            set { Config.Instance.StdTmViewOptions = value as StdTmViewOptions; }
        }

        /// <summary>
        /// Invoke is synchronous, unlike BeginInvoke, so this handler only returns after the dialog
        /// has closed and Answer and SpaFreqMeterActual have been filled in.
        /// </summary>
        void testHandler_RefTestGainAdjustment(RefTestGainEventArg arg)
        {
            logVerbose("testHandler_RefTestGainAdjustment begin");
            if (Dispatcher.CheckAccess())
            {
                testHandler_RefTestGainAdjustmentUnsafe(arg);
            }
            else
            {
                Dispatcher.Invoke(new Action<RefTestGainEventArg>(testHandler_RefTestGainAdjustmentUnsafe), arg);
            }
            logVerbose("testHandler_RefTestGainAdjustment end");
        }

        /// <summary>
        /// Shows the gain dialog modally while live meter values are streamed into it, then reports
        /// Ok or Abort and the final gain.
        /// </summary>
        private void testHandler_RefTestGainAdjustmentUnsafe(RefTestGainEventArg arg)
        {
            RtsGainDialog dlg = new RtsGainDialog(arg.SpaFreqMeterRef, arg.SpaFreqMeterLevel);

            double? top = Config.Instance.PersonalSettings.RefTestGainTopPos;
            double? left = Config.Instance.PersonalSettings.RefTestGainLeftPos;
            // The saved position is reused only when both coordinates exist and the top-left
            // corner lies on the virtual desktop; otherwise the dialog is centred.
            if (top!=null && left!=null && isVisible(top.Value,left.Value))
            {
                dlg.WindowStartupLocation = WindowStartupLocation.Manual;
                dlg.Top = top.Value;
                dlg.Left = left.Value;
            }
            else
            {
                dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Subscribed only for the dialog's lifetime and removed after it closes, so the
            // service stops calling into a closed dialog.
            TestHandler.Instance.SpaFreqMeterValue += dlg.SetSpaFreqMeterValue;
            dlg.JalvetroShowDialog();

            // Any close that doesn't mark the dialog Complete, such as cancelling, is reported as
            // Abort.
            arg.Answer = dlg.Complete ? RefTestGainAnswer.Ok : RefTestGainAnswer.Abort;
            arg.SpaFreqMeterActual = dlg.CurrentGain;

            // The position is saved after every close, so the next dialog opens where the user
            // last left this one.
            Config.Instance.PersonalSettings.RefTestGainLeftPos = dlg.Left;
            Config.Instance.PersonalSettings.RefTestGainTopPos = dlg.Top;

            TestHandler.Instance.SpaFreqMeterValue -= dlg.SetSpaFreqMeterValue;
        }

        /// <summary>
        /// Uses the synchronous Invoke for the same reason as the gain handler: eventArgs.Answer
        /// must be set before the raising thread continues.
        /// </summary>
        void testHandler_PreconditionRequired(PrecondEventArg eventArgs)
        {
            if (Dispatcher.CheckAccess())
            {
                ShowPreconditionsToUserUnsafe(eventArgs);
            }
            else
            {
                Dispatcher.Invoke(new Action<PrecondEventArg>(ShowPreconditionsToUserUnsafe), eventArgs);
            }
        }

        /// <summary>
        /// Follows the same pattern as the gain dialog, but for preconditions, with its own pair of
        /// saved position settings.
        /// </summary>
        void ShowPreconditionsToUserUnsafe(PrecondEventArg eventArgs)
        {
            PreconditionDialog dialog = new PreconditionDialog(eventArgs.NextTest, eventArgs.Preconditions);

            double? top = Config.Instance.PersonalSettings.PreconditionsTopPos;
            double? left = Config.Instance.PersonalSettings.PreconditionsLeftPos;
            if (top != null && left != null && isVisible(top.Value,left.Value))
            {
                dialog.WindowStartupLocation = WindowStartupLocation.Manual;
                dialog.Top = top.Value;
                dialog.Left = left.Value;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            dialog.JalvetroShowDialog();
            eventArgs.Answer = dialog.AnswerToDialog;

            Config.Instance.PersonalSettings.PreconditionsLeftPos = dialog.Left;
            Config.Instance.PersonalSettings.PreconditionsTopPos = dialog.Top;
        }

        /// <summary>
        /// Checks the point against the bounding rectangle of all monitors, with the left and top
        /// edges inclusive and the right and bottom edges exclusive. For example, with
        /// VirtualScreenLeft 0 and width 1920, left 1919 passes and left 1920 fails.
        /// </summary>
        bool isVisible(double top, double left)
        {
            return (left >= SystemParameters.VirtualScreenLeft && left < SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth &&
                    top >= SystemParameters.VirtualScreenTop && top < SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight);   
        }



        /// <summary>
        /// A new driver has been created or destroyed.
        /// </summary>
        //This method will be called even if this window isn't active (because it listens directly to the driver, not the controlpannel)
        void testHandler_DeviceStatusChanged()
        {
            // Driver creation or removal can change whether tests are possible, so the can-test
            // state is recomputed.
            CanTestChanged();
        }

        /// <summary>
        /// When the measurement controls detects a new message
        /// </summary>
        private void HitDataChanged(HiTestTypes runningTest)
        {
            // Free-style test updates are ignored by this view.
            if (Converter.IsFreeStyle(runningTest))
            { 
                return;
            }

            if (Dispatcher.CheckAccess())
            {
                HitDataChangedThreadUnsafeHelper(runningTest);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action<HiTestTypes>(HitDataChangedThreadUnsafeHelper), runningTest);
            }
        }

        /// <summary>
        /// Rebuilds every graph for the current side and then forwards the test type to both child
        /// panels; it must run on the UI thread.
        /// </summary>
        private void HitDataChangedThreadUnsafeHelper(HiTestTypes runningTest) {
            if (runningTest == HiTestTypes.Nothing)
            { //  because something has been changed in the data base.. and after the re-distribution no "running tests" has been dispatched.
                CanTestChanged();
            }

            // Nothing means the stored data changed without a running test, so availability is
            // recomputed before the graphs are redrawn.
            DisplayFrequencyGraphs();

            //display FrontBackVs Freq
            frontBackGraph1.FrontBackGrph.ClearAllCurves();
            // The front/back graph holds a single curve: the ratio for the current side, drawn
            // with both flags false.
            var front_back = DataHandler.Instance.GetFrontBackRatioCurve(EarState);

            var l = new List<FrequencyMeasurement> { front_back };
            FreqGraphHelper.DisplayGraph(frontBackGraph1.FrontBackGrph, l, false, false);

            DisplayIOGraph();

            resultTable.HitDataChanged(runningTest);
            hiDetails.HitDataChanged(runningTest);
        }

        /// <summary>
        /// Clears the frequency response graph and draws three groups of curves onto it in turn,
        /// then refreshes it once at the end.
        /// </summary>
        private void DisplayFrequencyGraphs()
        {
            freqRespGraph1.FreqRespGrph.ClearAllCurves();

            // Display "Frequency Response", HIT SPL, gain, etc.
            var fr = DataHandler.Instance.QueryFrequencyMeasurements(f => f.Side == EarState && (f.HitDataType == HitDataTypes.Gain || (long)f.HitDataType == 65536L || (long)f.HitDataType == 131072L || f.HitDataType == HitDataTypes.SplSpr)).ToList();
            // Selects this side's gain, SplSpr and two further data types that are matched by
            // their raw numeric values.
            FreqGraphHelper.DisplayGraph(freqRespGraph1.FreqRespGrph, fr);

            // Plot EAR in Situ (HIT harmonic levels)
            var ih = DataHandler.Instance.QueryFrequencyMeasurements(f => f.Side == EarState && (f.HitDataType == HitDataTypes.SplTHD1 || f.HitDataType == HitDataTypes.SplTHD2)).ToList();
            // The harmonic distortion curves are drawn with both flags true, which sets them apart
            // from the response curves drawn above.
            FreqGraphHelper.DisplayGraph(freqRespGraph1.FreqRespGrph, ih, true, true);

            // Unlike the two queries above, this one does not filter by side, so matching curves
            // of either ear are drawn.
            var spr = DataHandler.Instance.QueryFrequencyMeasurements(f => (long)f.HitDataType == 67108864L).ToList();
            FreqGraphHelper.DisplayGraph(freqRespGraph1.FreqRespGrph, spr, true, false, true);

            freqRespGraph1.FreqRespGrph.Refresh();
        }

        /// <summary>
        /// Redraws the input/output curves for the current side and updates the frequency axis from
        /// the same list.
        /// </summary>
        private void DisplayIOGraph()
        {
            ioGraph1.IoGraph.ClearAllCurves();
            var io = DataHandler.Instance.QueryInputOutputMeasurements(f => f.Side == EarState).ToList();
            IOGraphHelper.DisplayGraph(ioGraph1.IoGraph, io);
            IOGraphHelper.UpdateFrequency(ioGraph1.IoGraph, io);
        }

        /// <summary>
        /// Updates all the small labels in every tab and sets "canTest"
        /// for all the measurements.
        /// </summary>
        private void CanTestChanged()
        {
            // Callers may be on any thread, so the work is queued on the UI thread when needed.
            if (Dispatcher.CheckAccess())
            {
                CanTestChangedUnsafe();
            }
            else
            {
                Dispatcher.BeginInvoke(new System.Action(CanTestChangedUnsafe));
            }
        }

        /// <summary>
        /// Pushes the current CanTest result to the menu and both panels, and runs the device check
        /// when a connection first appears; exceptions are traced and swallowed so that an event
        /// callback can't bring down the view.
        /// </summary>
        private void CanTestChangedUnsafe() {
            try {
                InitializeMenuCommon();
                var canTest = TestHandler.Instance.CanTest(EarState);
                menuCommon.CanTestChanged(canTest);
                menuCommon.UpdateCouplerType(TestHandler.Instance.GetGeneralMeasCouplerType());

                hiDetails.CanTestChanged(canTest);
                resultTable.CanTestChanged(canTest);

                // This fires only on a change from disconnected to connected, and CheckDevice runs
                // only if the port request succeeds.
                if (lastConnected == false && TestHandler.Instance.Connected)
                {
                    if (TestHandler.Instance.DeviceRequestPort())
                    {
                        lastConnected = true;
                        CheckDevice();
                    }
                }
                // Stores the current state so the next call can detect the next change; a refused
                // port request is not retried until the connection drops and returns.
                lastConnected = TestHandler.Instance.Connected;

            } catch (Exception e) {
                OdsTrace.Instance.TraceException(e);
            }
        }

        /// <summary>
        /// Always queued with BeginInvoke, even on the UI thread, because the modal countdown would
        /// otherwise block the code that raised the event.
        /// </summary>
        private void testHandler_FrontBackMeasurementHasStarted(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new System.Action(ShowProgressWindow));
        }

        private void ShowProgressWindow()
        {
            // Countdown length is twice the adaptation value plus 12; for example, an adaptation
            // of 5 gives 5*2+10+2 = 22 seconds.
            int seconds = Config.Instance.StdTmMeasSettings.FrontBackRatioParameters.DirectionalityAdaptation * 2 + 10 + 2;
            progressWindow = ButtonDialog.GetCountdownDialog_TwoLines_Cancel(StringResource.MeasuringFrontBackRatio, seconds, null);
            // Any close of the dialog, whether by the user's cancel or by CloseProgressWindow,
            // calls the abort on the test service.
            progressWindow.Closed += (s, args) => TestHandler.Instance.AbortFrontBackRatioMeasurement();
            progressWindow.JalvetroShowDialog();
        }

        private void testHandler_FrontBackMeasurementHasEnded(object sender, EventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                CloseProgressWindow();
            }
            else
            {
                Dispatcher.BeginInvoke(new System.Action(CloseProgressWindow));
            }
        }

        /// <summary>
        /// The null check covers an end event that arrives before any start event has created the
        /// window.
        /// </summary>
        private void CloseProgressWindow()
        {
            if (progressWindow != null)
            {
                progressWindow.Close();
            }
        }

        /// <summary>
        /// The setter calls the UI helpers directly, so it must be used on the UI thread. It
        /// refreshes the table first, then redraws all graphs using Nothing, which also recomputes
        /// CanTest, and then updates CanTest once more.
        /// </summary>
        public override EarStates EarState
        {
            get { return earState; }
            set
            {
                earState = value;
                resultTable.EarStateChanged();
                HitDataChangedThreadUnsafeHelper(HiTestTypes.Nothing);
                CanTestChangedUnsafe();
            }
        }

        /// <summary>
        /// F5 starts the tests selected in the table, Escape aborts all tests and F12 may start a
        /// PE test; any other key goes to the base class.
        /// </summary>
        public override void KeyDown(ref ExtKeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.F5:
                    resultTable.StartSelectedTests();
                    break;

                case System.Windows.Forms.Keys.Escape:
                    TestHandler.Instance.AbortAllTests();
                    break;

                case System.Windows.Forms.Keys.F12:
                    TestHandler.Instance.PossiblyStartPETest();
                    break;

                default:
                    base.KeyDown(ref e);
                    break;
            }
        }

        /// <summary>
        /// This view always reports that it has no control panel.
        /// </summary>
        public override bool IsControlPanelSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Creates the shared MenuCommon on first use, passing a getter so that it always reads the
        /// current ear side.
        /// </summary>
        private void InitializeMenuCommon() {
            if (menuCommon == null) {
                menuCommon = new MenuCommon(()=>EarState);
            }
        }

        /// <summary>
        /// Menu and ToolBar both come from the single lazily created MenuCommon.
        /// </summary>
        public override System.Windows.Forms.Menu Menu
        {
            get {
                InitializeMenuCommon();
                return menuCommon.Menu;
            }
        }

        public override System.Windows.Forms.ToolStrip ToolBar
        {
            get {
                InitializeMenuCommon();
                return menuCommon.ToolBar;
            }
        }

        /// <summary>
        /// Both help events open the same standard-test help topic.
        /// </summary>
        protected override void formView_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.HelpStandardTest, hlpevent);
        }

        protected override void controlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.HelpStandardTest, hlpevent);
        }
    }

    /// <summary>
    /// Lets a raw window handle be passed wherever WinForms expects an IWin32Window.
    /// </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Stored once by the constructor and returned unchanged by Handle.
        /// </summary>
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
