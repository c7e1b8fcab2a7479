namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using BriteMex.Diagnostics;
    using BriteMex.Plugin.Oae.Common.Types;
    using NUnit.Framework;

    /// <summary>
    /// Defines the device control for the usb lite device
    /// </summary>
    [TestFixture]
    public class UsbLiteDeviceControl : IOaeDevice, IOaeDeviceEvents, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Selects which start and data threads act. The other pair keeps idling.
        /// </summary>
        private enum ActiveMeasurementType
        {
            Undefined = 0,
            Dp,
            TeSe
        }

        /// <summary>
        /// The handler object for device communication
        /// </summary>
        private UsbLiteDeviceHandler usbLiteDeviceHandler;

        /// <summary>
        /// Progress reporting, updates progress bar during measurement
        /// </summary>
        private Progress progress;

        /// <summary>
        /// Current measurement state
        /// </summary>
        private MeasurementState measurementState;

        /// <summary>
        /// Current device sate
        /// </summary>
        private DeviceState deviceState;

        /// <summary>
        /// State for controlling the probe fit thread
        /// </summary>
        private ProbeFitState probeFitState;

        /// <summary>
        /// Lock object for connection state handling
        /// </summary>
        private object connectionStateLock = new object();

        /// <summary>
        /// Index of the single point to measure, -1 if the full setup is measured
        /// </summary>
        private int singlePointIndex = -1;

        /// <summary>
        /// Index of the point to continue measurement at after a pause, -1 if none
        /// </summary>
        private int nextPointIndex = -1;

        /// <summary>
        /// Index of the last point received from the device
        /// </summary>
        private int previousPointIndex = -1;

        /// <summary>
        /// Lock object for measurment state handling
        /// </summary>
        private object measurementStateLock = new object();

        /// <summary>
        /// Time stamp to hold time at start of measurement for a single point
        /// </summary>
        private long pointTime;

        /// <summary>
        /// Time stamp to hold time at start of measurement
        /// </summary>
        private long measurementTimeStart;

        /// <summary>
        /// Device capabilities, TE, SE and DP updating on an emulated device
        /// </summary>
        DeviceCapability deviceCapability;

        /// <summary>
        /// Specifies which measurement type is active, see definition
        /// </summary>
        private ActiveMeasurementType activeMeasurementType;

        /// <summary>
        /// Stop member for dp measurement start thread
        /// </summary>
        private bool requestDpStartMeasurementThreadStop = false;

        /// <summary>
        /// Flag for dp measurement start thread state
        /// </summary>
        private bool dpStartMeasurementThreadRunning = false;

        /// <summary>
        /// Dp measurement start thread
        /// </summary>
        private Thread dpStartMeasurementThread = null;

        /// <summary>
        /// Parameter structure for dp measurement
        /// </summary>
        private DpSetUpShort dpSetup;

        /// <summary>
        /// Device probe fit before measurement enabled 
        /// </summary>
        private bool doProbefit;

        /// <summary>
        /// Stop member for te measurement start thread
        /// </summary>
        private bool requestTeSeStartMeasurementThreadStop = false;

        /// <summary>
        /// Flag for te measurement start thread state
        /// </summary>
        private bool teStartMeasurementThreadRunning = false;

        /// <summary>
        /// Te measurement start thread
        /// </summary>
        private Thread teStartMeasurementThread = null;

        /// <summary>
        /// Parameter structure for te measurement
        /// </summary>
        private TeSetup teSeSetup;

        /// <summary>
        /// Structure containing live te data
        /// </summary>
        private TeSeOaeData liveTeSeOaeData;

        /// <summary>
        /// A sample counter for te measurement
        /// </summary>
        private int teStartMeasurementSample;

        /// <summary>
        /// Time stamp at measurement pause
        /// </summary>
        private long pauseTime;

        /// <summary>
        /// Stop member for probe fit thread
        /// </summary>
        private bool requestProbeFitThreadStop = false;

        /// <summary>
        /// Flag for probe fit thread state
        /// </summary>
        private bool probeFitThreadRunning;

        /// <summary>
        /// Probe fit thread
        /// </summary>
        private Thread probeFitThread;

        /// <summary>
        /// Structure for live dp result
        /// </summary>
        private DpCurve liveDpCurve;

        /// <summary>
        /// Single measurement resut for dp
        /// </summary>
        private List<FrequencySpectrum> liveDpPointSpectra;

        /// <summary>
        /// Per-point, per-block sweep counts, rebuilt by InitializeDpCurve.
        /// </summary>
        private SweepInfo sweepInfo;

        /// <summary>
        /// Stop member for dp measurement thread
        /// </summary>
        private bool requestDpMeasurementDataThreadStop = false;

        /// <summary>
        /// Flag for dp measurement thread state
        /// </summary>
        private bool dpMeasurementDataThreadRunning = false;

        /// <summary>
        /// Dp measurement thread
        /// </summary>
        private Thread dpMeasurementDataThread = null;

        /// <summary>
        /// Lower frequency for overall measurement
        /// </summary>
        private const double overallLowerFrequency = 500;

        /// <summary>
        /// Upper frequency for overall measurement
        /// </summary>
        private const double overallUpperFrequency = 5500;

        /// <summary>
        /// Lower frequency for each band
        /// </summary>
        private static double[] bandLowerFrequencies = new double[] { 750, 1250, 1750, 2500, 3500, overallLowerFrequency };

        /// <summary>
        /// Upper frequency for each band
        /// </summary>
        private static double[] bandUpperFrequencies = new double[] { 1250, 1750, 2500, 3500, 4500, overallUpperFrequency };

        /// <summary>
        /// Holds meatal response measurement during probe fit
        /// </summary>
        private MeatalResponse liveMeatalResponse = new MeatalResponse();

        /// <summary>
        /// Refresh rate to use during measurement, frequency of evaluating measurement data
        /// </summary>
        private double measurementRefreshRate;

        /// <summary>
        /// For averaging of te data
        /// </summary>
        private Average averageSignalSpectrum = new Average(30, 512);

        /// <summary>
        /// For averaging of te data
        /// </summary>
        private Average averageNoiseSpectrum = new Average(30, 512);

        /// <summary>
        /// Stop member for te measurement thread
        /// </summary>
        private bool requestTeSeMeasurementDataThreadStop = false;

        /// <summary>
        /// Flag for te measurement thread state
        /// </summary>
        private bool teMeasurementDataThreadRunning = false;

        /// <summary>
        /// Te measurement thread
        /// </summary>
        private Thread teMeasurementDataThread = null;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public UsbLiteDeviceControl()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="usbLiteDeviceHandler">Driver object for usb lite unit</param>
        public UsbLiteDeviceControl(UsbLiteDeviceHandler usbLiteDeviceHandler)
        {
            this.usbLiteDeviceHandler = usbLiteDeviceHandler;
            // The handler is subscribed before the current state is read, so a change in between
            // is still delivered.
            this.usbLiteDeviceHandler.ConnectionStateChanged += this.usbLiteDeviceHandler_ConnectionStateChanged;
            this.ChangeConnectionState(usbLiteDeviceHandler.ConnectionState);
            // Querying the capabilities calls the device, so the handler must already have one.
            this.deviceCapability = this.GetDeviceCaps();
            this.progress = new Progress();
            this.progress.ProgressPercent += this.progress_ProgressPercent;
        }

        internal IUsbLite UsbLiteDevice
        {
            get
            {
                return this.usbLiteDeviceHandler.Device;
            }
        }

        /// <summary>
        /// Disposed flag
        /// </summary>
        private bool disposed;

        #endregion

        #region Public events
        /// <summary>
        /// Occurs when the measurement has ended
        /// </summary>
        public event EventHandler<EventArgs<MeasurementStatus, OaeDataType>> MeasurementEnded;

        /// <summary>
        /// Event that is fired when an unhandled exception occurs during measurement
        /// </summary>
        public event EventHandler<EventArgs<Exception>> UnhandledExceptionOccured;
        #endregion

        #region IOaeDeviceEvents Members

        /// <summary>
        /// Occurs when progress has changed
        /// </summary>
        public event EventHandler<EventArgs<int>> MeasurementProgressChanged;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposable implementation
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handler for progress event from the progress object
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Progress in percentage</param>
        private void progress_ProgressPercent(object sender, EventArgs<int> e)
        {
            if (this.MeasurementProgressChanged != null)
            {
                this.MeasurementProgressChanged(sender, e);
            }
        }

        /// <summary>
        /// Get connection state updatefrom devicehandler object
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">New connection state</param>
        private void usbLiteDeviceHandler_ConnectionStateChanged(object sender, EventArgs<ConnectionState> e)
        {
            this.ChangeConnectionState(e.Value);
        }

        /// <summary>
        /// Change connection state
        /// </summary>
        /// <param name="connectionState">New connection state as a paraenter</param>
        private void ChangeConnectionState(ConnectionState connectionState)
        {
            ConnectionState connectionStateFinal;
            lock (this.connectionStateLock)
            {
                connectionStateFinal = connectionState;
            }

            // Any connected state, including one reported during a measurement, resets the
            // measurement state to Idle.
            switch (connectionStateFinal)
            {
                case ConnectionState.Disconnected:
                    this.MeasurementState = MeasurementState.Undefined;
                    break;
                case ConnectionState.Connecting:
                    this.MeasurementState = MeasurementState.Connecting;
                    break;
                default:
                    this.MeasurementState = MeasurementState.Idle;
                    break;
            }

            // Every connection change turns presence polling back on.
            this.usbLiteDeviceHandler.PollDevicePresence = true;
        }

        /// <summary>
        /// Current measurement state
        /// </summary>
        private MeasurementState MeasurementState
        {
            get
            {
                return this.measurementState;
            }

            set
            {
                // Setting the same state again raises no DeviceStateChanged event.
                if (this.measurementState != value)
                {
                    OdsTrace.Instance.WriteVerbose(string.Format("USBLite: Measurement state changing from {0} to {1}", this.measurementState.ToString(), value.ToString()));
                    this.measurementState = value;
                    switch (this.measurementState)
                    {
                        case MeasurementState.Undefined:
                            this.ChangeDeviceState(DeviceState.NotConnected);
                            break;
                        case MeasurementState.Connecting:
                            this.ChangeDeviceState(DeviceState.Connecting);
                            break;
                        case MeasurementState.Idle:
                            this.ChangeDeviceState(DeviceState.Connected);
                            break;
                        case MeasurementState.Starting:
                        case MeasurementState.Measuring:
                            this.ChangeDeviceState(DeviceState.Measuring);
                            break;
                        case MeasurementState.Paused:
                            this.ChangeDeviceState(DeviceState.MeasuringPaused);
                            break;
                        case MeasurementState.StopPending:
                        case MeasurementState.Stopping:
                            this.ChangeDeviceState(DeviceState.Stopping);
                            break;
                    }
                }
            }
        }

        #endregion

        #region IOaeDevice Member

        /// <summary>
        /// Occurs when Device state has changed
        /// </summary>
        public event EventHandler<EventArgs<DeviceState>> DeviceStateChanged;

        /// <summary>
        /// Returns the current device state
        /// </summary>
        public DeviceState DeviceState
        {
            get { return this.deviceState; }
        }

        /// <summary>
        /// Changes and reports device state
        /// </summary>
        /// <param name="deviceState">New device state</param>
        private void ChangeDeviceState(DeviceState deviceState)
        {
            this.deviceState = deviceState;
            if (this.DeviceStateChanged != null)
            {
                this.DeviceStateChanged(this, new EventArgs<DeviceState>(deviceState));
            }
        }

        /// <summary>
        /// Starts a DP measurement with a normal DP Gram.
        /// </summary>
        /// <param name="dpGramMeasurementSetup">Measurement setup</param>
        /// <param name="doProbeFit">True if probe fit should be started before measurement</param>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int StartDpGramMeasurement(DpGramMeasurementSetup dpGramMeasurementSetup, bool doProbeFit)
        {
            this.dpSetup = this.GetDpGramSetup(dpGramMeasurementSetup);
            this.doProbefit = doProbeFit;

            if (this.dpSetup.noOfFrequencies <= 0)
            {
                OdsTrace.Instance.WriteVerbose("USBLite: Start DP measurement failed. No frequencies defined.");
                return -2;
            }

            this.InitializeDpCurve(dpGramMeasurementSetup, this.dpSetup.noOfFrequencies);
            OdsTrace.Instance.WriteVerbose("USBLite: StartDpGramMeasurement(): " + this.dpSetup.ToStringDetailed());

            return this.StartDpMeasurement();
        }

        /// <summary>
        /// Remesures a point in an existing DP curve
        /// </summary>
        /// <param name="curve">The DP curve to be remeasured</param>
        /// <param name="pointIndex">Index of the point to replace</param>
        /// <param name="doProbeFit">True if probe fit should be started before measurement</param>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int RemeasureDpPoint(DpCurve curve, int pointIndex, bool doProbeFit)
        {
            if (curve.MeasurementSetup is DpGramMeasurementSetup)
            {
                this.dpSetup = this.GetDpGramSetup((DpGramMeasurementSetup)curve.MeasurementSetup, pointIndex);
            }
            else if (curve.MeasurementSetup is DpIoMeasurementSetup)
            {
                this.dpSetup = this.GetDpIoSetup((DpIoMeasurementSetup)curve.MeasurementSetup, pointIndex);
            }

            this.doProbefit = doProbeFit;

            if (this.dpSetup.noOfFrequencies <= 0)
            {
                OdsTrace.Instance.WriteVerbose("USBLite: Start DP measurement failed. No frequencies defined.");
                return -2;
            }

            // The whole curve is carried over while dpSetup holds only the one point to measure.
            this.InitializeDpCurve(curve.MeasurementSetup, curve.DpPoints.Count, curve);
            OdsTrace.Instance.WriteVerbose("USBLite: RemeasureDpPoint(): " + this.dpSetup.ToStringDetailed());

            return this.StartDpMeasurement(pointIndex);
        }

        /// <summary>
        /// Populates a dp setup structure with information from a dp gram measurement setup based on the point index
        /// </summary>
        /// <param name="dPGramMeasurementSetup">The measurement settup to use</param>
        /// <param name="pointIndex">The point index
        ///                         -1 generates the full setup
        ///                         any other value generates a setup containing onky one measurement for the point indictaed with the pointIndex</param>
        /// <returns>A dp setup structure based on the dP Gram measurement setup and the point index</returns>
        private DpSetUpShort GetDpGramSetup(DpGramMeasurementSetup dPGramMeasurementSetup, int pointIndex = -1)
        {
            DpSetUpShort dpSetup = new DpSetUpShort();

            if (dPGramMeasurementSetup.UseAdvandedFrequencySelection)
            {
                int j = 0;
                // The advanced selection has 48 slots. A NaN or 0 entry marks an unused slot and
                // is left out, so used entries are packed from index 0.
                for (int i = 0; i < 48; i++)
                {
                    // pointIndex is matched against the slot number i, counting empty slots. An
                    // empty slot yields 0 frequencies.
                    if (pointIndex == -1 || pointIndex == i)
                    {
                        double f2 = dPGramMeasurementSetup.AdvancedFrequencySelection[i];
                        if (!(double.IsNaN(f2) || f2 == 0))
                        {
                            dpSetup.dpPointsSetup[j].F1 = this.GetF1(f2, dPGramMeasurementSetup.F2F1Ratio);
                            dpSetup.dpPointsSetup[j].F2 = f2;
                            dpSetup.dpPointsSetup[j].L1 = dPGramMeasurementSetup.L1;
                            dpSetup.dpPointsSetup[j].L2 = dPGramMeasurementSetup.L2;
                            j++;
                        }
                    }
                }

                dpSetup.noOfFrequencies = j;
            }
            else
            {
                // In the regular layout every F2 frequency becomes a point. A pointIndex outside
                // the list yields 0 frequencies.
                double[] allFrequencies = FrequencyCalculator.GetF2Frequencies(dPGramMeasurementSetup.LowerFrequency, dPGramMeasurementSetup.UpperFrequency, dPGramMeasurementSetup.PointsPerOctave);
                int j = 0;
                for (int i = 0; i < allFrequencies.Length; i++)
                {
                    if (pointIndex == -1 || pointIndex == i)
                    {
                        dpSetup.dpPointsSetup[j].F1 = this.GetF1(allFrequencies[i], dPGramMeasurementSetup.F2F1Ratio);
                        dpSetup.dpPointsSetup[j].F2 = allFrequencies[i];
                        dpSetup.dpPointsSetup[j].L1 = dPGramMeasurementSetup.L1;
                        dpSetup.dpPointsSetup[j].L2 = dPGramMeasurementSetup.L2;
                        j++;
                    }
                }

                dpSetup.noOfFrequencies = j;
            }

            this.UpdateCommonDpSetup(dPGramMeasurementSetup, dpSetup);

            return dpSetup;
        }

        /// <summary>
        /// Starts dp measurement with a dp i/o measurement setup
        /// </summary>
        /// <param name="dpIoMeasurementSetup">Setup structure with measurement parameters</param>
        /// <param name="doProbefit">True if probe fit should be started before measurement</param>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int StartDpIoMeasurement(DpIoMeasurementSetup dpIoMeasurementSetup, bool doProbefit)
        {
            this.dpSetup = this.GetDpIoSetup(dpIoMeasurementSetup);
            this.doProbefit = doProbefit;

            if (this.dpSetup.noOfFrequencies <= 0)
            {
                OdsTrace.Instance.WriteVerbose("USBLite: Start DP measurement failed. No frequencies defined.");
                return -2;
            }

            this.InitializeDpCurve(dpIoMeasurementSetup, this.dpSetup.noOfFrequencies);
            OdsTrace.Instance.WriteVerbose("USBLite: StartDpIoMeasurement(): " + this.dpSetup.ToStringDetailed());

            return this.StartDpMeasurement();
        }

        /// <summary>
        /// Populates a dp setup structure with information from a dp io measurement setup
        /// </summary>
        /// <param name="dPIoMeasurementSetup">The setup to get information from</param>
        /// <param name="pointIndex">The point index
        ///                         -1 generates the full setup
        ///                         any other value generates a setup containing onky one measurement for the point indictaed with the pointIndex</param>
        /// <returns>A dp setup structure based on the dP io measurement setup and the point index</returns>
        private DpSetUpShort GetDpIoSetup(DpIoMeasurementSetup dPIoMeasurementSetup, int pointIndex = -1)
        {
            DpSetUpShort dpSetup = new DpSetUpShort();
            if (dPIoMeasurementSetup.SweepDirection == SweepDirection.LowToHigh)
            {
                int cnt = 0;

                // L1 and L2 advance together, and the sweep stops as soon as either exceeds its
                // maximum. Example: L1 40..70 and L2 30..60 in steps of 10 give 4 points.
                for (double L1 = dPIoMeasurementSetup.L1Minimum, L2 = dPIoMeasurementSetup.L2Minimum; L1 <= dPIoMeasurementSetup.L1Maximum && L2 <= dPIoMeasurementSetup.L2Maximum; L1 += dPIoMeasurementSetup.L1Step, L2 += dPIoMeasurementSetup.L2Step)
                {
                    if (pointIndex == -1 || pointIndex == cnt)
                    {
                        // For a single point the setup holds just that level pair, at index 0.
                        int index = (pointIndex == -1) ? cnt : 0;
                        // Same as GetF1: F1 = F2 / ratio.
                        dpSetup.dpPointsSetup[index].F1 = dPIoMeasurementSetup.TestFrequency / dPIoMeasurementSetup.F2F1Ratio;
                        dpSetup.dpPointsSetup[index].F2 = dPIoMeasurementSetup.TestFrequency;
                        dpSetup.dpPointsSetup[index].L1 = L1;
                        dpSetup.dpPointsSetup[index].L2 = L2;
                    }

                    cnt++;
                }

                // A pointIndex beyond the last level gives 0 frequencies, which the callers reject
                // with -2.
                if (pointIndex == -1)
                    dpSetup.noOfFrequencies = cnt;
                else if (pointIndex < cnt)
                    dpSetup.noOfFrequencies = 1;
                else
                    dpSetup.noOfFrequencies = 0;
            }

            if (dPIoMeasurementSetup.SweepDirection == SweepDirection.HighToLow)
            {
                int cnt = 0;
                int j = 0;
                double L1Last = dPIoMeasurementSetup.L1Maximum;
                double L2Last = dPIoMeasurementSetup.L2Maximum;

                // This counts how many steps fit between maximum and minimum. The levels are then
                // laid out downwards from the maximum.
                while (L1Last >= dPIoMeasurementSetup.L1Minimum && L2Last >= dPIoMeasurementSetup.L2Minimum)
                {
                    L1Last -= dPIoMeasurementSetup.L1Step;
                    L2Last -= dPIoMeasurementSetup.L2Step;
                    j++;
                }

                double L1 = dPIoMeasurementSetup.L1Maximum;
                double L2 = dPIoMeasurementSetup.L2Maximum;

                // Index j-1 gets the maximum level and index 0 the lowest, so the array still
                // ascends in level but is anchored at the maximum. Example: L1 max 70, min 45,
                // step 10 gives 50, 60, 70, whereas LowToHigh from 45 gives 45, 55, 65.
                for (cnt = j - 1; cnt >= 0; cnt--)
                {
                    if (pointIndex == -1 || pointIndex == cnt)
                    {
                        int index = (pointIndex == -1) ? cnt : 0;
                        dpSetup.dpPointsSetup[index].F1 = dPIoMeasurementSetup.TestFrequency / dPIoMeasurementSetup.F2F1Ratio;
                        dpSetup.dpPointsSetup[index].F2 = dPIoMeasurementSetup.TestFrequency;
                        dpSetup.dpPointsSetup[index].L1 = L1;
                        dpSetup.dpPointsSetup[index].L2 = L2;
                    }

                    L1 -= dPIoMeasurementSetup.L1Step;
                    L2 -= dPIoMeasurementSetup.L2Step;
                }

                if (pointIndex == -1)
                    dpSetup.noOfFrequencies = j;
                else if (pointIndex < j)
                    dpSetup.noOfFrequencies = 1;
                else
                    dpSetup.noOfFrequencies = 0;
            }

            this.UpdateCommonDpSetup(dPIoMeasurementSetup, dpSetup);

            return dpSetup;
        }

        /// <summary>
        /// Starts dp measurement.
        /// 
        /// Note: Requires that dpSetup (DpSetUpShort) and MeasurementSetup (DpGramMeasurementSetup or DpIoMeasurementSetup) are filled prior to call.
        ///       MeasurementSetup must contain any extra data to be stored in the dp curve result
        ///       dpSetup contains settings that can be understood by the device and may override settings in the mereasurementSetup (f.e. less precision in noise bands)
        /// </summary>
        /// <param name="singlePointIndex">If -1 the full measurement setup will be performed
        ///                                If not -1 a measurement will take place with only one point with index singlePointIndex</param>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        private int StartDpMeasurement(int singlePointIndex = -1)
        {
            try
            {
                // The point indices are reset here because the data thread reads them as soon as
                // the state becomes Measuring.
                this.singlePointIndex = singlePointIndex;
                this.nextPointIndex = -1;
                this.previousPointIndex = -1;

                // Both threads are started before the checks below and keep running even when this
                // call returns an error. Each thread idles until the state and type match.
                this.StartDpStartMeasurementThread();
                this.StartDpMeasurementDataThread();

                if (this.dpSetup.noOfFrequencies <= 0)
                {
                    OdsTrace.Instance.WriteVerbose("USBLite: Start DP measurement failed. No frequencies defined.");
                    return -2;
                }

                // Only an Idle device can start, and the -1 return leaves the current measurement
                // untouched.
                if (this.MeasurementState != MeasurementState.Idle)
                {
                    return -1;
                }

                // Four stages are configured. Over a full run NextStep is called after the probe
                // fit, after the device start, and before the final probe fit in EndMeasurement,
                // with Update covering the measuring stage.
                this.progress.Start(new int[] { 5, 10, 80, 5 }, new int[] { 3, 6, 0, 3 });
                // Presence polling stays off for the whole measurement. EndMeasurement turns it
                // back on in its finally block.
                this.usbLiteDeviceHandler.PollDevicePresence = false;
                // The Dp type is set before Starting, so a start thread that sees Starting also
                // sees the Dp type.
                this.activeMeasurementType = ActiveMeasurementType.Dp;
                this.MeasurementState = MeasurementState.Starting;
            }
            catch (Exception)
            {
                OdsTrace.Instance.WriteVerbose("USBLite: Start DP measurement Exception");
            }

            return 0;
        }

        /// <summary>
        /// Fill the generic parts of a DpSetUpShort structure from a MeasurementSetup
        /// </summary>
        /// <param name="dPMeasurementSetup">The measurement setup to get information from</param>
        /// <param name="dpSetup">The DpSetUpShort structure to be filled with data</param>
        private void UpdateCommonDpSetup(DpMeasurementSetup dPMeasurementSetup, DpSetUpShort dpSetup)
        {
            dpSetup.blockCount = dPMeasurementSetup.Blocks;
            dpSetup.sweepPerBlock = dPMeasurementSetup.SweepsPerBlock;
            dpSetup.highToLow = dPMeasurementSetup.SweepDirection == SweepDirection.HighToLow;
            // tryCount includes the first attempt, so Retry 2 gives 3 tries.
            dpSetup.tryCount = dPMeasurementSetup.Retry + 1;
            dpSetup.correctionType = this.GetCorrectionType(dPMeasurementSetup.StimulusCorrection);

            // Coupler-corrected stimuli get no level correction allowance. The other types pass
            // MaxLevelCorrection truncated toward zero.
            if (dpSetup.correctionType == CorrectionType.CouplerCorrected)
                dpSetup.maxCorrection = 0;
            else
                dpSetup.maxCorrection = (int)dPMeasurementSetup.MaxLevelCorrection;

            // The cast truncates toward zero, e.g. 12.9 becomes 12.
            dpSetup.ArtifactLevel = (int)dPMeasurementSetup.NoiseRejectLevel;
            dpSetup.ResponseAutoStop = dPMeasurementSetup.ResponseAutoStop ? 1 : 0;
            dpSetup.ResponseDpIndex = dPMeasurementSetup.ResponseDpIndex;
            dpSetup.ResponseDpAmp = dPMeasurementSetup.AbsoluteDpAmplitude;
            dpSetup.ResponseSnr = dPMeasurementSetup.SNRatio;
            dpSetup.ResponseSnrStdDeviation = dPMeasurementSetup.SNRatioStdDev;
        }

        /// <summary>
        /// Gets a CorrrectionType from a StimulusCorrection type
        /// </summary>
        /// <param name="stimulusCorrection">The StimulusCorrection setting</param>
        /// <returns>The matching CorrectionType</returns>
        private CorrectionType GetCorrectionType(StimulusCorrection stimulusCorrection)
        {
            // Any StimulusCorrection not listed falls back to CouplerCorrected.
            CorrectionType correctionType = CorrectionType.CouplerCorrected;

            switch (stimulusCorrection)
            {
                case StimulusCorrection.CouplerCorrected:
                    correctionType = CorrectionType.CouplerCorrected;
                    break;
                case StimulusCorrection.InSitu:
                    correctionType = CorrectionType.InSitu;
                    break;
                case StimulusCorrection.Chirp:
                    correctionType = CorrectionType.Chirp;
                    break;
                case StimulusCorrection.FullCavity:
                    correctionType = CorrectionType.Cavity;
                    break;
            }

            return correctionType;
        }

        /// <summary>
        /// Calculates F1 from F2 based on F2/F1 ratio
        /// </summary>
        /// <param name="f2Freq">F2 Frquency</param>
        /// <param name="f1F2Ratio">Ratio</param>
        /// <returns>F1 frequency</returns>
        private double GetF1(double f2Freq, double f1F2Ratio)
        {
            // Example: F2 2000 Hz with ratio 1.22 gives F1 1639.34 Hz.
            return f2Freq / f1F2Ratio;
        }

        /// <summary>
        /// Maps between diagnostic enumeration and the number of points in an octave
        /// </summary>
        /// <param name="pointsPerOctave">Diagnostic points per octave</param>
        /// <returns>Number of points in an octave</returns>
        private int GetPointsPerOctave(PointsPerOctave pointsPerOctave)
        {
            switch (pointsPerOctave)
            {
                case PointsPerOctave.Fr_1:
                    return 1;
                case PointsPerOctave.Two:
                    return 2;
                case PointsPerOctave.Fr_3:
                    return 3;
                case PointsPerOctave.Fr_4:
                    return 4;
                case PointsPerOctave.Fr_6:
                    return 6;
                case PointsPerOctave.Fr_10:
                    return 10;
                default:
                    // An unsupported resolution is treated as one point per octave, so each point
                    // forms its own octave block.
                    OdsTrace.Instance.WriteError("UsbLite: GetPointsPerOctave() resolution not supported! Resolution: " + pointsPerOctave.ToString());
                    return 1;
            }
        }

        /// <summary>
        /// Prepares a DP curver for a measurement
        /// </summary>
        /// <param name="dpMeasurementSetup">THe setup to use</param>
        /// <param name="noOfTestPoints">The number of points that will be measured in the DP curve</param>
        /// <param name="existingCurve">Supply a exiting DP curve if the purpose is to re measure an existing curve partly or fully
        ///                             This is used to preserve data that wil not be remeasured</param>
        private void InitializeDpCurve(DpMeasurementSetup dpMeasurementSetup, int noOfTestPoints, DpCurve existingCurve = null)
        {
            this.liveDpCurve = new DpCurve();
            this.liveDpPointSpectra = new List<FrequencySpectrum>();
            // Sweep counts are kept per point and per block and are rebuilt for every measurement.
            this.sweepInfo = new SweepInfo(noOfTestPoints, dpMeasurementSetup.Blocks);
            this.liveDpCurve.MeasurementSetup = dpMeasurementSetup;
            this.liveDpCurve.MeasurementSetup.DeviceSerialNo = this.usbLiteDeviceHandler.SerialNo;
            this.liveDpCurve.MeasurementSetup.CalibrationDate = this.usbLiteDeviceHandler.GetCalibrationDate();
            this.liveDpCurve.DpResult = MeasurementResult.NoResponse;
            for (int i = 0; i < noOfTestPoints; i++)
            {
                // With an existing curve the same point and spectrum objects are reused, so points
                // that are not remeasured keep their data. The existing curve must have at least
                // noOfTestPoints points.
                this.liveDpCurve.DpPoints.Add((existingCurve == null) ? new BriteMex.Plugin.Oae.Common.Types.DpPoint() : existingCurve.DpPoints[i]);
                this.liveDpPointSpectra.Add((existingCurve == null) ? new FrequencySpectrum() : existingCurve.DpPoints[i].FrequencySpectrum);
            }
        }

        /// <summary>
        /// Start a separate thread for the measurment
        /// </summary>
        private void StartDpStartMeasurementThread()
        {
            if (this.dpStartMeasurementThreadRunning)
            {
                return;
            }

            this.dpStartMeasurementThread = new Thread(this.OaeDpStartMeasurementThread);
            this.dpStartMeasurementThread.Name = "OaeDpStartMeasurement";
            this.dpStartMeasurementThread.Priority = ThreadPriority.Normal;
            this.dpStartMeasurementThread.Start();
            this.dpStartMeasurementThreadRunning = true;
        }

        /// <summary>
        /// Stop dp measurement thread
        /// </summary>
        private void StopDpStartMeasurementThread()
        {
            this.requestDpStartMeasurementThreadStop = true;
            while (this.dpStartMeasurementThreadRunning)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Thread method for dp measurement
        /// </summary>
        private void OaeDpStartMeasurementThread()
        {
            int status = 0;

            ProbeFitStatus probeFitStatus = ProbeFitStatus.NoAdmittanceResponse;

            while (!this.requestDpStartMeasurementThreadStop)
            {
                try
                {
                    if (this.MeasurementState == MeasurementState.Starting && this.activeMeasurementType == ActiveMeasurementType.Dp)
                    {
                        // A DP start does not begin while a standalone probe fit is running,
                        // because both use the probe.
                        if (this.probeFitState != ProbeFitState.NotRunning)
                        {
                            OdsTrace.Instance.WriteVerbose("USBLite: OaeDpStartMeasurementThread() Wait for ongoing ProbeFit to end");
                            while (this.probeFitState != ProbeFitState.NotRunning)
                            {
                                Thread.Sleep(100);
                            }
                        }

                        if (this.doProbefit)
                        {
                            OdsTrace.Instance.WriteVerbose("USBLite: OaeDpStartMeasurementThread() Start ProbeFit");
                            double level = 0;
                            double measurement = 0;
                            double volume = 0;
                            status = this.UsbLiteDevice.IHSOtoProbeFit(ref level, ref measurement, ref volume);

                            // The probe fit call blocks, so a stop that arrived meanwhile is
                            // honoured before any further device command.
                            if (this.CancelMeasurement())
                                continue;

                            probeFitStatus = (ProbeFitStatus)status;

                            if (probeFitStatus == ProbeFitStatus.Ok)
                            {
                                // The successful probe fit supplies the initial meatal curve and
                                // clears the final one.
                                UpdateLiveMeatalResponseDuringProbeFit(probeFitStatus, measurement, volume, 85, true);
                                if (this.MeatalResponseChanged != null)
                                {
                                    this.MeatalResponseChanged(this, new EventArgs<MeatalResponse>(liveMeatalResponse));
                                }   
                            }
                            else
                            {
                                OdsTrace.Instance.WriteVerbose("USBLite: OaeDpStartMeasurementThread() ProbeFit failed. End Measurement");
                                this.EndMeasurement(MeasurementStatus.ProbeFitError);
                                continue;
                            }
                        }
                        else
                        {
                            // Without a probe fit the final curve of the previous measurement
                            // becomes the initial curve.
                            CopyEndMeatalResponseToInitial();
                            if (this.MeatalResponseChanged != null)
                            {
                                this.MeatalResponseChanged(this, new EventArgs<MeatalResponse>(liveMeatalResponse));
                            }
                        }

                        // one third of DP measurement
                        this.progress.NextStep();

                        OdsTrace.Instance.WriteVerbose("USBLite: OaeDpStartMeasurementThread() Start Measurement");
                        status = this.UsbLiteDevice.IHSOtoDpTestStart(this.dpSetup, false);

                        // Status 255 from the start call is taken as a missing licence and ends
                        // the measurement.
                        if (status == 255)
                        {
                            OdsTrace.Instance.WriteVerbose("USBLite: OaeDpStartMeasurementThread() No license for DP measurement");
                            this.EndMeasurement(MeasurementStatus.InvalidLicense);
                            continue;
                        }

                        if (this.CancelMeasurement())
                            continue;

                        // two thirds of DP measurement
                        this.progress.NextStep();

                        // Per-point time in UpdateDpGram is counted from here.
                        this.pointTime = Environment.TickCount;
                        // Measuring is what releases the data thread.
                        this.MeasurementState = MeasurementState.Measuring;
                    }
                    else
                    {
                        Thread.Sleep(100);
                        // A StopPending seen here while DP is active is turned straight to Idle
                        // without EndMeasurement, so no MeasurementEnded event is raised for it.
                        if (this.MeasurementState == MeasurementState.StopPending && this.activeMeasurementType == ActiveMeasurementType.Dp)
                        {
                            this.MeasurementState = MeasurementState.Idle;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are reported and the loop carries on, and the measurement state
                    // is left as it was.
                    OdsTrace.Instance.WriteError(string.Format("USBLite: OaeDpStartMeasurementThread() Exception during start measurement caugth: {0}", e.Message));
                    if (this.UnhandledExceptionOccured != null)
                    {
                        this.UnhandledExceptionOccured(this, new EventArgs<Exception>(e));
                    }
                }
            }

            this.requestDpStartMeasurementThreadStop = false;
            this.dpStartMeasurementThreadRunning = false;
        }

        /// <summary>
        /// Start measurement using te measurement setup
        /// </summary>
        /// <param name="teSeMeasurementSetup">Measurement setup</param>
        /// <param name="doProbeFit">True if probe fit should be started before measurement</param>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int StartTeMeasurement(TeMeasurementSetup teSeMeasurementSetup, bool doProbeFit)
        {
            if (this.teSeSetup != null)
                OdsTrace.Instance.WriteVerbose("USBLiteDeviceControl: StartTeMeasurement(): " + this.teSeSetup.ToStringDetailed());

            this.teSeSetup = this.GetTeSeCommonSetup(teSeMeasurementSetup);
            this.teSeSetup.Rate = teSeMeasurementSetup.SweepRate;
            this.teSeSetup.Spontaneous = false;
            this.teSeSetup.Level = teSeMeasurementSetup.StimulusLevel;
            this.teSeSetup.DNLRflag = teSeMeasurementSetup.NonLinearStimulus;
            this.teSeSetup.StimFreq = teSeMeasurementSetup.Frequency;
            // Frequency 0 selects the rectangular window and any other value the Blackman window.
            this.teSeSetup.StimWindow = teSeMeasurementSetup.Frequency == 0 ? WindowFunction.StimWinrectangular : WindowFunction.StimWinBlackman;
            this.measurementRefreshRate = teSeMeasurementSetup.MeasurementRefreshRate;
            this.StartTeSeMeasurement(teSeMeasurementSetup, doProbeFit);

            return 0;
        }

        /// <summary>
        /// Start se measurement using the se measurement setup
        /// </summary>
        /// <param name="seMeasurementSetup">Measurement setup</param>
        /// <param name="doProbeFit">True if probe fit should be started before measurement</param>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int StartSeMeasurement(SeMeasurementSetup seMeasurementSetup, bool doProbeFit)
        {
            this.teSeSetup = this.GetTeSeCommonSetup(seMeasurementSetup);
            this.teSeSetup.Rate = seMeasurementSetup.SweepRate;
            this.teSeSetup.Spontaneous = true;
            if (seMeasurementSetup.MeasurementMode == SpontaneousMeasurementMode.SelfGenerated)
            {
                this.teSeSetup.Level = seMeasurementSetup.StimulusLevel;
            }
            else
            {
                // Only self-generated SE drives a stimulus, and other modes measure with level 0.
                this.teSeSetup.Level = 0;
            }

            this.teSeSetup.DNLRflag = false;
            this.teSeSetup.StimFreq = 0;
            this.teSeSetup.StimWindow = WindowFunction.StimWinrectangular;
            this.measurementRefreshRate = seMeasurementSetup.MeasurementRefreshRate;
            this.StartTeSeMeasurement(seMeasurementSetup, doProbeFit);

            return 0;
        }

        /// <summary>
        /// Starts a TE or SE measurement with the setup specified by teSeMeasurementSetup
        /// </summary>
        /// <param name="teSeMeasurementSetup">Common part of measurement setup</param>
        /// <param name="doProbeFit">True if probe fit should be started before measurement</param>
        private void StartTeSeMeasurement(TeSeMeasurementSetupCommon teSeMeasurementSetup, bool doProbeFit)
        {
            this.doProbefit = doProbeFit;
            this.teSeSetup.CorrectionType = teSeMeasurementSetup.StimulusCorrection == TeSeStimulusCorrection.Chirp ? CorrectionType.Chirp : CorrectionType.Cavity;
            this.teSeSetup.MaxCorrection = teSeMeasurementSetup.MaxLevelCorrection;
            this.InitializeTeSeLiveData(teSeMeasurementSetup);
            OdsTrace.Instance.WriteVerbose("USBLite: StartTeSeMeasurement(): " + this.teSeSetup.ToStringDetailed());
            this.StartTeStartMeasurementThread();
            this.StartTeMeasurementDataThread();

            // one third of TE/SE measurement 
            this.progress.Start(new int[] { 5, 10, 80, 5 }, new int[] { 3, 6, 0, 3 });

            this.averageNoiseSpectrum.Reset();
            this.averageSignalSpectrum.Reset();
            this.teStartMeasurementSample = 0;

            // Only an Idle device moves to Starting. Otherwise the new setup and live data are
            // stored but no measurement begins, and the public start methods still return 0.
            if (this.MeasurementState == MeasurementState.Idle)
            {
                this.activeMeasurementType = ActiveMeasurementType.TeSe;
                this.usbLiteDeviceHandler.PollDevicePresence = false;
                this.MeasurementState = MeasurementState.Starting;
            }
        }

        /// <summary>
        /// Set the te artifactreject level
        /// </summary>
        /// <param name="artifactRejectLevel">Artifact rejection level 0-100, default 20</param>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int SetTeArtifactRejectLevel(double artifactRejectLevel)
        {
            return this.UsbLiteDevice.IHSOtoSetArtifactRejectLevel(artifactRejectLevel);
        }

        /// <summary>
        /// Get the common part of the te repport structure
        /// </summary>
        /// <param name="teSeMeasurementSetup">Measurement setup</param>
        /// <returns>Te setup with the common settings</returns>
        private TeSetup GetTeSeCommonSetup(TeSeMeasurementSetupCommon teSeMeasurementSetup)
        {
            //teSeMeasurementSetup.ArtifactRejectLevel needs to be rounded to int, otherwise other code will fail.
            TeSetup teSeSetup = new TeSetup() { SweepCnt = teSeMeasurementSetup.NoOfAcceptedSweeps, StimDuration = teSeMeasurementSetup.StimulusDuration, ArtifactLevel = (int)(teSeMeasurementSetup.ArtifactRejectLevel + 0.5) };

            // Adding 0.5 before the int cast rounds non-negative levels half-up: 20.4 becomes 20
            // and 20.5 becomes 21.
            return teSeSetup;
        }

        /// <summary>
        /// Initialize live data for te/se
        /// </summary>
        /// <param name="teSeMeasurementSetup">Measurement setup</param>
        private void InitializeTeSeLiveData(TeSeMeasurementSetupCommon teSeMeasurementSetup)
        {
            this.liveTeSeOaeData = new TeSeOaeData();
            this.liveTeSeOaeData.MeasurementSetup = teSeMeasurementSetup;
            this.liveTeSeOaeData.MeasurementSetup.DeviceSerialNo = this.usbLiteDeviceHandler.SerialNo;
            this.liveTeSeOaeData.MeasurementSetup.CalibrationDate = this.usbLiteDeviceHandler.GetCalibrationDate();
            this.liveTeSeOaeData.TeSeResult = MeasurementResult.NoResponse;
        }

        /// <summary>
        /// Start OAE Te thread
        /// </summary>
        private void StartTeStartMeasurementThread()
        {
            if (this.teStartMeasurementThreadRunning)
            {
                return;
            }

            this.teStartMeasurementThread = new Thread(this.OaeTeSeStartMeasurementThread);
            this.teStartMeasurementThread.Name = "OaeTeStartMeasurement";
            this.teStartMeasurementThread.Priority = ThreadPriority.Normal;
            this.teStartMeasurementThread.Start();
            this.teStartMeasurementThreadRunning = true;
        }

        /// <summary>
        /// Stop te thread
        /// </summary>
        private void StopTeSeStartMeasurement()
        {
            this.requestTeSeStartMeasurementThreadStop = true;
            while (this.teStartMeasurementThreadRunning)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Thread method for te measurement
        /// </summary>
        private void OaeTeSeStartMeasurementThread()
        {
            int status = 0;
            ProbeFitStatus probeFitStatus = ProbeFitStatus.NoAdmittanceResponse;

            while (!this.requestTeSeStartMeasurementThreadStop)
            {
                try
                {
                    if (this.MeasurementState == MeasurementState.Starting && this.activeMeasurementType == ActiveMeasurementType.TeSe)
                    {
                        if (this.doProbefit)
                        {
                            OdsTrace.Instance.WriteVerbose("USBLite: OaeTeSeStartMeasurementThread() Start ProbeFit");
                            double level = 0;
                            double measurement = 0;
                            double volume = 0;
                            status = this.UsbLiteDevice.IHSOtoProbeFit(ref level, ref measurement, ref volume);

                            if (this.CancelMeasurement())
                                continue;

                            probeFitStatus = (ProbeFitStatus)status;

                            if (probeFitStatus == ProbeFitStatus.Ok)
                            {
                                // Only SE and chirp TE take their meatal curve from the probe fit.
                                // Tone TE gets it from the first result during measurement.
                                if (this.liveTeSeOaeData.MeasurementSetup is SeMeasurementSetup || this.liveTeSeOaeData.MeasurementSetup is TeMeasurementSetup && ((TeMeasurementSetup)liveTeSeOaeData.MeasurementSetup).StimulusType == StimulusType.Chirp)
                                {
                                    UpdateLiveMeatalResponseDuringProbeFit(probeFitStatus, measurement, volume, 85, true);
                                    if (this.MeatalResponseChanged != null)
                                    {
                                        this.MeatalResponseChanged(this, new EventArgs<MeatalResponse>(liveMeatalResponse));
                                    }
                                }
                            }
                            else
                            {
                                OdsTrace.Instance.WriteVerbose("USBLite: OaeTeSeStartMeasurementThread() ProbeFit failed. End Measurement");
                                this.EndMeasurement(MeasurementStatus.ProbeFitError);
                                continue;
                            }
                        }

                        // one third of TE/SE measurement
                        this.progress.NextStep();

                        OdsTrace.Instance.WriteVerbose("USBLite: OaeTeStartMeasurementThread() Start Measurement doProbefit: " + this.doProbefit.ToString());
                        // The TE/SE start does not wait for a standalone probe fit to end, unlike
                        // the DP start.
                        status = this.UsbLiteDevice.IHSOtoTETestStart(this.teSeSetup, false);
                        if (status == 255)
                        {
                            OdsTrace.Instance.WriteVerbose("USBLite: OaeTeStartMeasurementThread() No license for TE measurement");
                            this.EndMeasurement(MeasurementStatus.InvalidLicense);
                            continue;
                        }

                        if (this.CancelMeasurement())
                            continue;

                        // two thirds of TE/SE measurement
                        this.progress.NextStep();

                        // TE/SE live Time is counted from here, and ResumeMeasurement shifts it by
                        // the pause length.
                        this.measurementTimeStart = Environment.TickCount;
                        this.MeasurementState = MeasurementState.Measuring;
                    }
                    else
                    {
                        Thread.Sleep(100);
                        if (this.MeasurementState == MeasurementState.StopPending && this.activeMeasurementType == ActiveMeasurementType.TeSe)
                        {
                            this.MeasurementState = MeasurementState.Idle;
                        }
                    }
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError(string.Format("USBLite: OaeTeStartMeasurementThread() Exception during start measurement caugth: {0}", ex.Message));
                    if (this.UnhandledExceptionOccured != null)
                    {
                        this.UnhandledExceptionOccured(this, new EventArgs<Exception>(ex));
                    }
                }
            }

            this.requestTeSeStartMeasurementThreadStop = false;
            this.teStartMeasurementThreadRunning = false;
        }

        /// <summary>
        /// Cancel measurement in case meantime a stop was issued
        /// </summary>
        /// <returns>True if cancelled, false otherwise</returns>
        private bool CancelMeasurement()
        {
            bool bStop = false;
            lock (this.measurementStateLock)
            {
                // StopPending is only ever set from Starting, so this catches a stop that came in
                // while a start call was blocking.
                if (this.MeasurementState == MeasurementState.StopPending)
                {
                    // user has called StopMeasurement(), we can end measurement now
                    bStop = true;
                }
            }

            if (bStop)
            {
                OdsTrace.Instance.WriteVerbose("USBLite: OaeDpStartMeasurementThread() Stop Pending we cancel measurement");
                // Ends as Aborted whether StopMeasurement or AbortMeasurement was used, so no
                // final probe fit runs.
                this.EndMeasurement(MeasurementStatus.Aborted);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stop dp measurement
        /// </summary>
        public void StopMeasurement()
        {
            this.StopMeasurement(false);
        }

        /// <summary>
        /// Abort dp measurement
        /// </summary>
        public void AbortMeasurement()
        {
            this.StopMeasurement(true);
        }

        /// <summary>
        /// Stop dp measurement
        /// </summary>
        /// <param name="abort">True if measurement should be aborted otherwise its controlled stop</param>
        private void StopMeasurement(bool abort)
        {
            bool isMeasuring = false;
            lock (this.measurementStateLock)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("USBLite: Stop DP measurement requested. dpMeasurementState: {0}", this.MeasurementState.ToString()));
                switch (this.MeasurementState)
                {
                    // During Starting the stop is only flagged. The start thread acts on it after
                    // its current device call.
                    case MeasurementState.Starting:
                        this.MeasurementState = MeasurementState.StopPending;
                        break;
                    case MeasurementState.Measuring:
                    case MeasurementState.Paused:
                        isMeasuring = true;
                        break;
                }
            }

            if (isMeasuring)
            {
                // EndMeasurement runs on a task so the caller is not held up by the device stop
                // and the final probe fit.
                Task.Factory.StartNew(() =>
                {
                    // Only UserStopped gets the final probe fit. Aborted skips it.
                    this.EndMeasurement(abort ? MeasurementStatus.Aborted : MeasurementStatus.UserStopped);
                });
            }
        }

        /// <summary>
        /// Ends dp measurement
        /// </summary>
        /// <param name="measurementStatus">Status to return in event</param>
        private void EndMeasurement(MeasurementStatus measurementStatus)
        {
            int status = 0;

            double level = 0;
            double measurement = 0;
            double volume = 0;
            try
            {
                // State checks and the change to Stopping happen under the lock, so only one
                // caller goes on to stop the device. A second caller finds Stopping or Idle and
                // returns, still passing through the finally block.
                lock (this.measurementStateLock)
                {
                    switch (this.MeasurementState)
                    {
                        case MeasurementState.Idle:
                            return;

                        case MeasurementState.Starting:
                        case MeasurementState.Measuring:
                        case MeasurementState.Paused:
                        case MeasurementState.StopPending:
                            this.MeasurementState = MeasurementState.Stopping;
                            break;

                        case MeasurementState.Stopping:
                            return;
                    }
                }

                // From Undefined or Connecting the state stays as it is, the device is not
                // stopped, and MeasurementEnded is still raised.
                if (this.MeasurementState == MeasurementState.Stopping)
                {
                    if (this.activeMeasurementType == ActiveMeasurementType.Dp)
                    {
                        OdsTrace.Instance.WriteVerbose(string.Format("USBLite: Stop {0} measurement. DPGram status: {1}", this.activeMeasurementType.ToString(), this.liveDpCurve.DpResult.ToString()));
                        status = this.UsbLiteDevice.IHSOtoDpTestStop();
                    }

                    if (this.activeMeasurementType == ActiveMeasurementType.TeSe)
                    {
                        status = this.UsbLiteDevice.IHSOtoTETestStop();
                    }

                    OdsTrace.Instance.WriteVerbose(string.Format("USBLite: {0} measurement stopped. RetVal: {1}", this.activeMeasurementType.ToString(), status.ToString()));

                    // The final probe fit runs only for these statuses. Aborted, Error, Timeout,
                    // InvalidLicense and ProbeFitError end without it.
                    if (measurementStatus == MeasurementStatus.Completed
                        || measurementStatus == MeasurementStatus.AcceptanceCriteriaFulfilled
                        || measurementStatus == MeasurementStatus.UserStopped
                        || measurementStatus == MeasurementStatus.MeatalContaminationError)
                    {
                        if (this.activeMeasurementType == ActiveMeasurementType.Dp)
                        {
                            // A DP result already marked as a probe fit error, or any other
                            // result, skips the second probe fit.
                            if ((this.liveDpCurve.DpResult == MeasurementResult.NoResponse
                                   || this.liveDpCurve.DpResult == MeasurementResult.Fail
                                   || this.liveDpCurve.DpResult == MeasurementResult.Pass))
                            {
                                this.progress.NextStep();

                                OdsTrace.Instance.WriteVerbose(string.Format("USBLite: EndDpMeasurement - Result: {0} Perform probefit", this.liveDpCurve.DpResult.ToString()));
                                ProbeFitStatus probeFitStatus = this.CheckProbeFit(ref level, ref measurement, ref volume);

                                this.UpdateLiveMeatalResponseDuringProbeFit(probeFitStatus, measurement, volume, 85, false);

                                // A failed final probe fit overrides the result and the status
                                // reported to the host.
                                if (probeFitStatus != ProbeFitStatus.Ok)
                                {
                                    this.liveDpCurve.DpResult = MeasurementResult.ProbefitError;
                                    measurementStatus = MeasurementStatus.ProbeFitErrorAfterMeasurement;
                                }
                            }
                            else
                            {
                                OdsTrace.Instance.WriteVerbose(string.Format("USBLite: End DP Measurement - Result: {0} Skip probefit", this.liveDpCurve.DpResult.ToString()));
                            }

                            // end of DP measurement
                            this.progress.Stop();
                        }

                        if (this.activeMeasurementType == ActiveMeasurementType.TeSe)
                        {
                            // one third of TE/SE measurement
                            this.progress.NextStep();
                            
                            OdsTrace.Instance.WriteVerbose(string.Format("USBLite: End TE/SE Measurement - Result: {0} Perform probefit", this.liveTeSeOaeData.TeSeResult.ToString()));
                            ProbeFitStatus probeFitStatus = this.CheckProbeFit(ref level, ref measurement, ref volume);
                            // The same split as at start: only SE and chirp TE refresh the final
                            // meatal curve here.
                            if (this.liveTeSeOaeData.MeasurementSetup is SeMeasurementSetup || this.liveTeSeOaeData.MeasurementSetup is TeMeasurementSetup && ((TeMeasurementSetup)liveTeSeOaeData.MeasurementSetup).StimulusType == StimulusType.Chirp)
                            { 
                                this.UpdateLiveMeatalResponseDuringProbeFit(probeFitStatus, measurement, volume, 85, false);
                            }
                            if (probeFitStatus != ProbeFitStatus.Ok)
                            {
                                this.liveTeSeOaeData.TeSeResult = MeasurementResult.ProbefitError;
                                measurementStatus = MeasurementStatus.ProbeFitErrorAfterMeasurement;
                            }

                            // end of TE/SE measurement
                            this.progress.Stop();
                        }
                    }
                }

                // The state is returned to Idle only if nothing else changed it meanwhile, such as
                // a connection change.
                lock (this.measurementStateLock)
                {
                    if (this.MeasurementState == MeasurementState.Stopping)
                        this.MeasurementState = MeasurementState.Idle;
                }

                // The event is raised after the state is Idle, so a handler can start the next
                // measurement at once.
                if (this.MeasurementEnded != null)
                {
                    var oaeDataType = this.GetDataType();
                    this.MeasurementEnded.Invoke(this, new EventArgs<MeasurementStatus, OaeDataType>(measurementStatus, oaeDataType));
                }
            }
            catch (Exception e)
            {
                if (this.UnhandledExceptionOccured != null)
                {
                    this.UnhandledExceptionOccured(this, new EventArgs<Exception>(e));
                }
            }
            finally
            {
                // This restores the presence polling switched off when the measurement started, on
                // every exit path.
                this.usbLiteDeviceHandler.PollDevicePresence = true;
            }
        }

        /// <summary>
        /// Returns which data type (OaeDataType) is currently running - TE, SE ...
        /// </summary>
        /// <returns>The data type of the active measurement</returns>
        private OaeDataType GetDataType()
        {
            OaeDataType oaeDataType = OaeDataType.Undefined;
            if (this.activeMeasurementType == ActiveMeasurementType.Dp)
            {
                oaeDataType = this.liveDpCurve.MeasurementSetup is DpGramMeasurementSetup ? OaeDataType.DPGram : OaeDataType.DPIOOAE;
            }

            if (this.activeMeasurementType == ActiveMeasurementType.TeSe)
            {
                oaeDataType = this.liveTeSeOaeData.MeasurementSetup is TeMeasurementSetup ? OaeDataType.TEOAE : OaeDataType.SOAE;
            }

            return oaeDataType;
        }

        /// <summary>
        /// Pauses dp measurement
        /// </summary>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int PauseMeasurement()
        {
            if (this.MeasurementState == MeasurementState.Measuring)
            {
                // Used by ResumeMeasurement to leave the paused time out of the TE/SE Time value.
                this.pauseTime = Environment.TickCount;
                if (this.activeMeasurementType == ActiveMeasurementType.TeSe)
                {
                    this.UsbLiteDevice.IHSOtoTETestPause();
                }

                // DP has no device pause. The data thread stops polling because the state is no
                // longer Measuring.
                this.MeasurementState = MeasurementState.Paused;
            }

            return 0;
        }

        /// <summary>
        /// Continues dp measurement
        /// </summary>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int ResumeMeasurement(int index)
        {
            if (this.MeasurementState == MeasurementState.Paused)
            {
                // Example: started at 1000 ms, paused at 5000 and resumed at 8000 moves the start
                // to 4000, so at 9000 the elapsed time is 5000 ms.
                this.measurementTimeStart = this.measurementTimeStart - this.pauseTime + Environment.TickCount;
                if (this.activeMeasurementType == ActiveMeasurementType.TeSe)
                {
                    this.UsbLiteDevice.IHSOtoTETestContinue();
                }

                if (this.activeMeasurementType == ActiveMeasurementType.Dp)
                {
                    // The data thread sends a retest for this point on its next poll.
                    this.nextPointIndex = previousPointIndex;
                }

                this.MeasurementState = MeasurementState.Measuring;
            }

            return 0;
        }
        #endregion
        #region IOAEDevice Member

        /// <summary>
        /// Fires when live meatal response evaluation is updated
        /// </summary>
        public event EventHandler<EventArgs<MeatalResponse>> MeatalResponseChanged;

        /// <summary>
        /// Start probe fit
        /// </summary>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int StartProbeFit()
        {
            this.StartProbeFitThread();
            // A request while Starting or Measuring is ignored, and the running fit carries on.
            if (this.probeFitState == ProbeFitState.NotRunning || this.probeFitState == ProbeFitState.Stop || this.probeFitState == ProbeFitState.Stopping)
            {
                this.probeFitState = ProbeFitState.Starting;
            }

            return 0;
        }

        /// <summary>
        /// End probe fit
        /// </summary>
        /// <returns>0 if operation was successful other values indicate an error</returns>
        public int EndProbeFit()
        {
            // Stop is picked up by the thread after its current 100 ms cycle, and the thread then
            // passes through Stopping to NotRunning.
            if (this.probeFitState == ProbeFitState.Starting || this.probeFitState == ProbeFitState.Measuring)
            {
                this.probeFitState = ProbeFitState.Stop;
            }

            return 0;
        }

        /// <summary>
        /// Start thread if it is not running
        /// </summary>
        private void StartProbeFitThread()
        {
            if (this.probeFitThreadRunning)
            {
                return;
            }

            this.probeFitThread = new Thread(this.ProbeFitThread);
            this.probeFitThread.Name = "OaeProbeFit";
            this.probeFitThread.Priority = ThreadPriority.Normal;
            this.probeFitThread.Start();
            this.probeFitThreadRunning = true;
        }

        /// <summary>
        /// Stop thread
        /// </summary>
        private void StopProbeFitThread()
        {
            this.requestProbeFitThreadStop = true;
            while (this.probeFitThreadRunning)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Check probe fit status
        /// </summary>
        /// <param name="level">Probe fit stimulus level</param>
        /// <param name="measurement">Measurement output on DAC</param>
        /// <param name="volume">Calculated ear canal volume</param>
        /// <returns>ProbeFitStatus</returns>
        private ProbeFitStatus CheckProbeFit(ref double level, ref double measurement, ref double volume)
        {
            ProbeFitStatus probeFitStatus = ProbeFitStatus.NoAdmittanceResponse;
            probeFitStatus = (ProbeFitStatus)this.UsbLiteDevice.IHSOtoProbeFit(ref level, ref measurement, ref volume);
            
            OdsTrace.Instance.WriteVerbose(string.Format("USBLite: CheckProbeFit(..) status={0} level={1} measurement={2} volume={3}",
                probeFitStatus, level, measurement, volume));

            return probeFitStatus;
        }

        /// <summary>
        /// Probe fit thread
        /// </summary>
        private void ProbeFitThread()
        {
            int status = 0;
            double level = 85;
            double measurement = 0;
            double volume = 0;
            bool useExistingCurve = false;   // Used for frequent probe fits during TE measurements
            ProbeFitStatus probeFitStatus = ProbeFitStatus.NoAdmittanceResponse;

            while (!this.requestProbeFitThreadStop)
            {
                try
                {
                    if (this.probeFitState == ProbeFitState.NotRunning)
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    // With useExistingCurve false, starting goes straight to Measuring without a
                    // device start call.
                    if (this.probeFitState == ProbeFitState.Starting)
                    {
                        if (useExistingCurve)
                        {
                            status = this.UsbLiteDevice.IHSOtoProbeFitStart(ref level, ref measurement, ref volume);
                            OdsTrace.Instance.WriteVerbose(string.Format("USBLite: ProbeFitThread - IHSOtoProbeFitStart() retval={0} level={1} measurement={2} volume={3}", status, level, measurement, volume));
                        }

                        this.probeFitState = ProbeFitState.Measuring;
                    }

                    // Each cycle runs one probe fit and publishes a fresh meatal curve, about
                    // every 100 ms plus the call time.
                    while (this.probeFitState == ProbeFitState.Measuring)
                    {
                        if (useExistingCurve)
                        {
                            status = this.UsbLiteDevice.IHSOtoProbeFitRead(ref level, ref measurement, ref volume);
                            probeFitStatus = (ProbeFitStatus)status;
                        }
                        else
                        {
                            probeFitStatus = CheckProbeFit(ref level, ref measurement, ref volume);
                            UpdateLiveMeatalResponseDuringProbeFit(probeFitStatus, level, volume, 85, false);
                            if (MeatalResponseChanged != null)
                            {
                                MeatalResponseChanged(this, new EventArgs<MeatalResponse>(liveMeatalResponse));
                            }
                        }
                        Thread.Sleep(100);
                    }

                    if (this.probeFitState == ProbeFitState.Stop)
                    {
                        this.probeFitState = ProbeFitState.Stopping;
                        if (useExistingCurve)
                        {
                            status = this.UsbLiteDevice.IHSOtoProbeFitFinish();
                            OdsTrace.Instance.WriteVerbose(string.Format("USBLite: ProbeFitThread - IHSOtoProbeFitFinish() retval={0}", status));
                        }
                    }

                    // NotRunning is what the DP start thread waits for before measuring.
                    this.probeFitState = ProbeFitState.NotRunning;
                }
                catch (Exception E)
                {
                    OdsTrace.Instance.WriteError(string.Format("USBLite: OaeDpStartMeasurementThread() Exception during probe fit caught: {0}", E.Message));
                    if (this.UnhandledExceptionOccured != null)
                    {
                        this.UnhandledExceptionOccured(this, new EventArgs<Exception>(E));
                    }
                }
            }

            this.requestProbeFitThreadStop = false;
            this.probeFitThreadRunning = false;
        }

        /// <summary>
        /// Update meatal response during probe fit measurement
        /// </summary>
        /// <param name="status">Probe fit status</param>
        /// <param name="probeFitLevel">Probe fit level</param>
        /// <param name="volume">Earcanal volume</param>
        /// <param name="meatalResponseStimulusLevel">Meatal response stimulus level</param>
        /// <param name="initialCurve">True if curve is initial, false if it is final (after measurement)</param>
        private void UpdateLiveMeatalResponseDuringProbeFit(ProbeFitStatus status, double probeFitLevel, double volume, double meatalResponseStimulusLevel, bool initialCurve)
        {
            TeTimeSpectrum timeSpectrum = new TeTimeSpectrum();
            MeatalFrequencySpectrum frequencySpectrum = new MeatalFrequencySpectrum();
            this.UsbLiteDevice.IHSOtoLastMeatalResponse(timeSpectrum, frequencySpectrum);

            for (int i = 0; i < 256; i++)
            {
                if (initialCurve)
                {
                    this.liveMeatalResponse.TimeSpectrum[i] = timeSpectrum[i];
                    this.liveMeatalResponse.FrequencySpectrum[i] = frequencySpectrum[i];

                    // A new initial curve marks the final curve as NaN, so a final curve from an
                    // earlier run is not shown with it.
                    this.liveMeatalResponse.TimeSpectrumEndLive[i] = double.NaN;
                    this.liveMeatalResponse.FrequencySpectrumEndLive[i] = double.NaN;
                }
                else
                {
                    this.liveMeatalResponse.TimeSpectrumEndLive[i] = timeSpectrum[i];
                    this.liveMeatalResponse.FrequencySpectrumEndLive[i] = frequencySpectrum[i];
                }
            }

            // Status, volume and levels are overwritten on every call, initial or final.
            this.liveMeatalResponse.ProbeFitStatus = status;
            this.liveMeatalResponse.EarCanalVolume = volume;
            this.liveMeatalResponse.ProbeFitLevel = probeFitLevel;
            this.liveMeatalResponse.Stimuluslevel = meatalResponseStimulusLevel;
        }

        /// <summary>
        /// Returns the meatal response measurement result
        /// </summary>
        /// <returns>The live meatal response</returns>
        public MeatalResponse GetLiveMeatalResponse()
        {
            return this.liveMeatalResponse;
        }

        /// <summary>
        /// Returns the meatal response measurement result
        /// </summary>
        /// <returns>The live meatal response</returns>
        public MeatalResponse GetMeasurementMeatalResponse()
        {
            return this.liveMeatalResponse;
        }

        /// <summary>
        /// Copy content from the second half of live meatal response to the first half
        /// </summary>
        private void CopyEndMeatalResponseToInitial()
        {
            // Only the initial half is overwritten, and the EndLive arrays keep their values until
            // the next final curve.
            Array.Copy(liveMeatalResponse.TimeSpectrumEndLive, liveMeatalResponse.TimeSpectrum, liveMeatalResponse.TimeSpectrum.Length);
            Array.Copy(liveMeatalResponse.FrequencySpectrumEndLive, liveMeatalResponse.FrequencySpectrum, liveMeatalResponse.FrequencySpectrum.Length);
        }

        /// <summary>
        /// Update live meatal response. This method is used during TE measurements
        /// </summary>
        /// <param name="initialCurve">True if curve is initial, false if it is final</param>
        private void UpdateLiveMeatalResponseDuringTe(bool initialCurve)
        {
            TeTimeSpectrum timeSpectrum = new TeTimeSpectrum();
            MeatalFrequencySpectrum frequencySpectrum = new MeatalFrequencySpectrum();
            this.liveMeatalResponse.ProbeFitStatus = ProbeFitStatus.Ok;
            this.liveMeatalResponse.ProbeFitLevel = this.liveTeSeOaeData.MeasurementSetup.StimulusLevel;
            this.liveMeatalResponse.Stimuluslevel = this.liveTeSeOaeData.MeasurementSetup.StimulusLevel;
            this.UsbLiteDevice.IHSOtoTEMeatalResponse(timeSpectrum, frequencySpectrum);
            int startIndex = 0;
            double startValue = 0;
            double stopValue = 0;
            int stopIndex = 0;
            // The largest and smallest of the first 40 time samples are located to find the
            // polarity of the response.
            for (int i = 0; i < 40; i++)
            {
                if (timeSpectrum[i] > stopValue)
                {
                    stopValue = timeSpectrum[i];
                    stopIndex = i;
                }

                if (timeSpectrum[i] < startValue)
                {
                    startValue = timeSpectrum[i];
                    startIndex = i;
                }
            }

            int factor = 0;

            // When the positive peak comes before the negative one the curve is inverted, so the
            // stored curve always has the negative extreme first. Ties, such as both at index 0,
            // keep the sign.
            if (stopIndex < startIndex)
            {
                factor = -1;
            }
            else
            {
                factor = 1;
            }

            for (int i = 0; i < 256; i++)
            {
                if (initialCurve)
                {
                    this.liveMeatalResponse.TimeSpectrum[i] = factor * timeSpectrum[i];
                    this.liveMeatalResponse.FrequencySpectrum[i] = frequencySpectrum[i];
                    // An initial curve also seeds the EndLive arrays, so both halves show the same
                    // curve until a final one arrives.
                    Array.Copy(this.liveMeatalResponse.TimeSpectrum, this.liveMeatalResponse.TimeSpectrumEndLive, this.liveMeatalResponse.TimeSpectrumEndLive.Length);
                    Array.Copy(this.liveMeatalResponse.FrequencySpectrum, this.liveMeatalResponse.FrequencySpectrumEndLive, this.liveMeatalResponse.FrequencySpectrumEndLive.Length);
                }
                else
                {
                    this.liveMeatalResponse.TimeSpectrumEndLive[i] = factor * timeSpectrum[i];
                    this.liveMeatalResponse.FrequencySpectrumEndLive[i] = frequencySpectrum[i];
                }
            }
        }

        /// <summary>
        /// Event for live DP curve changes
        /// </summary>
        public event EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>> LiveDpCurveChanged;

        /// <summary>
        /// Gets current live dp curve containing all retrieved points
        /// </summary>
        /// <returns>DpCurve</returns>
        public DpCurve GetDpCurve()
        {
            return this.liveDpCurve;
        }

        /// <summary>
        /// Estimate dp progress
        /// </summary>
        /// <returns>Progress in percent</returns>
        private int EstimateDpProgress()
        {
            // Each point with a positive F2 level contributes its fraction of blocks done, or 1 if
            // it passed while ResponseAutoStop is on. Points never measured contribute 0. Example:
            // 4 points and 2 blocks contributing 1, 0.5, 1 and 0 give 62%.
            double pp, ppSum;
            int nPassed = 0;

            ppSum = 0.0;
            for (int i = 0; i < this.liveDpCurve.DpPoints.Count; i++)
            {
                pp = 0;
                if (0 < this.liveDpCurve.DpPoints[i].F2Level)
                {
                    if (this.liveDpCurve.DpPoints[i].DpPointResult == DpPointResult.Passed && this.liveDpCurve.MeasurementSetup.ResponseAutoStop)
                    {
                        pp = 1;
                        nPassed++;
                    }
                    else
                    {
                        pp = (this.sweepInfo.SweepCountBlock[i].CurrentBlock + 1) / (double)this.liveDpCurve.MeasurementSetup.Blocks;
                    }
                }

                ppSum += pp;
            }

            ppSum /= this.liveDpCurve.DpPoints.Count;

            DpGramMeasurementSetup dpGramSetup = this.liveDpCurve.MeasurementSetup as DpGramMeasurementSetup;
            if (dpGramSetup != null && dpGramSetup.StopWhenPassed)
            {
                int percentPassedAllFrequencies = dpGramSetup.PercentPassedAllFrequencies;
                // The > 0 test also excludes the -99 "disabled" setting.
                if (percentPassedAllFrequencies > 0)
                {
                    // With StopWhenPassed the share of the required passed points can lead the
                    // block-based estimate. Example: 20 points at 80% need 16, so 8 passed gives
                    // 0.5.
                    double percentProgress = nPassed / ((double)this.liveDpCurve.DpPoints.Count * percentPassedAllFrequencies / 100);
                    if (percentProgress > ppSum)
                    {
                        ppSum = percentProgress;
                    }
                }
            }

            return (int)(100 * ppSum);
        }

        /// <summary>
        /// Update live dp curve with newly measured data
        /// </summary>
        /// <param name="spectrum">Latest spectrum measured by the device</param>
        /// <param name="dpResult">Latest results data measured by the device</param>
        /// <param name="targetIndex">The index where data is to be stored in the dp gram - normally the same as the sourceIndex but can be different if the pointAutoStop is used</param>
        /// <param name="sourceIndex">The index supplied by the device</param>
        /// <returns>The status of the measurement</returns>
        internal MeasurementResult UpdateDpGram(DpFrequencySpectrum spectrum, DpResult dpResult, int targetIndex, int sourceIndex)
        {
            BriteMex.Plugin.Oae.Common.Types.DpPoint dpGramPoint = this.liveDpCurve.DpPoints[targetIndex];
            DpPoint dpResultPoint = dpResult.DpPoints[sourceIndex];
            dpGramPoint.F1Level = dpResultPoint.A1;
            dpGramPoint.F2Level = dpResultPoint.A2;
            dpGramPoint.F1 = dpResultPoint.F1;
            dpGramPoint.F2 = dpResultPoint.F2;
            dpGramPoint.F1Correction = dpResultPoint.C1;
            dpGramPoint.F2Correction = dpResultPoint.C2;
            this.UpdateDpGramPointSubPoint(dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_2F1_F2], dpResultPoint[DpType.Frequency_2F1_F2], spectrum);
            this.UpdateDpGramPointSubPoint(dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_2F2_F1], dpResultPoint[DpType.Frequency_2F2_F1], spectrum);
            this.UpdateDpGramPointSubPoint(dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_3F1_2F2], dpResultPoint[DpType.Frequency_3F1_2F2], spectrum);
            this.UpdateDpGramPointSubPoint(dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_3F2_2F1], dpResultPoint[DpType.Frequency_3F2_2F1], spectrum);
            this.UpdateDpGramPointSubPoint(dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_4F1_3F2], dpResultPoint[DpType.Frequency_4F1_3F2], spectrum);
            this.UpdateDpGramPointSubPoint(dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_4F2_3F1], dpResultPoint[DpType.Frequency_4F2_3F1], spectrum);
            dpGramPoint.DpPointStatus = dpResultPoint.Response ? DpPointStatus.Accepted : DpPointStatus.Rejected;
            dpGramPoint.FrequencySpectrum.StartFrequency = 0;
            // The point itself carries no spectrum. The spectrum is held in liveDpPointSpectra.
            dpGramPoint.FrequencySpectrum.Amplitudes = null;
            dpGramPoint.FrequencySpectrum.Resolution = 0;
            dpGramPoint.FrequencySpectrum.NoOfBins = 0;
            dpGramPoint.NoiseFloor = dpResultPoint.InitialNoise;
            // Time since the previous update is added to the point now reported, and the stamp is
            // reset. Example: polls about 100 ms apart add about 0.1 s each.
            dpGramPoint.PointTime += (Environment.TickCount - this.pointTime) / 1000.0;
            this.pointTime = Environment.TickCount;
            dpGramPoint.DpPointResult = this.EvaluateAcceptanceCriteriaPoint(dpGramPoint);
            // Runs after the point evaluation because it may turn a non-passed point into
            // PassedWithNoise.
            this.CalculateSweepCounts(dpResult.DpPointIndex, dpGramPoint, dpResultPoint);

            // Evaluate overall result
            this.liveDpCurve.DpResult = this.EvaluateAcceptanceCriteriaOverall();
            return this.liveDpCurve.DpResult;
        }

        /// <summary>
        /// Calculates the number of accepted and refected sweeps based on information collected from the DpResult supplied from the device and
        /// additional data collected internal. The total sweep count indicates the sweeps actually performed by the device. When the retry setting is activated and
        /// noise data is recorded or the sweepCount is less than the expected count due to the point AutoStop being activated this method adjust the
        /// sweep count to include faked sweeps that does not originate from the device. This is stored as counts in a return DP curve point but the DP amplitude is not
        /// updated with the added sweeps - it is only updated when new data is retrieved from the device.
        /// </summary>
        /// <param name="pointIndex">The index in the DP curve for the point</param>
        /// <param name="dpGramPoint">The DP gram point to update</param>
        /// <param name="dpResultPoint">The DP result point supplied by the device</param>
        private void CalculateSweepCounts(int pointIndex, BriteMex.Plugin.Oae.Common.Types.DpPoint dpGramPoint, DpPoint dpResultPoint)
        {
            // The device reports cumulative accepted and rejected counts for the point. They are
            // stored per block so that the count for the current block can be taken as the
            // difference from the previous block.
            int i = this.sweepInfo.SweepCountBlock[pointIndex].CurrentBlock;
            this.sweepInfo.SweepCountBlock[pointIndex][i].Accepted = dpResultPoint.AcceptedSweepCount;
            this.sweepInfo.SweepCountBlock[pointIndex][i].Rejected = dpResultPoint.RejectedSweepcount;
            if (i == 0)
            {
                this.sweepInfo.SweepCountBlock[pointIndex].AcceptedSweepsInThisBlock = dpResultPoint.AcceptedSweepCount;
            }
            else
            {
                this.sweepInfo.SweepCountBlock[pointIndex].AcceptedSweepsInThisBlock = dpResultPoint.AcceptedSweepCount - this.sweepInfo.SweepCountBlock[pointIndex][i - 1].Accepted;
            }

            if (i == 0)
            {
                // SweepsMarkedAsRejectedDueToRetry is the rejected count the device already had
                // when the point was resumed. It is subtracted so rejects from before the pause
                // are not charged to this block.
                this.sweepInfo.SweepCountBlock[pointIndex].RejectedSweepsInThisBlock = dpResultPoint.RejectedSweepcount - this.sweepInfo.SweepCountBlock[pointIndex].SweepsMarkedAsRejectedDueToRetry;
            }
            else
            {
                this.sweepInfo.SweepCountBlock[pointIndex].RejectedSweepsInThisBlock = dpResultPoint.RejectedSweepcount - this.sweepInfo.SweepCountBlock[pointIndex][i - 1].Rejected - this.sweepInfo.SweepCountBlock[pointIndex].SweepsMarkedAsRejectedDueToRetry;
            }

            // A block counts as noisy-but-complete when it got exactly SweepsPerBlock accepted
            // sweeps and exactly SweepsPerBlock * Retry rejected ones, the device flags noisy
            // data, and the point has not passed. Example: SweepsPerBlock 8 and Retry 2 mean 8
            // accepted and 16 rejected in the block.
            if (this.sweepInfo.SweepCountBlock[pointIndex].AcceptedSweepsInThisBlock == this.liveDpCurve.MeasurementSetup.SweepsPerBlock
                && this.sweepInfo.SweepCountBlock[pointIndex].RejectedSweepsInThisBlock == (this.liveDpCurve.MeasurementSetup.SweepsPerBlock * this.liveDpCurve.MeasurementSetup.Retry)
                && dpResultPoint.NoisyData && dpGramPoint.DpPointResult != DpPointResult.Passed)
            {
                // Each call where all four conditions hold moves another SweepsPerBlock sweeps
                // from accepted to rejected in the reported counts. The DP amplitude itself is not
                // changed.
                this.sweepInfo.SweepCountBlock[pointIndex].RejectedSweepsMarkedAsAccepted = this.sweepInfo.SweepCountBlock[pointIndex].RejectedSweepsMarkedAsAccepted + this.liveDpCurve.MeasurementSetup.SweepsPerBlock;
                // This overrides the result EvaluateAcceptanceCriteriaPoint just set.
                // PassedWithNoise is counted as neither passed nor failed by the overall
                // evaluation.
                dpGramPoint.DpPointResult = DpPointResult.PassedWithNoise;
            }

            // Reported counts are the device counts shifted by the transferred sweeps. Example:
            // device 8 accepted / 16 rejected with 8 transferred is reported as 0 / 24.
            dpGramPoint.AcceptedSweeps = dpResultPoint.AcceptedSweepCount - this.sweepInfo.SweepCountBlock[pointIndex].RejectedSweepsMarkedAsAccepted;
            dpGramPoint.RejectedSweeps = dpResultPoint.RejectedSweepcount + this.sweepInfo.SweepCountBlock[pointIndex].RejectedSweepsMarkedAsAccepted;
        }

        /// <summary>
        /// Updates a live dp point with newly received data
        /// </summary>
        /// <param name="dataSubPoint">The target to store data in</param>
        /// <param name="deviceSubPoint">The new data to be stored</param>
        /// <param name="spectrum">The spectrum data that is stored adjacent to the point data</param>
        private void UpdateDpGramPointSubPoint(BriteMex.Plugin.Oae.Common.Types.DpSubPoint dataSubPoint, DpSubPoint deviceSubPoint, DpFrequencySpectrum spectrum)
        {
            dataSubPoint.Dp = deviceSubPoint.Dp;
            dataSubPoint.Freq = deviceSubPoint.Freq;
            dataSubPoint.Bin = deviceSubPoint.Bin;
            dataSubPoint.Noise = deviceSubPoint.Noise;
            dataSubPoint.NoiseStdDeviation = deviceSubPoint.NoiseStdDeviation;
            dataSubPoint.Snr = deviceSubPoint.Snr;

            // NearBins gets the 7 bins below and the 7 bins above Bin, with Bin itself skipped.
            // Example: Bin 100 fills slots 0-6 with bins 93-99 and slots 7-13 with bins 101-107.
            int j = dataSubPoint.Bin - 7;
            for (int i = 0; i < 14; i++)
            {
                if (j == dataSubPoint.Bin)
                {
                    j++;
                }

                // Index 0 is treated like a negative index or one past the end and stored as NaN.
                // Example: Bin 3 gives NaN in slots 0-4 (j = -4..0), bins 1 and 2 in slots 5-6,
                // then bins 4-10.
                if (0 < j && j < spectrum.values.Length)
                {
                    dataSubPoint.NearBins[i] = spectrum[j];
                }
                else
                {
                    dataSubPoint.NearBins[i] = double.NaN;
                }

                j++;
            }
        }

        /// <summary>
        /// Gets a single measurement point frequency spectrum containing result for one test frequency.
        /// </summary>
        /// <param name="pointIndex">Index of the test frequency to retrieve data for.</param>
        /// <returns>FrequencySpectrum for the specified test frequency.</returns>
        public FrequencySpectrum GetDpPointSpectrum(int pointIndex)
        {
            return this.liveDpPointSpectra[pointIndex];
        }

        /// <summary>
        /// Populates the frequency data storage array with the data measures by the device. 
        /// </summary>
        /// <param name="spectrum">The array to be populated</param>
        /// <param name="dpResult">The last dp result retrieved from the device</param>
        /// <param name="pointIndex">The index in the target (the DP curve) to populate</param>
        private void UpdateDpPointSpectrum(DpFrequencySpectrum spectrum, DpResult dpResult, int pointIndex)
        {
            this.liveDpPointSpectra[pointIndex] = CreateFrequencySpectrum(spectrum, dpResult);
        }

        /// <summary>
        /// Creates a frequency spectrum that covers the range from the lower to the upper test frequency.
        /// </summary>
        /// <param name="sourceSpectrum">The source spectrum containing the amplitudes and the frequency data as supplied by the device.</param>
        /// <param name="dpResult">The dp result holding the current point</param>
        /// <returns>The frequency spectrum around the current point</returns>
        internal static FrequencySpectrum CreateFrequencySpectrum(DpFrequencySpectrum sourceSpectrum, DpResult dpResult)
        {
            // The window spans from the 2F1-F2 frequency to the 2F2-F1 frequency, widened on each
            // side by 40% of the half-span. Example: 1000 Hz and 3000 Hz give centre 2000, start
            // 600 and end 3400. That is bins 61 to 348, so 288 bins at multiplier 1, with
            // StartFrequency 595.703125 Hz.
            double lowerFrequency = dpResult.DpPoints[dpResult.DpPointIndex][DpType.Frequency_2F1_F2].Freq;
            double upperFrequency = dpResult.DpPoints[dpResult.DpPointIndex][DpType.Frequency_2F2_F1].Freq;
            double centerFrequency = (upperFrequency + lowerFrequency) / 2.0;
            double adjustment = upperFrequency + 0.4 * (upperFrequency - centerFrequency);
            double start = lowerFrequency + 0.4 * (lowerFrequency - centerFrequency);
            const double FFT_BIN_DISTANCE = 9.765625;

            // make sure spectrum covers binning frequency 
            start = Math.Max(0, start);

            // compute lower and upper index in frequency bin list 
            int startIndex = (int)(start / FFT_BIN_DISTANCE);
            int stopIndex = (int)(adjustment / FFT_BIN_DISTANCE);

            startIndex = Math.Max(startIndex, 0);
            // Index 2048 is also the limit CalculateTargetBin reads against, so any stopIndex
            // beyond it is cut here.
            int upperIndex = Math.Min(stopIndex, 2048);
            // Neighbouring source bins are merged so the result never has more than 512 bins.
            // Example: bins 40 to 1187 span 1148 bins, which gives multiplier 3 and 383 output
            // bins, each 29.296875 Hz wide.
            int resolutionMultiplier = (int)Math.Ceiling((upperIndex - startIndex + 1) / 512.0);

            // Ceiling division keeps a final, partial group, so the last output bin may draw on
            // fewer source bins than the multiplier.
            int noOfBins = (int)Math.Ceiling((upperIndex - startIndex + 1) / (double)resolutionMultiplier);
            FrequencySpectrum targetSpectrum = new FrequencySpectrum();
            targetSpectrum.Amplitudes = new double[noOfBins];
            int targetIndex = startIndex;
            for (int i = 0; i < noOfBins; i++)
            {
                targetSpectrum.Amplitudes[i] = CalculateTargetBin(sourceSpectrum, targetIndex, resolutionMultiplier);
                targetIndex += resolutionMultiplier;
            }

            targetSpectrum.NoOfBins = noOfBins;
            targetSpectrum.StartFrequency = startIndex * FFT_BIN_DISTANCE;
            targetSpectrum.Resolution = FFT_BIN_DISTANCE * resolutionMultiplier;
            return targetSpectrum;
        }

        /// <summary>
        /// Calculates the target bin - some data is calculated as the maximum value
        /// </summary>
        /// <param name="sourceSpectrum">The spectrum containing data</param>
        /// <param name="sourceIndex">The index in the spectrum to use</param>
        /// <param name="resolutionMultiplier">The number of bins adjacent to the source index to use</param>
        /// <returns>The maximum data in the summarized data set.</returns>
        private static double CalculateTargetBin(DpFrequencySpectrum sourceSpectrum, int sourceIndex, int resolutionMultiplier)
        {
            // Each output bin is the maximum of up to resolutionMultiplier source bins, so merged
            // peaks keep their height. Reading stops at index 2048. If sourceIndex already starts
            // there, double.MinValue is returned.
            double maximumValue = double.MinValue;
            for (int i = 0; i < resolutionMultiplier && sourceIndex < 2048; i++)
            {
                maximumValue = Math.Max(maximumValue, sourceSpectrum[sourceIndex++]);
            }

            return maximumValue;
        }

        /// <summary>
        /// Evaluates if the acceptance criteria for the DP curve matches the user defined settings.
        /// </summary>
        /// <param name="dpGramPoint">Point with data</param>
        /// <returns>The result of the point evaluation</returns>
        private DpPointResult EvaluateAcceptanceCriteriaPoint(BriteMex.Plugin.Oae.Common.Types.DpPoint dpGramPoint)
        {
            // return acceptence criteria only if any acceptence criteria is set.
            if (this.liveDpCurve.MeasurementSetup.AbsoluteDpAmplitude == -99
                && this.liveDpCurve.MeasurementSetup.SNRatio == -99
                && this.liveDpCurve.MeasurementSetup.SNRatioStdDev == -99)
            {
                // -99 disables a criterion. With all three disabled the point is marked Aborted,
                // which the overall evaluation treats as undecided.
                return DpPointResult.Aborted;
            }

            // All three criteria are judged on the 2F1-F2 product only.
            if (this.liveDpCurve.MeasurementSetup.AbsoluteDpAmplitude != -99 && dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_2F1_F2].Dp < this.liveDpCurve.MeasurementSetup.AbsoluteDpAmplitude)
            {
                return DpPointResult.NotPassed;
            }

            if (this.liveDpCurve.MeasurementSetup.SNRatio != -99 && dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_2F1_F2].Snr < this.liveDpCurve.MeasurementSetup.SNRatio)
            {
                return DpPointResult.NotPassed;
            }

            // The DP level must reach the noise plus SNRatioStdDev standard deviations. Example:
            // noise -10 dB, deviation 2 dB and factor 2 require at least -6 dB.
            if (this.liveDpCurve.MeasurementSetup.SNRatioStdDev != -99 && dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_2F1_F2].Dp < (dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_2F1_F2].Noise + (this.liveDpCurve.MeasurementSetup.SNRatioStdDev) * (dpGramPoint[BriteMex.Plugin.Oae.Common.Types.DpType.Frequency_2F1_F2].NoiseStdDeviation)))
            {
                return DpPointResult.NotPassed;
            }

            return DpPointResult.Passed;
        }

        /// <summary>
        /// Evaluates if overall acceptance criteria for the DP curve matches the user defined settings.
        /// All frequencies must pass may be overruled by setting "all frequencies must pass" to -99 in which case the "pass in each octave" comes into play
        /// </summary>
        /// <returns>MeasurementResult - status of the measurement</returns>
        private MeasurementResult EvaluateAcceptanceCriteriaOverall()
        {
            // Anything other than Passed or NotPassed is tallied as missing, including
            // PassedWithNoise and Aborted.
            int noOfPassedPointsUsed = 0;
            int noOfFailedPointsUsed = 0;
            int noOfMissingPointsREsult = 0;
            MeasurementResult measurementResult = MeasurementResult.NoResponse;
            foreach (var point in this.liveDpCurve.DpPoints)
            {
                if (point.DpPointResult == DpPointResult.Passed)
                {
                    noOfPassedPointsUsed++;
                }
                else if (point.DpPointResult == DpPointResult.NotPassed)
                {
                    noOfFailedPointsUsed++;
                }
                else
                {
                    noOfMissingPointsREsult++;
                }
            }

            // Without any decided point neither octave nor overall criteria are applied.
            if (noOfPassedPointsUsed + noOfFailedPointsUsed == 0)
            {
                return MeasurementResult.NoResponse;
            }

            // if overall frequency acceptance criteria are not met we are finalized, no need to check further
            DpGramMeasurementSetup dpGramSetup = this.liveDpCurve.MeasurementSetup as DpGramMeasurementSetup;
            if (dpGramSetup != null)
            {
                // -99 disables the all-frequencies criterion, in which case measurementResult
                // stays NoResponse unless the octave criterion applies.
                if (dpGramSetup.PercentPassedAllFrequencies != -99)
                {
                    measurementResult = this.EvaluateAcceptanceCriteriaOverallAllFrequencies(noOfPassedPointsUsed, noOfFailedPointsUsed, dpGramSetup.PercentPassedAllFrequencies);
                }
            }

            // if all frequencies fail we are finalized
            if (measurementResult == MeasurementResult.Fail)
            {
                return MeasurementResult.Fail;
            }

            // check "all frequencies in each octave" acceptance criteria
            if (dpGramSetup != null)
            {
                // When the octave criterion is enabled its result replaces a Pass or NoResponse
                // from the all-frequencies check. Only a Fail from that check is kept.
                if (dpGramSetup.PercentPassedEachOctave != -99)
                {
                    return this.EvaluateAcceptanceCriteriaOverallEachOctave(dpGramSetup.PointsPerOctave, dpGramSetup.PercentPassedEachOctave);
                }
            }

            return measurementResult;
        }

        /// <summary>
        /// This acceptance criteria is used to test each octave - ref: WHO standard
        /// </summary>
        /// <param name="pointsPerOctaveSetting">Points per octave setting</param>
        /// <param name="percentPassedEachOctaveSetting">Percentage of points that must pass in each octave</param>
        /// <returns>Fail if any octave does not pass, otherwise Pass</returns>
        private MeasurementResult EvaluateAcceptanceCriteriaOverallEachOctave(PointsPerOctave pointsPerOctaveSetting, int percentPassedEachOctaveSetting)
        {
            // Check each octave. ref: WHO standard
            int effectiveOctaveSize = this.GetPointsPerOctave(pointsPerOctaveSetting);
            // Points are grouped in curve order into blocks of the configured points per octave,
            // and every block must reach the percentage on its own.
            int noOfPointsInOctave = 0;
            int noOfPointsInOctaveTestedPassedResult = 0;
            int noOfPointsInOctaveTestedFailedResult = 0;

            for (int i = 0; i < this.liveDpCurve.DpPoints.Count; i++)
            {
                BriteMex.Plugin.Oae.Common.Types.DpPoint dpGramPoint = this.liveDpCurve.DpPoints[i];

                // Points per octave can be 3 and 10 and the number of points might not be selectable with the points per octave.
                // The N last points combines the rest off the points at the end
                if (noOfPointsInOctave == 0 && i > this.liveDpCurve.DpPoints.Count - effectiveOctaveSize)
                {
                    // When fewer than a full octave of points remains at the start of a block, the
                    // final block shrinks to the rest. Example: 10 points at 3 per octave give
                    // blocks 0-2, 3-5, 6-8 and a single-point block 9. 11 points give a final
                    // block 9-10. 9 points give three full blocks.
                    effectiveOctaveSize = this.liveDpCurve.DpPoints.Count - i;
                }

                noOfPointsInOctave++;
                if (dpGramPoint.DpPointResult == DpPointResult.Passed)
                {
                    noOfPointsInOctaveTestedPassedResult++;
                }

                if (dpGramPoint.DpPointResult == DpPointResult.NotPassed)
                {
                    noOfPointsInOctaveTestedFailedResult++;
                }

                // Only Passed counts toward the percentage. NotPassed, PassedWithNoise and
                // unmeasured points all count against it. Example at 65%: a block of 3 needs 2
                // passed (66.7%), and a single-point final block fails on one non-passed point.
                if (noOfPointsInOctave == effectiveOctaveSize)
                {
                    // if not enough points have passed in one octave we are finalized, no need to check further
                    if ((noOfPointsInOctaveTestedPassedResult * 100.0 / effectiveOctaveSize) < percentPassedEachOctaveSetting)
                    {
                        // The first failing block decides the result, and later blocks are not
                        // examined.
                        return MeasurementResult.Fail;
                    }

                    noOfPointsInOctave = 0;
                    noOfPointsInOctaveTestedPassedResult = 0;
                    noOfPointsInOctaveTestedFailedResult = 0;
                }
            }

            // Pass needs every block, including a shortened final one, to reach the percentage.
            return MeasurementResult.Pass;
        }

        /// <summary>
        /// This acceptance criteria is used to test all frequencies together
        /// </summary>
        /// <param name="acceptedPoints">Number of passed points</param>
        /// <param name="rejectedPoints">Number of failed points</param>
        /// <param name="percentPassedAllFrequenciesSetting">Percentage of all points that must pass</param>
        /// <returns>Pass, Fail or NoResponse if still undecided</returns>
        private MeasurementResult EvaluateAcceptanceCriteriaOverallAllFrequencies(int acceptedPoints, int rejectedPoints, int percentPassedAllFrequenciesSetting)
        {
            // Percentages are taken over all points in the curve, including those not yet
            // measured, so the result stays NoResponse until enough points are decided either way.
            if (acceptedPoints * 100.0 / this.liveDpCurve.DpPoints.Count >= percentPassedAllFrequenciesSetting)
            {
                return MeasurementResult.Pass;
            }
            else if (rejectedPoints * 100.0 / this.liveDpCurve.DpPoints.Count > 100 - percentPassedAllFrequenciesSetting)
            {
                // Fail means the target can no longer be reached. Example: 20 points at 80% pass
                // with 16 passed and fail once 5 have failed (25% > 20%).
                return MeasurementResult.Fail;
            }
            else
            {
                return MeasurementResult.NoResponse;
            }
        }

        /// <summary>
        /// NUnit creates the fixture through the parameterless constructor, so this test sets up
        /// the handler itself.
        /// </summary>
        [Test]
        public void TestOverallEvaluation()
        {
            MeasurementResult measurementResult = MeasurementResult.NoResponse;

            DpGramMeasurementSetup dpGramMeasurementSetup = new DpGramMeasurementSetup();
            // InitializeDpCurve reads the serial number and calibration date from the handler, so
            // one must exist.
            this.usbLiteDeviceHandler = new UsbLiteDeviceHandler(true);
            dpGramMeasurementSetup.F2F1Ratio = 1.22;
            dpGramMeasurementSetup.Blocks = 2;
            dpGramMeasurementSetup.SweepsPerBlock = 8;
            dpGramMeasurementSetup.Sweeps = 16;
            dpGramMeasurementSetup.LowerFrequency = overallLowerFrequency;
            dpGramMeasurementSetup.UpperFrequency = 8000.0;
            dpGramMeasurementSetup.PointsPerOctave = PointsPerOctave.Fr_3;
            dpGramMeasurementSetup.SweepDirection = SweepDirection.HighToLow;
            dpGramMeasurementSetup.AbsoluteDpAmplitude = 6;
            dpGramMeasurementSetup.SNRatio = -99;
            dpGramMeasurementSetup.SNRatioStdDev = -99;

            // Acceptance criteria
            dpGramMeasurementSetup.PercentPassedAllFrequencies = -99;
            // At 65% a three-point octave needs two passed points.
            dpGramMeasurementSetup.PercentPassedEachOctave = 65; 

            // Point counts come from the real setup code, so the rejected indices follow
            // FrequencyCalculator's layout for each range.
            DpSetUpShort dpSetup = this.GetDpGramSetup(dpGramMeasurementSetup);
            this.InitializeDpCurve(dpGramMeasurementSetup, dpSetup.noOfFrequencies);

            // Test acceptance critera "percent passed each octave" with 65% per octave
            for (int i = 0; i < dpSetup.noOfFrequencies; i++)
            {
                this.liveDpCurve.DpPoints[i].DpPointResult = DpPointResult.Passed;
            }

            // reject points
            this.liveDpCurve.DpPoints[8].DpPointResult = DpPointResult.NotPassed;
            this.liveDpCurve.DpPoints[9].DpPointResult = DpPointResult.NotPassed;
            this.liveDpCurve.DpPoints[12].DpPointResult = DpPointResult.NotPassed;
            measurementResult = this.EvaluateAcceptanceCriteriaOverall();
            Assert.AreEqual(MeasurementResult.Fail, measurementResult, "Overall evaluation of each octave failed. One frequency in the last octave is rejected.");


            // Test acceptance critera "percent passed each octave" with 65% per octave
            dpGramMeasurementSetup.LowerFrequency = overallLowerFrequency;
            dpGramMeasurementSetup.UpperFrequency = 7000.0;
            dpSetup = this.GetDpGramSetup(dpGramMeasurementSetup);
            this.InitializeDpCurve(dpGramMeasurementSetup, dpSetup.noOfFrequencies);

            // Pass all points
            for (int i = 0; i < dpSetup.noOfFrequencies; i++)
            {
                this.liveDpCurve.DpPoints[i].DpPointResult = DpPointResult.Passed;
            }

            this.liveDpCurve.DpPoints[11].DpPointResult = DpPointResult.NotPassed;
            measurementResult = this.EvaluateAcceptanceCriteriaOverall();
            Assert.AreEqual(MeasurementResult.Pass, measurementResult, "Overall evaluation of each octave failed when frequency count per octave is multiplum of frequency count.");

            this.usbLiteDeviceHandler.Dispose();
        }

        #endregion

        /// <summary>
        /// Start a separate thread for the measurment
        /// </summary>
        private void StartDpMeasurementDataThread()
        {
            if (this.dpMeasurementDataThreadRunning)
            {
                return;
            }

            this.dpMeasurementDataThread = new Thread(this.OaeDpMeasurementDataThread);
            this.dpMeasurementDataThread.Name = "OaeDpMeasurementData";
            this.dpMeasurementDataThread.Priority = ThreadPriority.Normal;
            this.dpMeasurementDataThread.Start();
            this.dpMeasurementDataThreadRunning = true;
        }

        /// <summary>
        /// Stop dp measurement thread
        /// </summary>
        private void StopDpMeasurementThread()
        {
            this.requestDpMeasurementDataThreadStop = true;
            while (this.dpMeasurementDataThreadRunning)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Thread method for dp measurement
        /// </summary>
        private void OaeDpMeasurementDataThread()
        {
            int status = 0;
            int acceptedSweeps = -1;
            int rejectedSweeps = -1;

            while (!this.requestDpMeasurementDataThreadStop)
            {
                try
                {
                    if (this.MeasurementState == MeasurementState.Measuring && this.activeMeasurementType == ActiveMeasurementType.Dp)
                    {
                        DpResult dpResult = new DpResult();
                        // After a resume the device is asked once to retest the point last
                        // reported before the pause.
                        if (this.nextPointIndex != -1)
                        {
                            OdsTrace.Instance.WriteVerbose(string.Format("USBLite: Resume measurement at index: {0}", this.nextPointIndex));
                            this.UsbLiteDevice.IHSOtoDPReTestRequest(this.nextPointIndex, 1, 1);
                        }

                        OdsTrace.Instance.WriteVerbose("USBLite: Requesting results... ");
                        status = this.UsbLiteDevice.IHSOtoDpTestResults(dpResult, -1);
                        // The state is traced only when a count changes, which keeps the 100 ms
                        // polling from filling the log.
                        if (acceptedSweeps != dpResult.DpPoints[dpResult.DpPointIndex].AcceptedSweepCount || rejectedSweeps != dpResult.DpPoints[dpResult.DpPointIndex].RejectedSweepcount)
                        {
                            OdsTrace.Instance.WriteVerbose(string.Format("USBLite: Current index retval: {0,4} index: {1,2} status: {2} accepted: {3} rejected: {4} noisy: {5}",
                                status.ToString(),
                                dpResult.DpPointIndex.ToString(),
                                dpResult.DpStatus.ToString(),
                                dpResult.DpPoints[dpResult.DpPointIndex].AcceptedSweepCount,
                                dpResult.DpPoints[dpResult.DpPointIndex].RejectedSweepcount,
                                dpResult.DpPoints[dpResult.DpPointIndex].NoisyData.ToString()));
                        }

                        acceptedSweeps = dpResult.DpPoints[dpResult.DpPointIndex].AcceptedSweepCount;
                        rejectedSweeps = dpResult.DpPoints[dpResult.DpPointIndex].RejectedSweepcount;

                        // The rejected count read right after the retest request becomes the
                        // baseline for that point, and any earlier noise transfer is reset.
                        // nextPointIndex is then cleared so the retest is sent only once.
                        if (this.nextPointIndex != -1)
                        {
                            this.sweepInfo.SweepCountBlock[dpResult.DpPointIndex].SweepsMarkedAsRejectedDueToRetry = dpResult.DpPoints[dpResult.DpPointIndex].RejectedSweepcount;
                            this.sweepInfo.SweepCountBlock[dpResult.DpPointIndex].RejectedSweepsMarkedAsAccepted = 0;
                            this.nextPointIndex = -1;
                        }

                        if (dpResult.DpStatus == DpStatus.Acquirinq || dpResult.DpStatus == DpStatus.StoppedSuccess)
                        {
                            // A point whose F1 is still zero is taken as not yet measured and is
                            // skipped.
                            if (dpResult.DpPoints.Length == 0 || (dpResult.DpPoints[dpResult.DpPointIndex].F1 != 0))
                            {
                                OdsTrace.Instance.WriteVerbose("DpPoint data: " + dpResult.DpPoints[dpResult.DpPointIndex].ToStringDetailed());
                                OdsTrace.Instance.WriteVerbose(string.Format("{0,18} ", DpType.Frequency_2F1_F2.ToString()) + dpResult.DpPoints[dpResult.DpPointIndex][DpType.Frequency_2F1_F2].ToStringDetailed());
                                // On a single-point remeasure the device setup holds only that
                                // point, so its data is written to the curve at singlePointIndex.
                                // Otherwise device and curve indices coincide.
                                int i = this.singlePointIndex == -1 ? dpResult.DpPointIndex : this.singlePointIndex;

                                if (dpResult.DpPoints[dpResult.DpPointIndex].AcceptedSweepCount > 0)
                                {
                                    // SweepsPerBlock is set it will not ne 0
                                    this.sweepInfo.SweepCountBlock[dpResult.DpPointIndex].CurrentBlock = (dpResult.DpPoints[dpResult.DpPointIndex].AcceptedSweepCount - 1) / this.liveDpCurve.MeasurementSetup.SweepsPerBlock;
                                }

                                DpFrequencySpectrum dpFrequencySpectrum = new DpFrequencySpectrum();
                                this.UsbLiteDevice.IHSOtoDpFrequencySpectrum(dpResult.DpPointIndex, dpFrequencySpectrum);
                                // The spectrum is stored before UpdateDpGram so the
                                // LiveDpCurveChanged event below already carries it.
                                this.UpdateDpPointSpectrum(dpFrequencySpectrum, dpResult, i);
                                this.liveDpCurve.DpResult = this.UpdateDpGram(dpFrequencySpectrum, dpResult, i, dpResult.DpPointIndex);
                                // Remembered for ResumeMeasurement, which restarts at this point.
                                this.previousPointIndex = dpResult.DpPointIndex;
                                if (this.LiveDpCurveChanged != null)
                                {
                                    this.LiveDpCurveChanged(this, new EventArgs<DpCurve, FrequencySpectrum, int>(this.liveDpCurve, this.liveDpPointSpectra[i], i));
                                }

                                DpGramMeasurementSetup dpGramSetup = this.liveDpCurve.MeasurementSetup as DpGramMeasurementSetup;
                                if (dpGramSetup != null)
                                {
                                    // Pass stops the measurement only with StopWhenPassed, and
                                    // Fail only with StopWhenNoChanceToPass. The DP I/O setups
                                    // never stop early here.
                                    if (this.liveDpCurve.DpResult == MeasurementResult.Pass && dpGramSetup.StopWhenPassed
                                        || this.liveDpCurve.DpResult == MeasurementResult.Fail && dpGramSetup.StopWhenNoChanceToPass)
                                    {
                                        this.EndMeasurement(MeasurementStatus.AcceptanceCriteriaFulfilled);
                                    }
                                }
                            }
                        }

                        if (dpResult.DpStatus == DpStatus.StoppedFail)
                        {
                            OdsTrace.Instance.WriteVerbose("USBLite: Measurement stopped by device status=" + dpResult.DpStatus.ToString());
                            this.EndMeasurement(MeasurementStatus.Error);
                        }

                        if (dpResult.DpStatus == DpStatus.StoppedSuccess)
                        {
                            OdsTrace.Instance.WriteVerbose("USBLite: Measurement stopped by device status=" + dpResult.DpStatus.ToString());
                            // If the acceptance check above already ended the measurement, this
                            // second call finds Idle or Stopping and returns without raising
                            // MeasurementEnded again.
                            this.EndMeasurement(MeasurementStatus.Completed);
                        }

                        this.progress.Update(this.EstimateDpProgress());
                        // The pause is skipped once the measurement has ended, so the loop falls
                        // straight back to its idle branch.
                        if (this.MeasurementState == MeasurementState.Measuring && this.activeMeasurementType == ActiveMeasurementType.Dp)
                        {
                            Thread.Sleep(100);
                        }
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
                catch (Exception E)
                {
                    if (this.UnhandledExceptionOccured != null)
                    {
                        this.UnhandledExceptionOccured(this, new EventArgs<Exception>(E));
                    }

                    // An exception in the data loop ends the measurement as an error, unlike the
                    // start threads, which only report it.
                    this.EndMeasurement(MeasurementStatus.Error);
                    OdsTrace.Instance.TraceException(E);
                }
            }

            // The request flag is cleared on exit so that a later Start can launch a fresh thread.
            this.requestDpMeasurementDataThreadStop = false;
            this.dpMeasurementDataThreadRunning = false;
        }

        /// <summary>
        /// Event for live te/se data changes
        /// </summary>
        public event EventHandler<EventArgs<TeSeOaeData, OaeDataType>> LiveTeSeDataChanged;

        /// <summary>
        /// Gets current live te/se data containing all retrieved result
        /// </summary>
        /// <returns>SeOaeData</returns>
        public TeSeOaeData GetTeSeData()
        {
            return this.liveTeSeOaeData;
        }

        /// <summary>
        /// Update the TeSe data with new measured data
        /// </summary>
        /// <param name="teResult">Measurement data</param>
        private void UpdateTeSeData(TeResult teResult)
        {
            OdsTrace.Instance.WriteVerbose("USBLiteDeviceControl: UpdateTeSeData() - Update live TeSe data with new measurement data: " + teResult.ToStringDetailed());
            // The live TE/SE data refers to the same meatal response object that the probe fit and
            // TE updates write to.
            liveTeSeOaeData.MeatalResponse = liveMeatalResponse;
            this.SetBuffer(this.liveTeSeOaeData.BufferA, teResult.Buffer1);
            this.SetBuffer(this.liveTeSeOaeData.BufferB, teResult.Buffer2);
            this.SetBuffer(this.liveTeSeOaeData.NoiseSpectrum, teResult.Noise);
            this.SetBuffer(this.liveTeSeOaeData.SignalSpectrum, teResult.Signal);

            // Averaging works nn unmodified data (as returned by the device) but the usage may be obsolete
            bool averaging = true;

            if (!averaging && this.liveTeSeOaeData.AcceptedSweeps != teResult.AcceptedSweepCnt)
            {
                Array.Copy(this.averageNoiseSpectrum.Add(teResult.Noise.Data), this.liveTeSeOaeData.NoiseSpectrum, this.liveTeSeOaeData.NoiseSpectrum.Length);
                Array.Copy(this.averageSignalSpectrum.Add(teResult.Signal.Data), this.liveTeSeOaeData.SignalSpectrum, this.liveTeSeOaeData.SignalSpectrum.Length);
            }

            // Fixup and averaging is applied when data is to be shown on screen
            if (averaging)
            {
                this.FixupSignals(this.liveTeSeOaeData);
            }

            this.liveTeSeOaeData.StartFrequency = 0;
            this.liveTeSeOaeData.TimeResolution = 25; // timing is in microseconds - based on 40 kHz
            this.liveTeSeOaeData.FrequencyResolution = 39.0625; // frequency resultion is given by the 512 point "fft" (acutally a WOLA transform)
            this.liveTeSeOaeData.AcceptedSweeps = teResult.AcceptedSweepCnt;
            this.liveTeSeOaeData.RejectedSweeps = teResult.RejectedSweepCnt;

            if (this.liveTeSeOaeData.MeasurementSetup is TeMeasurementSetup)
            {
                // The band arrays have six entries, five bands followed by the overall range, so
                // correlations[0..4] fill the bands and correlations[5] is the overall value.
                double[] correlations = MathUtil.GetBandCorrelations(teResult.Buffer1.values, teResult.Buffer2.values, 25.0, bandLowerFrequencies, bandUpperFrequencies, false, 1.0, 81, null, null);
                for (var i = 0; i < 5; i++)
                {
                    // The correlations must be written back before the band statistics below read
                    // RespCC.
                    teResult.TeBand[i].RespCC = correlations[i];
                }

                teResult.CrossCorrelation = correlations[5];

                if (averaging)
                {
                    this.UpdateFixedBandStatistics(liveTeSeOaeData, TeSeBand.f1kHz, teResult.TeBand[0]);
                    this.UpdateFixedBandStatistics(liveTeSeOaeData, TeSeBand.f1_5kHz, teResult.TeBand[1]);
                    this.UpdateFixedBandStatistics(liveTeSeOaeData, TeSeBand.f2kHz, teResult.TeBand[2]);
                    this.UpdateFixedBandStatistics(liveTeSeOaeData, TeSeBand.f3kHz, teResult.TeBand[3]);
                    this.UpdateFixedBandStatistics(liveTeSeOaeData, TeSeBand.f4kHz, teResult.TeBand[4]);
                    UpdateFixedOverallStatistics(liveTeSeOaeData, teResult);
                }
                else
                {
                    this.UpdateBandStatistics(this.liveTeSeOaeData.Statistics[TeSeBand.f1kHz], teResult.TeBand[0]);
                    this.UpdateBandStatistics(this.liveTeSeOaeData.Statistics[TeSeBand.f1_5kHz], teResult.TeBand[1]);
                    this.UpdateBandStatistics(this.liveTeSeOaeData.Statistics[TeSeBand.f2kHz], teResult.TeBand[2]);
                    this.UpdateBandStatistics(this.liveTeSeOaeData.Statistics[TeSeBand.f3kHz], teResult.TeBand[3]);
                    this.UpdateBandStatistics(this.liveTeSeOaeData.Statistics[TeSeBand.f4kHz], teResult.TeBand[4]);
                    this.liveTeSeOaeData.Statistics[TeSeBand.Overall].Correlation = teResult.CrossCorrelation;
                    this.liveTeSeOaeData.Statistics[TeSeBand.Overall].EmissionStrength = teResult.RespEnergy;
                    this.liveTeSeOaeData.Statistics[TeSeBand.Overall].SNRatio = teResult.RespEnergy - teResult.NoiseEnergy;
                }

                // Only TE is judged against acceptance criteria. SE keeps the NoResponse set at
                // initialisation.
                AcceptanceCriteriaResult result = this.EvaluateTeAcceptanceCriteriaOverall((TeMeasurementSetup)this.liveTeSeOaeData.MeasurementSetup);
                liveTeSeOaeData.TeSeResult = result == AcceptanceCriteriaResult.Passed ? MeasurementResult.Pass : (result == AcceptanceCriteriaResult.Failed ? MeasurementResult.Fail : MeasurementResult.NoResponse);
            }

            // The cast happens before the division, so Time is whole seconds truncated. Example:
            // 12345 ms gives 12.
            this.liveTeSeOaeData.Time = (int)(Environment.TickCount - this.measurementTimeStart) / 1000;
        }

        /// <summary>
        /// Calculate statics on averaged data - at the moment it is simply treated as clear text but in the future it may calculate response based on accepted references
        /// </summary>
        /// <param name="liveTeSeOaeData">Data set with averaged SNR data</param>
        /// <param name="teResult">The last result</param>
        private void UpdateFixedOverallStatistics(TeSeOaeData liveTeSeOaeData, TeResult teResult)
        {
            int startIndexPoint = this.IndexOfFrequency(overallLowerFrequency);
            int stopIndexPoint = this.IndexOfFrequency(overallUpperFrequency);
            double sumSignalStrength = EnergyAverage(liveTeSeOaeData.SignalSpectrum, startIndexPoint, stopIndexPoint);
            double sumNoiseStrength = EnergyAverage(liveTeSeOaeData.NoiseSpectrum, startIndexPoint, stopIndexPoint);
            // Levels are summed in linear energy and converted back to dB, and SNR is signal dB
            // minus noise dB. An empty bin range sums to 0, which Math.Log10 turns into -Infinity.
            liveTeSeOaeData.Statistics[TeSeBand.Overall].EmissionStrength = this.ToSpectrum(sumSignalStrength);
            liveTeSeOaeData.Statistics[TeSeBand.Overall].SNRatio = liveTeSeOaeData.Statistics[TeSeBand.Overall].EmissionStrength - this.ToSpectrum(sumNoiseStrength);

            // does no ave running averages either - show result for product type and source (ref: current setup)
            liveTeSeOaeData.Statistics[TeSeBand.Overall].Correlation = teResult.CrossCorrelation;
            liveTeSeOaeData.Statistics[TeSeBand.Overall].Frequency = double.NaN;
        }

        /// <summary>
        /// Calculate statics on averaged data - at the moment it is simply treated as clear text but in the future it may calculate response based on accepted references
        /// </summary>
        /// <param name="liveTeSeOaeData">Data set with averaged SNR data</param>
        /// <param name="bandId">Band idemtidy</param>
        /// <param name="teResultBand">The band of the last result</param>
        private void UpdateFixedBandStatistics(TeSeOaeData liveTeSeOaeData, TeSeBand bandId, TeBandType teResultBand)
        {
            int startIndexPoint = this.IndexOfFrequency(teResultBand.StartFreq);
            int stopIndexPoint = this.IndexOfFrequency(teResultBand.EndFreq);
            double sumSignalStrength = EnergyAverage(liveTeSeOaeData.SignalSpectrum, startIndexPoint, stopIndexPoint);
            double sumNoiseStrength = EnergyAverage(liveTeSeOaeData.NoiseSpectrum, startIndexPoint, stopIndexPoint);
            liveTeSeOaeData.Statistics[bandId].EmissionStrength = this.ToSpectrum(sumSignalStrength);
            liveTeSeOaeData.Statistics[bandId].SNRatio = liveTeSeOaeData.Statistics[bandId].EmissionStrength - this.ToSpectrum(sumNoiseStrength);

            // does no ave running averages either - show result per product (ref: current setup)
            liveTeSeOaeData.Statistics[bandId].Correlation = teResultBand.RespCC;
            liveTeSeOaeData.Statistics[bandId].Frequency = teResultBand.CenterFrequency;
        }

        /// <summary>
        /// Energy of a dB-scale spectrum range
        /// </summary>
        /// <param name="spectrum">SNR spectrum in dB scale</param>
        /// <param name="startIx">First index in array</param>
        /// <param name="endIx">index after the final index - spectrum.length for no extra restriction</param>
        /// <returns>Spectrum energy sum in linear scale</returns>
        private double EnergyAverage(double[] spectrum, int startIx, int endIx)
        {
            return EnergySum(spectrum, startIx, endIx);
        }

        /// <summary>
        /// Energy sum in linear scale
        /// </summary>
        /// <param name="spectrum">SNR spectrum in dB scale</param>
        /// <param name="startIx">First index in array</param>
        /// <param name="endIx">index after the final index - spectrum.length for no extra restriction</param>
        /// <returns>Spectrum sum in linear scale</returns>
        private double EnergySum(double[] spectrum, int startIx, int endIx)
        {
            double sum = 0;
            // endIx is exclusive, so the range covers startIx to endIx - 1.
            for (int i = startIx; i < endIx; i++)
            {
                sum = sum + this.ToEnergy(spectrum[i]);
            }
            return sum;
        }

        /// <summary>
        /// Calculates the index of the bin corresponding to the supplied frequency
        /// </summary>
        /// <param name="frequency">The target frequency</param>
        /// <returns>The index of the spectrum bin to use</returns>
        private int IndexOfFrequency(double frequency)
        {
            // Truncates to the bin containing the frequency. Example: 500 Hz gives bin 12 and 5500
            // Hz gives bin 140.
            return (int)(frequency / 39.0625);
        }

        /// <summary>
        /// Averages the noise and makes sure that negative SNR values are replaced by zero
        /// </summary>
        /// <param name="liveTeSeOaeData">Data set to fix up</param>
        private void FixupSignals(TeSeOaeData liveTeSeOaeData)
        {
            // The noise is smoothed before the floor is applied, so the signal is compared with
            // the smoothed noise. Both arrays are changed in place after SetBuffer filled them.
            this.SpectrumAverage(liveTeSeOaeData.NoiseSpectrum, 2);
            // Raising the signal to at least the noise keeps the displayed SNR at 0 dB or above.
            this.RemoveNegativeSNR(liveTeSeOaeData.SignalSpectrum, liveTeSeOaeData.NoiseSpectrum);
        }

        /// <summary>
        /// Makes sure that negative SNR values are replaced by zero
        /// </summary>
        /// <param name="signal">Signal as recorded by device after averaging and offset removing</param>
        /// <param name="noise">Noise as recorded by device after averaging and offset removing</param>
        private void RemoveNegativeSNR(double[] signal, double[] noise)
        {
            for (int i = 0; i < signal.Length; i++)
            {
                signal[i] = Math.Max(signal[i], noise[i]); // remove values below zero
            }
        }

        /// <summary>
        /// Averages a spectrum (in decibel) - using the fact that adding decibels and halving is identical
        /// to averaging neighbor values in energy using an FIR filter with the values 1/2^(1/2*a) 1/2^(1/2*a) 1/2^(2/2*a) 1/2^(2/2*a) 1/2^(1/2*a) 1/2^(1/2*a)
        /// a = 1 therefore gives a simple average, a = 2 gives a 3 taps moving average with weights 1, 2 and 1 and so on.
        /// </summary>
        /// <param name="spectrum">The spectrum to be averages</param>
        /// <param name="noOfSidePins">Defines the span of the moving average -</param>
        private void SpectrumAverage(double[] spectrum, int noOfSidePins)
        {
            double[] energy = new double[spectrum.Length];
            double[] averagedEnergy;

            for (int i = 0; i < spectrum.Length; i++)
            {
                energy[i] = this.ToEnergy(spectrum[i]);
            }

            averagedEnergy = this.AverageEnergy(energy, noOfSidePins);

            for (int i = 0; i < spectrum.Length; i++)
            {
                spectrum[i] = this.ToSpectrum(averagedEnergy[i]);
            }
        }

        /// <summary>
        /// Moving average on in linear scale
        /// </summary>
        /// <param name="energy">The spectrum interpreted as energy on a linear scale, not Db</param>
        /// <param name="noOfSidePins">The number of side pins - 1 is a 3 tap average, 2 is a 5 tap average ...</param>
        /// <returns>Moving average spectrum with edge corrections</returns>
        private double[] AverageEnergy(double[] energy, int noOfSidePins)
        {
            double[] averagedSpectrum = new double[energy.Length];
            // The running sum is seeded with bins 0 to noOfSidePins-1. The first loop step adds
            // bin noOfSidePins to complete the window for i = 0.
            double sum = this.Sum(energy, 0, noOfSidePins);

            for (int i = 0; i < energy.Length; i++)
            {
                int ia = i - noOfSidePins - 1; // way to low
                int ib = i + noOfSidePins;  // way to high
                if (ia >= 0)
                {
                    sum = sum - energy[ia];
                }

                if (ib < energy.Length)
                {
                    sum = sum + energy[ib];
                }

                // Each output is the plain mean of the energies from i-noOfSidePins to
                // i+noOfSidePins, clipped at the ends. Example with 2 side bins and 10 values: i =
                // 0 averages bins 0-2 (n = 3), i = 3 averages bins 1-5 (n = 5) and i = 9 averages
                // bins 7-9 (n = 3).
                int n = Math.Min(energy.Length - 1, ib) - Math.Max(-1, ia);
                averagedSpectrum[i] = sum / n;
            }

            return averagedSpectrum;
        }

        /// <summary>
        /// Calculate sum of an specified area of the spectrum array
        /// </summary>
        /// <param name="energy">The values to sum</param>
        /// <param name="startIx">First index in array</param>
        /// <param name="endIx">index after final wanted index in array - use spectrum length to average whole spectrum</param>
        /// <returns>the sum</returns>
        private double Sum(double[] energy, int startIx, int endIx)
        {
            double sum = 0;
            // The loop always starts at 0. The only caller passes startIx 0.
            for (int i = 0; i < endIx; i++)
            {
                sum = sum + energy[i];
            }
            return sum;
        }

        /// <summary>
        /// Converts an energy value from Decibel to energy
        /// </summary>
        /// <param name="dbValue">The value in a Decibel scale</param>
        /// <returns>The value in a energy scale, ie energy raised to the power of 10 the value in Decibel divided by 10.</returns>
        private double ToEnergy(double dbValue)
        {
            // Example: 10 dB gives 10 and 0 dB gives 1.
            return Math.Pow(10, dbValue / 10);
        }

        /// <summary>
        /// Converts an energy value to decibel
        /// </summary>
        /// <param name="energy">The value in an energy scale</param>
        /// <returns>The value in decibel - 10 times the log base 10 of the supplied value.</returns>
        private double ToSpectrum(double energy)
        {
            // Example: an energy of 2 gives about 3.01 dB. An energy of 0 gives -Infinity.
            return 10 * Math.Log10(energy);
        }

        /// <summary>
        /// Report data to a UI supporting buffer
        /// </summary>
        /// <param name="destination">The buffer to report to</param>
        /// <param name="source">Source data</param>
        private void SetBuffer(double[] destination, TeFrequencySpectrum source)
        {
            // At most 512 values are copied and any longer tail of the destination is zeroed.
            // Example: a 600-slot buffer gets 512 values and 88 zeros.
            int i = Math.Min(destination.Length, 512);
            Array.Clear(destination, i, destination.Length - i);
            for (int a = 0; a < i; a++)
            {
                destination[a] = source[a];
            }
        }

        /// <summary>
        /// Report data to a UI supporting buffer
        /// </summary>
        /// <param name="destination">The buffer to report to</param>
        /// <param name="source">Source data</param>
        private void SetBuffer(double[] destination, TeTimeSpectrum source)
        {
            // The time buffer takes at most 1024 values, with the same zeroing of any longer tail.
            int i = Math.Min(destination.Length, 1024);
            Array.Clear(destination, i, destination.Length - i);
            for (int a = 0; a < i; a++)
            {
                destination[a] = source[a];
            }
        }

        /// <summary>
        /// Report TE statistics for at specific test frequency
        /// </summary>
        /// <param name="bandStatistics">The target to be updated</param>
        /// <param name="teBand">The device spectum to get data from</param>
        private void UpdateBandStatistics(TeSeBandStatistics bandStatistics, TeBandType teBand)
        {
            bandStatistics.Frequency = teBand.CenterFrequency;
            bandStatistics.Correlation = teBand.RespCC;
            bandStatistics.EmissionStrength = teBand.RespEnergy;
            bandStatistics.SNRatio = teBand.RespEnergy - teBand.NoiseEnergy;
        }

        /// <summary>
        /// Traces the meatal response and the TE/SE signal and noise spectra
        /// </summary>
        /// <param name="teResult">The result to trace</param>
        private void TraceTeSeResult(TeResult teResult)
        {
            StringBuilder timeSpectrum = new StringBuilder("meatalTimeSpectrum        : ");
            StringBuilder timeSpectrumEndLive = new StringBuilder("meatalTimeSpectrum EndLive: ");

            int i = 0;
            for (; i < 256; i++)
            {
                timeSpectrum.Append(this.liveMeatalResponse.TimeSpectrum[i].ToString("F1"));
                timeSpectrum.Append("; ");
                timeSpectrumEndLive.Append(this.liveMeatalResponse.TimeSpectrumEndLive[i].ToString("F1"));
                timeSpectrumEndLive.Append("; ");
            }

            OdsTrace.Instance.WriteVerbose(timeSpectrum.ToString());
            OdsTrace.Instance.WriteVerbose(timeSpectrumEndLive.ToString());

            StringBuilder signal = new StringBuilder("Signal : ");
            StringBuilder noise = new StringBuilder("Noise: ");
            i = 0;
            for (; i < 512; i++)
            {
                signal.Append(teResult.Signal[i].ToString("F1"));
                signal.Append("; ");
                noise.Append(teResult.Noise[i].ToString("F1"));
                noise.Append("; ");
            }

            OdsTrace.Instance.WriteVerbose(signal.ToString());
            OdsTrace.Instance.WriteVerbose(noise.ToString());
        }

        /// <summary>
        /// Evaluates if the acceptance criteria for the TE measurement matches the user defined settings.
        /// </summary>
        /// <param name="teMeasurementSetup">Satndard TE measurement setup</param>
        /// <returns>The combined result of all bands</returns>
        private AcceptanceCriteriaResult EvaluateTeAcceptanceCriteriaOverall(TeMeasurementSetup teMeasurementSetup)
        {
            // Each band result is also stored in its statistics before being folded into the
            // overall result.
            AcceptanceCriteriaResult teAcceptanceCriteriaSpectres = AcceptanceCriteriaResult.NotEvaluated;
            AcceptanceCriteriaResult singleResult = this.liveTeSeOaeData.Statistics[TeSeBand.f1kHz].Accepted = this.EvaluateTeAcceptanceCriteriaBand(teMeasurementSetup.AcceptanceCriteria.Band1000, TeSeBand.f1kHz);
            teAcceptanceCriteriaSpectres = this.NewOverallResult(singleResult, teAcceptanceCriteriaSpectres);

            singleResult = this.liveTeSeOaeData.Statistics[TeSeBand.f1_5kHz].Accepted = this.EvaluateTeAcceptanceCriteriaBand(teMeasurementSetup.AcceptanceCriteria.Band1500, TeSeBand.f1_5kHz);
            teAcceptanceCriteriaSpectres = this.NewOverallResult(singleResult, teAcceptanceCriteriaSpectres);

            singleResult = this.liveTeSeOaeData.Statistics[TeSeBand.f2kHz].Accepted = this.EvaluateTeAcceptanceCriteriaBand(teMeasurementSetup.AcceptanceCriteria.Band2000, TeSeBand.f2kHz);
            teAcceptanceCriteriaSpectres = this.NewOverallResult(singleResult, teAcceptanceCriteriaSpectres);

            singleResult = this.liveTeSeOaeData.Statistics[TeSeBand.f3kHz].Accepted = this.EvaluateTeAcceptanceCriteriaBand(teMeasurementSetup.AcceptanceCriteria.Band3000, TeSeBand.f3kHz);
            teAcceptanceCriteriaSpectres = this.NewOverallResult(singleResult, teAcceptanceCriteriaSpectres);

            singleResult = this.liveTeSeOaeData.Statistics[TeSeBand.f4kHz].Accepted = this.EvaluateTeAcceptanceCriteriaBand(teMeasurementSetup.AcceptanceCriteria.Band4000, TeSeBand.f4kHz);
            teAcceptanceCriteriaSpectres = this.NewOverallResult(singleResult, teAcceptanceCriteriaSpectres);

            this.liveTeSeOaeData.Statistics[TeSeBand.Overall].Accepted = teAcceptanceCriteriaSpectres;
            return teAcceptanceCriteriaSpectres;
        }

        /// <summary>
        /// Evaluates overall acceptance criteria for the TE measurement, this is done after each measured band - every evaluated band must match the user defined criteria
        /// </summary>
        /// <param name="bandResult">The result of the criteria from a band, is it accepted, not accepted or unknown</param>
        /// <param name="overallResult">The result so far, is it accepted, not accepted or unknown</param>
        /// <returns>result of the combined evaluations</returns>
        private AcceptanceCriteriaResult NewOverallResult(AcceptanceCriteriaResult bandResult, AcceptanceCriteriaResult overallResult)
        {
            // Folding rules: NotEvaluated takes the band result, Passed holds unless a band fails,
            // and Failed always sticks. Example: NotEvaluated, Passed, NotEvaluated, Failed,
            // Passed ends Failed. Unselected bands never spoil a pass.
            if (overallResult == AcceptanceCriteriaResult.Failed)
            {
                return AcceptanceCriteriaResult.Failed;
            }
            else if (overallResult == AcceptanceCriteriaResult.Passed)
            {
                if (bandResult == AcceptanceCriteriaResult.Failed)
                {
                    return AcceptanceCriteriaResult.Failed;
                }
                else
                {
                    return AcceptanceCriteriaResult.Passed;
                }
            }
            else if (overallResult == AcceptanceCriteriaResult.NotEvaluated)
            {
                return bandResult;
            }
            else
            {
                return AcceptanceCriteriaResult.NotEvaluated;
            }
        }

        /// <summary>
        /// Evaluates if the acceptance criteria for the TE per band measurement matches the user defined settings.
        /// </summary>
        /// <param name="acceptanceCriteriaBand">Settings for the evaluated frequency band</param>
        /// <param name="band">Frequency band</param>
        /// <returns>AcceptanceCriteriaResult - result of the evaluation</returns>
        private AcceptanceCriteriaResult EvaluateTeAcceptanceCriteriaBand(TeAcceptanceCriteriaPerBand acceptanceCriteriaBand, TeSeBand band)
        {
            if (acceptanceCriteriaBand.Selected)
            {
                // Correlation is a fraction compared against a percentage, and both conditions are
                // needed. Example: 0.72 meets a 70% minimum.
                if (this.liveTeSeOaeData.Statistics[band].Correlation * 100 >= acceptanceCriteriaBand.MinimumCrossCorrelation
                    && this.liveTeSeOaeData.Statistics[band].SNRatio >= acceptanceCriteriaBand.SNRatio)
                {
                    return AcceptanceCriteriaResult.Passed;
                }

                return AcceptanceCriteriaResult.Failed;
            }

            return AcceptanceCriteriaResult.NotEvaluated;
        }

        /// <summary>
        /// Start te/se reading thread
        /// </summary>
        private void StartTeMeasurementDataThread()
        {
            if (this.teMeasurementDataThreadRunning)
            {
                return;
            }

            this.teMeasurementDataThread = new Thread(this.OaeTeSeMeasurementDataThread);
            this.teMeasurementDataThread.Name = "OaeTeMeasurementData";
            this.teMeasurementDataThread.Priority = ThreadPriority.Normal;
            this.teMeasurementDataThread.Start();
            this.teMeasurementDataThreadRunning = true;
        }

        /// <summary>
        /// Stop te thread
        /// </summary>
        private void StopTeMeasurementThread()
        {
            this.requestTeSeMeasurementDataThreadStop = true;
            while (this.teMeasurementDataThreadRunning)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Thread method for te/se measurement
        /// </summary>
        private void OaeTeSeMeasurementDataThread()
        {
            while (!this.requestTeSeMeasurementDataThreadStop)
            {
                try
                {
                    if (this.MeasurementState == MeasurementState.Measuring && this.activeMeasurementType == ActiveMeasurementType.TeSe)
                    {
                        TeResult teResult = new TeResult();

                        OdsTrace.Instance.WriteVerbose("USBLite: Requesting TE results... ");
                        // This counter drives the first-sample test below and is reset by
                        // StartTeSeMeasurement.
                        this.UsbLiteDevice.IHSOtoTETestResults(teResult);
                        this.teStartMeasurementSample++;

                        OdsTrace.Instance.WriteVerbose(string.Format("TEResult: Status:{0} Sweeps Accepted={1} Rejected={2}", teResult.TeStatus.ToString(), teResult.AcceptedSweepCnt, teResult.RejectedSweepCnt));

                        // After an error the status is neither Aquiring nor Finished, so no data
                        // is processed.
                        if (teResult.TeStatus == TeStatus.Error)
                        {
                            OdsTrace.Instance.WriteVerbose(string.Format("USBLite: An error occured in the device, status={0}", teResult.TeStatus));
                            this.EndMeasurement(MeasurementStatus.Error);
                        }

                        if (teResult.TeStatus == TeStatus.Aquiring || teResult.TeStatus == TeStatus.Finished)
                        {
                            string str = teResult.ToStringDetailed();

                            // Only for chirp stimulus it takes a long time to grab new values and this should not be done when TE measurement ends
                            if (teResult.TeStatus == TeStatus.Aquiring && this.liveTeSeOaeData.MeasurementSetup is TeMeasurementSetup && ((TeMeasurementSetup)liveTeSeOaeData.MeasurementSetup).StimulusType == StimulusType.Tone)
                            {
                                // Only tone TE reads the meatal curve during measurement. The
                                // first result seeds the initial curve and later ones the final
                                // curve.
                                this.UpdateLiveMeatalResponseDuringTe(this.teStartMeasurementSample == 1);
                            }

                            this.TraceTeSeResult(teResult);
                            this.UpdateTeSeData(teResult);
                            if (this.LiveTeSeDataChanged != null)
                            {
                                this.LiveTeSeDataChanged(this, new EventArgs<TeSeOaeData, OaeDataType>(liveTeSeOaeData, this.GetDataType()));
                            }

                            // Check for te stop acceptance criteria
                            if (teResult.TeStatus == TeStatus.Aquiring)
                            {
                                // The checks run in this order and the first one that holds ends
                                // the measurement. The continue skips the progress update and the
                                // refresh pause.
                                if (this.liveTeSeOaeData.MeasurementSetup is TeMeasurementSetup && this.liveTeSeOaeData.TeSeResult == MeasurementResult.Pass
                                    && ((TeMeasurementSetup)this.liveTeSeOaeData.MeasurementSetup).AcceptanceCriteria.StopWhenAccepted)
                                {
                                    this.EndMeasurement(MeasurementStatus.AcceptanceCriteriaFulfilled);
                                    continue;
                                }

                                // Check if the measurement has timed out
                                if (this.liveTeSeOaeData.Time > this.liveTeSeOaeData.MeasurementSetup.Timeout && this.liveTeSeOaeData.MeasurementSetup.TimeoutEnabled)
                                {
                                    this.EndMeasurement(MeasurementStatus.Timeout);
                                    continue;
                                }

                                // Check if stimulus contamination of response is detected
                                if (teResult.MeatalContaminationFlag)
                                {
                                    // The result is marked before EndMeasurement so the probe fit
                                    // there sees MeatalContamination rather than Pass or Fail.
                                    OdsTrace.Instance.WriteVerbose(string.Format("USBLite: The device has detected meatal contamination of the measurement", new object[] { }));
                                    liveTeSeOaeData.TeSeResult = MeasurementResult.MeatalContamination;
                                    this.EndMeasurement(MeasurementStatus.MeatalContaminationError);
                                    continue;
                                }

                                this.progress.Update(this.EstimateTeSeProgress());
                            }
                        }

                        // Update tte soecified interval
                        Thread.Sleep((int)Math.Round(1000.0 / measurementRefreshRate, 0));

                        // Stop measurement if finished
                        if (teResult.TeStatus == TeStatus.Finished)
                        {
                            // The last Finished result has already been processed above, so it
                            // reaches the host before EndMeasurement. The check comes after the
                            // refresh pause of 1000 / rate ms, e.g. 250 ms at rate 4.
                            OdsTrace.Instance.WriteVerbose("USBLite: Measurement stopped by device status=" + teResult.TeStatus.ToString());
                            this.EndMeasurement(MeasurementStatus.Completed);
                        }
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
                catch (Exception E)
                {
                    if (this.UnhandledExceptionOccured != null)
                    {
                        this.UnhandledExceptionOccured(this, new EventArgs<Exception>(E));
                    }

                    this.EndMeasurement(MeasurementStatus.Error);
                    OdsTrace.Instance.TraceException(E);
                }
            }

            this.requestTeSeMeasurementDataThreadStop = false;
            this.teMeasurementDataThreadRunning = false;
        }

        /// <summary>
        /// Estimate te/se progress
        /// </summary>
        /// <returns>progress in percent</returns>
        private int EstimateTeSeProgress()
        {
            double ppSum;
            int nrPointsPassed = 0;
            int nrPasspointswhichcanPass = 0;

            // The base estimate is the share of required accepted sweeps. Example: 300 of 1000
            // gives 0.3.
            ppSum = (double)liveTeSeOaeData.AcceptedSweeps / (double)liveTeSeOaeData.MeasurementSetup.NoOfAcceptedSweeps;

            if (this.liveTeSeOaeData.MeasurementSetup is TeMeasurementSetup && ((TeMeasurementSetup)this.liveTeSeOaeData.MeasurementSetup).AcceptanceCriteria.StopWhenAccepted)
            {
                foreach (var value in Enum.GetValues(typeof(TeSeBand)))
                {
                    TeSeBand teSeBand = (TeSeBand)value;
                    // Only the five bands are counted, and the overall entry is left out.
                    if (teSeBand == TeSeBand.f1kHz || teSeBand == TeSeBand.f1_5kHz || teSeBand == TeSeBand.f2kHz || teSeBand == TeSeBand.f3kHz || teSeBand == TeSeBand.f4kHz)
                    {
                        var result = this.liveTeSeOaeData.Statistics[teSeBand].Accepted;
                        if (result == AcceptanceCriteriaResult.Passed)
                        {
                            nrPointsPassed++;
                        }

                        // Any outcome is better than none
                        if (result != AcceptanceCriteriaResult.NotEvaluated)
                        {
                            nrPasspointswhichcanPass++;
                        }
                    }
                }
            }

            // Faking is allowed if not all points can be used, ppSum should not influenced by unevalute data ...
            if (nrPasspointswhichcanPass > 0 && ((double)nrPointsPassed / (double)nrPasspointswhichcanPass) > ppSum)
            {
                // The band pass ratio replaces the sweep ratio when larger. Example: 2 passed of 3
                // evaluated bands give 66%.
                ppSum = (double)nrPointsPassed / (double)nrPasspointswhichcanPass;
            }

            return (int)(100 * ppSum);
        }

        /// <summary>
        /// Returns info for the instrument
        /// </summary>
        /// <Returns> DeviceInfo </Returns>
        public DeviceInfo GetDeviceInfo()
        {
            DeviceInfo deviceInfo = new DeviceInfo()
            {
                Name = this.UsbLiteDevice.Name,
                DisplayName = this.UsbLiteDevice.Name,
                DeviceType = this.UsbLiteDevice.DeviceType,
                SerialNo = this.usbLiteDeviceHandler.SerialNo.ToString(),
                DeviceCapability = this.GetDeviceCaps(),
                CalibrationDate = this.usbLiteDeviceHandler.GetCalibrationDate(),
                InterfaceDllVersion = this.usbLiteDeviceHandler.DllVersion,
                FirmwareVersion = this.UsbLiteDevice.IHSOtoFirmwareVer(),
                DSPFileVersion = this.UsbLiteDevice.IHSOtoDSPFileVer()
            };
            return deviceInfo;
        }

        /// <summary>
        /// Get device capabilities, this is used to handle emulator, this is either TE or SE or DP. 
        /// </summary>
        /// <returns>DeviceCapability</returns>
        private DeviceCapability GetDeviceCaps()
        {
            // IHSOtoFSet 100, 101 and 102 select OAe, TE and SE, and any other value means DP.
            DeviceCapability deviceCapability = DeviceCapability.DP;
            if (this.UsbLiteDevice.IHSOtoFSet() == 100)
            {
                deviceCapability = DeviceCapability.OAe;
            }
            else if (this.UsbLiteDevice.IHSOtoFSet() == 101)
            {
                deviceCapability = DeviceCapability.TE;
            }
            else if (this.UsbLiteDevice.IHSOtoFSet() == 102)
            {
                deviceCapability = DeviceCapability.SE;
            }

            return deviceCapability;
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.usbLiteDeviceHandler != null)
                    {
                        this.usbLiteDeviceHandler.ConnectionStateChanged -= this.usbLiteDeviceHandler_ConnectionStateChanged;
                    }

                    if (this.progress != null)
                    {
                        this.progress.Dispose();
                    }

                    if (this.dpStartMeasurementThread != null)
                    {
                        // StopDpStartMeasurementThread returns only after the thread has cleared
                        // its running flag. Start threads get 8 s to join, the others 1 s.
                        this.StopDpStartMeasurementThread();
                        if (!this.dpStartMeasurementThread.Join(8000))
                        {
                            this.dpStartMeasurementThread.Abort();
                        }
                    }

                    if (this.dpMeasurementDataThread != null)
                    {
                        this.StopDpMeasurementThread();
                        if (!this.dpMeasurementDataThread.Join(1000))
                        {
                            this.dpMeasurementDataThread.Abort();
                        }
                    }

                    if (this.teStartMeasurementThread != null)
                    {
                        this.StopTeSeStartMeasurement();
                        if (!this.teStartMeasurementThread.Join(8000))
                        {
                            this.teStartMeasurementThread.Abort();
                        }
                    }

                    if (this.teMeasurementDataThread != null)
                    {
                        this.StopTeMeasurementThread();
                        if (!this.teMeasurementDataThread.Join(1000))
                        {
                            this.teMeasurementDataThread.Abort();
                        }
                    }

                    if (this.probeFitThread != null)
                    {
                        this.StopProbeFitThread();
                        if (!this.probeFitThread.Join(1000))
                        {
                            this.probeFitThread.Abort();
                        }
                    }
                }

                // These run whether or not disposing is set, so every loop is asked to stop. Loops
                // that have already exited pass through at once.
                this.StopDpMeasurementThread();
                this.StopDpStartMeasurementThread();
                this.StopTeMeasurementThread();
                this.StopTeSeStartMeasurement();
                this.StopProbeFitThread();
            }

            this.disposed = true;
        }

        #endregion

        /// <summary>
        /// Sweep counts per test frequency
        /// </summary>
        private class SweepInfo
        {
            /// <summary>
            /// Block data for each test frequency
            /// </summary>
            private List<BlockData> sweepCountBlock;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="noOfFrequencies">Number of test frequencies</param>
            /// <param name="noOfBlocks">Number of blocks per test frequency</param>
            public SweepInfo(int noOfFrequencies, int noOfBlocks)
            {
                // One BlockData per test frequency, each holding one SweepCount per block.
                this.sweepCountBlock = new List<BlockData>(noOfFrequencies);
                for (int i = 0; i < noOfFrequencies; i++)
                {
                    this.sweepCountBlock.Add(new BlockData(noOfBlocks));
                }
            }

            /// <summary>
            /// Block data for each test frequency
            /// </summary>
            public List<BlockData> SweepCountBlock
            {
                get
                {
                    return this.sweepCountBlock;
                }
            }
        }

        /// <summary>
        /// Accepted and rejected sweeps of a block
        /// </summary>
        private class SweepCount
        {
            public int Accepted { get; set; }

            public int Rejected { get; set; }
        }

        /// <summary>
        /// Sweep counts for all blocks of a test frequency
        /// </summary>
        private class BlockData
        {
            /// <summary>
            /// Number of blocks
            /// </summary>
            private int noOfBlocks;

            /// <summary>
            /// Sweep counts per block
            /// </summary>
            private List<SweepCount> block;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="noofBlocks">Number of blocks</param>
            public BlockData(int noofBlocks)
            {
                this.block = new List<SweepCount>(noofBlocks);
                for (int i = 0; i < noofBlocks; i++)
                {
                    this.block.Add(new SweepCount());
                }

                this.noOfBlocks = noofBlocks;
            }

            /// <summary>
            /// Gets the sweep count of a block
            /// </summary>
            /// <param name="i">Block index</param>
            /// <returns>Sweep count of the block</returns>
            public SweepCount this[int i]
            {
                get
                {
                    return this.block[i];
                }
            }

            /// <summary>
            /// Zero-based index of the block the device is filling, set from the accepted count in
            /// the DP data thread.
            /// </summary>
            public int CurrentBlock { get; set; }

            public int AcceptedSweepsInThisBlock { get; set; }

            public int RejectedSweepsInThisBlock { get; set; }

            public int RejectedSweepsMarkedAsAccepted { get; set; }

            /// <summary>
            /// Rejected count at the time of a resume, used as the baseline for later blocks.
            /// </summary>
            public int SweepsMarkedAsRejectedDueToRetry { get; set; }
        }
    }
}
