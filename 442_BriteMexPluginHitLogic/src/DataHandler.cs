/*
 * Keeps one HitData object per ear for the measurements this plugin module makes, and moves that
 * data between running tests, queries and the kernel. A test follows a fixed order. BeginTest
 * obtains edit rights through BeginEditing and picks or creates the current measurement. The
 * New...Data methods then append to it. EndTest derives single values and hands a clone of the
 * ear's data to KernelAccess.ChangeData. Shared state is guarded by the static lockHitData, and
 * many queries return clones taken under it. The nested SingleValuePersister derives single values
 * such as the loudest band, SPA averages, knee point and tolerance bounds from the stored curves.
 * The free style lists of both ears are rebuilt from the options, the stored measurements and the
 * control panel setup, and the FreeStyleListChanged and HitDataChanged events report changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.RemHit.Hit200_2;
using BriteMex.Diagnostics;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.SoundCardIO;
using static BriteMex.SoundCardIO.DspLib;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic
{
    /// <summary>
    ///     Responsible for keeping and retrieving data related to HIT measurements. <see cref="HitData" /> objects are stored
    ///     internally, and can be set or fetched using functions provided.
    ///     The functions supplied make use of simple data types, since data <see cref="Action" /> objects internes are returned
    ///     and expected.
    /// </summary>
    public class DataHandler
    {
        #region Logging
        /// <summary>
        /// Puts the class name in front of each message so trace lines from here can be told apart;
        /// only UpdateFreeStyleList uses this helper, while other methods write to the trace
        /// directly.
        /// </summary>
        private static void logVerbose(string message)
        {
            ((TraceBase) OdsTrace.Instance).WriteVerbose("DataHandler." + message);
        }
        #endregion

        #region Private fields and properties

        // We don't want to handle "all hits measured on this box",
        // but only the hits created by this particular plugin module.
        // Thus the creation of a module id:
        private const int ModuleId = 9651;
        /// <summary>
        /// ActionIsOurOwn compares ActionData.DeviceType against this value, together with ModuleId
        /// and the two format numbers, to decide whether a kernel action belongs to this module.
        /// </summary>
        private const short OurPluginId = 5;

        /// <summary>
        /// Format and format extension written into every ActionData built here. ActionIsOurOwn
        /// accepts an action only with exactly this format and an extension not above
        /// CurrentFormatExt, so extension 1 or 2 passes and 3 does not.
        /// </summary>
        private const short CurrentFormat = 200;
        private const short CurrentFormatExt = 2;

        /// <summary>
        /// Per-ear data, created lazily by EnsureDataAllocated and afterwards refreshed in place
        /// with InitializeFrom instead of being swapped, so references obtained through GetHitData
        /// keep pointing at the data in use. Guarded by lockHitData.
        /// </summary>
        private HitData hitDataLeft;
        private HitData hitDataRight;

        /// <summary>
        /// Latest FFT spectrum per ear as passed to NewFftSpectrum; CreateNewHitAction sets the
        /// ear's entry back to null, and QueryFftSpectrum hands out copies of the arrays.
        /// </summary>
        private Tuple<double[], double[]> fftSpectrumLeft;
        private Tuple<double[], double[]> fftSpectrumRight;

        /// <summary>
        /// Running per-bin sums of squared FFT magnitudes for channel 1 and channel 2 during a free
        /// style test; divided by fftSpectrumSumCount and square-rooted they give the smoothed
        /// curve. BeginTest sets them to null when a free style test starts.
        /// </summary>
        private double[] fftSpectrum1SumSq;
        private double[] fftSpectrum2SumSq;
        private int fftSpectrumSumCount;
        /// <summary>
        /// Counts NewFftSpectrum calls since the free style test began; while it is below three,
        /// each call throws away the sums collected so far.
        /// </summary>
        private int fftSpectrumSumSkippedCount;
        /// <summary>
        /// IsoR series that arrived with the latest spectrum per ear, returned unchanged by
        /// QueryFftSpectrum.
        /// </summary>
        private IsoRSeries fftIsoRLeft;
        private IsoRSeries fftIsoRRight;

        // If a new measurement is created, we want to modify the
        // previous object, so we use these:
        private FrequencyMeasurement currentFrequencyMeasurement;
        /// <summary>
        /// These references point into the stored per-ear lists, not at copies, so points added
        /// through them land directly in hitDataLeft or hitDataRight.
        /// </summary>
        private InputOutputMeasurement currentInputOutputMeasurement;
        private HarmonicDistortionMeasurement currentHarmonicDistortionMeasurement;
        private FreeStyleMeasurement currentFreeStyleMeasurement;
        /// <summary>
        /// Start entry of the running free style test. UpdateFreeStyleList marks list entries with
        /// the same unique id as running, and EndTest sets this back to null.
        /// </summary>
        private FreeStyleMeasStart currentFreeStyleStart;

        /// <summary>
        /// Ear that the running or last test wrote to. The data methods, NewFftSpectrum, EndTest,
        /// SingleValuePersister and the parameterless QueryHiData all use it. It keeps its value
        /// after EndTest.
        /// </summary>
        private EarStates currentMeasurementSide = EarStates.Left;

        /// <summary>
        /// None means no test is running. BeginTest refuses to start another test while this holds
        /// any other value, and SingleValuePersister treats None as a request to recompute every
        /// single value from scratch.
        /// </summary>
        private HiTestTypes currentTest = HiTestTypes.None;

        /// <summary>
        /// Unique id of a free style setup that should be flagged as the control panel entry.
        /// UpdateFreeStyleList uses it only if an entry matches, and clears it when one side has no
        /// match.
        /// </summary>
        private int? preferredFreeStyleUniqueId;
        /// <summary>
        /// Reentrancy guard. It is set while UpdateFreeStyleList runs and while
        /// ModifyFreeStyleSetup makes its nested changes. Nested rebuild requests return at once
        /// instead of clearing and refilling the lists halfway through a rebuild.
        /// </summary>
        private bool avoidUpdatingFreeStyleList;

        /// <summary>
        /// Input/output curve that the running test appends to. A free style measurement takes
        /// precedence over an input/output measurement. Null means neither is set, and
        /// NewInputOutputData reports that as a test that has not been started.
        /// </summary>
        private List<Drivers.AuricalHit.InputOutputPoint> currentInputOutputCurve
        {
            get
            {
                if (currentFreeStyleMeasurement != null)
                {return currentFreeStyleMeasurement.IoCurve;}
                if (currentInputOutputMeasurement != null)
                {return currentInputOutputMeasurement.Curve;}
                return null;
            }
        }

        /// <summary>
        /// Frequency curve that NewFrequencyData and NewFftSpectrum write to, chosen with the same
        /// precedence: the free style measurement first, then the plain frequency measurement,
        /// otherwise null.
        /// </summary>
        private List<FrequencyPoint> currentFrequencyCurve
        {
            get
            {
                if (currentFreeStyleMeasurement != null)
                {return currentFreeStyleMeasurement.FrequencyCurve;}
                if (currentFrequencyMeasurement != null)
                {return currentFrequencyMeasurement.Curve;}
                return null;
            }
        }

        #region Free Style

        /// <summary>
        /// Entry lists shown per ear. UpdateFreeStyleList clears and refills these same instances,
        /// so a caller holding a list from FreeStyleList sees its contents change after each
        /// rebuild.
        /// </summary>
        private List<FreeStyleMeasStart> FreeStyleListL = new List<FreeStyleMeasStart>();
        private List<FreeStyleMeasStart> FreeStyleListR = new List<FreeStyleMeasStart>();

        /// <summary>
        /// Any side other than Left, including Both, returns the right ear's list.
        /// </summary>
        public List<FreeStyleMeasStart> FreeStyleList(EarStates side)
        {
            return side == EarStates.Left ? FreeStyleListL : FreeStyleListR;
        }

        /// <summary>
        ///Fires when free style plot List Changed.
        /// </summary>
        public event System.Action FreeStyleListChanged;

        /// <summary>
        /// Raises FreeStyleListChanged on the calling thread when a handler is attached;
        /// UpdateFreeStyleList calls it only after both ears' lists are complete.
        /// </summary>
        private void FireFreeStyleListChanged()
        {
            if (FreeStyleListChanged != null)
            {
                FreeStyleListChanged();
            }
        }

        /// <summary>
        /// Only stores the id. It takes effect on the next UpdateFreeStyleList and is cleared there
        /// when an ear has no entry that matches both the id and the control panel setup.
        /// </summary>
        public void SetPreferredFreeStyleUniqueId(int uniqueId)
        {
            preferredFreeStyleUniqueId = uniqueId;
        }

        /// <summary>
        ///     Rebuilds the free style lists of both ears from the options, the measured data and the control panel setup.
        /// </summary>
        private void UpdateFreeStyleList()
        {
            // Returns when a rebuild or a ModifyFreeStyleSetup call is already in progress; the
            // caller that set the guard rebuilds once at the end.
            if (avoidUpdatingFreeStyleList)
            {
                return;
            }

            // The guard is released in finally, so an exception during the rebuild does not block
            // every later rebuild.
            avoidUpdatingFreeStyleList = true;
            try
            {
                logVerbose("UpdateFreeStyleList");
                FreeStyleListL.Clear();
                FreeStyleListR.Clear();

                // First pass: one entry per configured setup for each ear, marked as coming from
                // the options and not yet holding data.
                foreach (FreeStyleMeasSetup setup in Config.Instance.FreeStyleMeasSettings.MeasSetups)
                {
                    FreeStyleListL.Add(new FreeStyleMeasStart(setup) { InOptions = true });
                    FreeStyleListR.Add(new FreeStyleMeasStart(setup) { InOptions = true });
                }

                // Second pass: each stored measurement either claims an option entry that has no
                // data yet or becomes an entry of its own.
                foreach (EarStates side in new List<EarStates> { EarStates.Left, EarStates.Right })
                {
                    List<FreeStyleMeasurement> measurements = GetHitData(side).FreeStyleData.Measurements;
                    List<FreeStyleMeasStart> starts = FreeStyleList(side);

                    foreach (FreeStyleMeasurement measurement in measurements)
                    {
                        // Strict match first: an option entry without data whose setup equals the
                        // measurement's setup with neither the id nor the colour ignored.
                        if (OccupyOptions(measurement, starts, false, false))
                        {
                            continue;
                        }

                        // A measurement made with the control panel setup gets its own entry with
                        // data. The control panel setup is then replaced by a new setup built from
                        // that measurement's setup.
                        if (measurement.Setup.GetUniqueId() == Config.Instance.FreeStyleMeasSettings.ControlPanelSetup.GetUniqueId())
                        {
                            starts.Add(new FreeStyleMeasStart(measurement.Setup) { HasData = true });
                            Config.Instance.FreeStyleMeasSettings.ControlPanelSetup = new FreeStyleMeasSetup(measurement.Setup, false, false);
                        }
                        else if (!OccupyOptions(measurement, starts, true, false))
                        {
                            // Reached when even a match that ignores the unique id fails. That
                            // looser match, when it succeeds, lets OccupyOptions copy the option's
                            // id onto the measurement. Otherwise the measurement is taken out of
                            // the sequence and listed on its own with its derived value filled in.
                            measurement.Setup.InSequence = false;
                            var start = new FreeStyleMeasStart(measurement.Setup) { HasData = true };
                            start.UpdateDerivedValue(measurement);
                            starts.Add(start);
                        }
                    }
                }

                // Third pass: each ear gets a new control panel entry appended at the end of its
                // list, built from the current control panel setup and taken out of the sequence.
                foreach (EarStates side in new List<EarStates> { EarStates.Left, EarStates.Right })
                {
                    List<FreeStyleMeasStart> starts = FreeStyleList(side);
                    var controlPanelStart = new FreeStyleMeasStart(Config.Instance.FreeStyleMeasSettings.ControlPanelSetup);
                    controlPanelStart.Setup.InSequence = false;

                    FreeStyleMeasStart preferredStart = null;
                    // The preferred id counts only if an entry with that id also equals the
                    // control panel setup, compared with both ignore flags set. That entry is then
                    // flagged as control panel instead of the new entry, which is still appended.
                    if (preferredFreeStyleUniqueId.HasValue)
                    {
                        int preferredId = preferredFreeStyleUniqueId.Value;
                        preferredStart = starts.FirstOrDefault(s =>
                            s.Setup.GetUniqueId() == preferredId &&
                            s.Setup.EqualsSetup(Config.Instance.FreeStyleMeasSettings.ControlPanelSetup, true, true));
                    }

                    if (preferredStart != null)
                    {
                        preferredStart.IsControlPanel = true;
                    }
                    else
                    {
                        // A miss on this side clears the preference. If the left ear finds no
                        // match, the right ear's pass no longer looks for one either.
                        preferredFreeStyleUniqueId = null;
                        controlPanelStart.IsControlPanel = true;
                    }

                    // The appended control panel entry takes the coupler type from the general
                    // measurement settings, whatever the setup held.
                    controlPanelStart.Setup.CouplerType = Config.Instance.GeneralMeasurementSettings.CouplerType;
                    starts.Add(controlPanelStart);
                }

                // While a free style test runs, the entries on both ears that share its unique id
                // get IsRunning true and every other entry gets false.
                if (currentFreeStyleStart != null)
                {
                    foreach (EarStates side in new List<EarStates> { EarStates.Left, EarStates.Right })
                    {
                        foreach (FreeStyleMeasStart start in FreeStyleList(side))
                        {
                            start.IsRunning = currentFreeStyleStart.Setup.GetUniqueId() == start.Setup.GetUniqueId();
                        }
                    }
                }

                FireFreeStyleListChanged();
            }
            finally
            {
                avoidUpdatingFreeStyleList = false;
            }
        }

        /// <summary>
        /// Scans the entries in order for the first one without data whose setup equals the
        /// measurement's setup under the two ignore flags. It gives the measurement that entry's
        /// unique id when the ids differ, fills in the entry's derived value and sets HasData, so
        /// each entry is claimed by at most one measurement. Returns false and changes nothing when
        /// no entry matches.
        /// </summary>
        private static bool OccupyOptions(FreeStyleMeasurement meas, List<FreeStyleMeasStart> starts, bool ignoreWrongId, bool ignoreWrongColor)
        {
            foreach (FreeStyleMeasStart start in starts)
            {
                if (!start.HasData && meas.Setup.EqualsSetup(start.Setup, ignoreWrongId, ignoreWrongColor))
                {
                    if (start.Setup.GetUniqueId() != meas.Setup.GetUniqueId())
                    {
                        meas.Setup.SetUniqueId(start.Setup.GetUniqueId());
                    }
                    start.UpdateDerivedValue(meas);
                    start.HasData = true;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Left maps to (true, false), Right to (false, true) and Both to (true, true); any other
        /// ear value allocates nothing.
        /// </summary>
        private void EnsureDataAllocated(EarStates side)
        {
            EnsureDataAllocated(side == EarStates.Left || side == EarStates.Both, side == EarStates.Right || side == EarStates.Both);
        }

        /// <summary>
        ///     Ensures that the data for the corresponding ear is allocated and initialized and has EditAllowed = true
        ///     Thread safe.
        /// </summary>
        private void EnsureDataAllocated(bool ensureLeft = true, bool ensureRight = true)
        {
            // Creates only the missing objects, each stamped with ModuleId and the current time;
            // an existing object is left as it is, so references held elsewhere stay valid.
            lock (lockHitData)
            {
                if (ensureLeft && hitDataLeft == null)
                {
                    hitDataLeft = new HitData(ModuleId, DateTime.Now);
                }
                if (ensureRight && hitDataRight == null)
                {
                    hitDataRight = new HitData(ModuleId, DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Thread safe.
        /// </summary>
        private HitData GetHitData(EarStates side)
        {
            // Allocates the requested ear on demand, so Left and Right return an object even for
            // an ear never used; Both and every other value throw ArgumentOutOfRangeException.
            switch (side)
            {
                case EarStates.Left:
                case EarStates.Right:
                    EnsureDataAllocated(side);
                    return (side == EarStates.Left) ? hitDataLeft : hitDataRight;
                default:
                    throw new ArgumentOutOfRangeException("side");
            }
        }

        /// <summary>
        /// Appends the new measurement to the ear's stored list and returns that same instance.
        /// BeginTest keeps it as the current measurement, so later points are written into the
        /// stored data.
        /// </summary>
        private InputOutputMeasurement AddNewInputOutputMeasurement(EarStates side, double frequency)
        {
            var inputOutputMeasurement = new InputOutputMeasurement(side, frequency);
            GetHitData(side).InputOutputMeasurements.Add(inputOutputMeasurement);
            return inputOutputMeasurement;
        }

        private HarmonicDistortionMeasurement AddNewHarmonicDistortionMeasurement(EarStates side, double signalLevel)
        {
            var harmonicDistortionMeasurement = new HarmonicDistortionMeasurement(side, signalLevel);
            GetHitData(side).HarmonicDistortionMeasurements.Add(harmonicDistortionMeasurement);
            return harmonicDistortionMeasurement;
        }

        /// <summary>
        /// Appends a frequency measurement with the given data type and level to the ear's list;
        /// BeginTest calls this only when no measurement of that data type exists yet.
        /// </summary>
        private FrequencyMeasurement AddNewFrequencyMeasurement(EarStates side, HitDataTypes hitDataType, double signalLevel)
        {
            var frequencyMeas = new FrequencyMeasurement(side, hitDataType, signalLevel);
            GetHitData(side).FrequencyMeasurements.Add(frequencyMeas);
            return frequencyMeas;
        }

        /// <summary>
        /// Unlike the other Add methods, this one rebuilds the free style lists so the new
        /// measurement claims a list entry at once. The rebuild is skipped while the guard flag is
        /// set.
        /// </summary>
        private FreeStyleMeasurement AddNewFreeStyleMeasurement(EarStates side, FreeStyleMeasStart start)
        {
            var measurement = new FreeStyleMeasurement(start);
            GetHitData(side).FreeStyleData.Measurements.Add(measurement);

            UpdateFreeStyleList();

            return measurement;
        }

        /// <summary>
        /// Chooses the left label, the right label or the unknown label from the data type and
        /// fills the format string with the product name, that label and the caller's text.
        /// </summary>
        public static string GetFormattedDataDescription(DataType dataType, String customstring)
        {
            string maybeHi;
            switch (dataType)
            {
                case DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR:
                    maybeHi = StringResource.strHitLeft;
                    break;
                case DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR:
                    maybeHi = StringResource.strHitRight;
                    break;
                default:
                    maybeHi = StringResource.strUnknownDataType;
                    break;
            }
            return String.Format(StringResource.strNOAHDescriptionFormatString, StringResource.strProductName, maybeHi, 
                                 customstring);
        }

        /// <summary>
        /// Builds kernel action data for one ear. The action id is made only from the ear's data
        /// type and the given time stamp, which is why CreateNewBasedOnExisting changes DateTime to
        /// obtain a new id. The format, extension and device id come from this class's constants,
        /// and the creation time is the current time.
        /// </summary>
        private static ActionData ActionData(DateTime timeStamp, EarStates ear, int moduleId)
        {
            var actionId = new ActionId(ear == EarStates.Left ? DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR : DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR, timeStamp);
            return new ActionData(actionId, timeStamp, CurrentFormat, CurrentFormatExt, moduleId, OurPluginId,
                                  DateTime.Now, GetFormattedDataDescription(actionId.DataType, string.Empty), null);
        }

        /// <summary>
        ///     This method makes sure we get edit rights to this HitData object.
        ///     It will clone the HitData object if we can not unlock it
        ///     – thus resulting in a new id object.
        ///     This method should be called from measurement methods.
        ///     Thread safe.
        /// </summary>
        private Boolean BeginEditing(EarStates side)
        {
            // The clone lets the kernel call below run outside lockHitData on a separate object;
            // afterwards only EditAllowed and DateTime are copied back to the stored data.
            HitData hitDataToBeEdited;

            switch (side)
            {
                case EarStates.Left:
                case EarStates.Right:
                    lock (lockHitData)
                    {
                        hitDataToBeEdited = GetHitData(side);
                        // Data that is already editable needs no kernel round trip, and the method
                        // returns true.
                        if (hitDataToBeEdited.EditAllowed == false)
                        {
                            hitDataToBeEdited = (HitData) hitDataToBeEdited.Clone();
                        }
                    }

                    if (hitDataToBeEdited.EditAllowed == false)
                    {
                        if (hitDataToBeEdited.DateTime == DateTime.MinValue)
                        {
                            // Wasn't initialized. Shouldn't happen, becasue we clone with a free dateTime..
                            hitDataToBeEdited.DateTime = DateTime.Now;
                        }
                        // Setting it to true means we want it truen. But we can't control the behaviour of the kernel:
                        hitDataToBeEdited.EditAllowed = true;
                        // The kernel's answer overwrites the flag set just before it, so a refusal
                        // leaves EditAllowed false and the method returns false.
                        hitDataToBeEdited.EditAllowed = KernelAccess.BeginEditing(hitDataToBeEdited,
                                                                                  ActionData(hitDataToBeEdited.DateTime,
                                                                                             side, hitDataToBeEdited.ModuleId), false);
                        // The stored object is fetched again under the lock and receives the
                        // kernel's verdict and the possibly changed time stamp; the rest of the
                        // clone is discarded.
                        lock (lockHitData)
                        {
                            HitData stored = GetHitData(side);
                            stored.EditAllowed = hitDataToBeEdited.EditAllowed;
                            stored.DateTime = hitDataToBeEdited.DateTime;
                        }
                    }
                    return hitDataToBeEdited.EditAllowed;
                default:
                    // Only a single ear is accepted; Both and every other value throw
                    // ArgumentException.
                    throw new ArgumentException("side");
            }
        }

        /// <summary>
        ///     This method withdraws our  editRights from this HitData object.
        ///     Thread safe.
        /// </summary>
        private bool EndEditing(IEnumerable<DataType> dataTypes, Boolean forceSave = false)
        {
            // Collects only the data types whose ear currently holds edit rights; other data types
            // in the input are skipped.
            var toBeSaved = new List<DataType>();
            lock (lockHitData)
            {
                foreach (DataType dataType in dataTypes)
                {
                    switch (dataType)
                    {
                        case DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR:
                            if (hitDataLeft != null && hitDataLeft.EditAllowed)
                            {
                                toBeSaved.Add(dataType);
                            }
                            break;
                        case DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR:
                            if (hitDataRight != null && hitDataRight.EditAllowed)
                            {
                                toBeSaved.Add(dataType);
                            }
                            break;
                    }
                }
            }

            // EndEditing may cause us to get a lock in a plugin.. 
            // We don't want to have locks when we do that.. That's why we release our lock 
            // (by ending the scope of the lock) before we call EndEditing
            // Though EndEditing may be called for more than two datatypes (ie both ears)
            if (toBeSaved.Count == 0)
            {
                // Nothing to give back counts as success, so CreateNewHitAction continues when the
                // ear was never opened for editing.
                return true;
            }

            // The kernel's result decides whether CreateNewHitAction goes on. EditAllowed is not
            // reset here; within this class only EditingEnded clears it.
            return KernelAccess.EndEditing(toBeSaved.ToArray(), forceSave, "");
        }

        /// <summary>
        /// Callback passed to KernelAccess.ChangeData. It copies the source into the destination
        /// through InitializeFrom and throws ArgumentException when the destination is not HitData.
        /// </summary>
        private static void UpdateMeasurement(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var destination = measurementDataDestination as HitData;
            var source = measurementDataSource as HitData;
            if (destination == null)
            {
                throw new ArgumentException();
            }
            destination.InitializeFrom(source);
        }

        #endregion

        #region Public methods and properties
        #region Singleton stuff

        /// <summary>
        /// Builds the free style lists once and subscribes so that every change to the free style
        /// options rebuilds them.
        /// </summary>
        private DataHandler()
        {
            UpdateFreeStyleList();
            Config.Instance.FreeStyleMeasSettings.OptionsChangedId += FreeStyleMeasSettings_OptionsChangedId;
        }

        private void FreeStyleMeasSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsId> e)
        {
            UpdateFreeStyleList();
        }

        /// <summary>
        /// Created in Instance right after the DataHandler itself, under the same lock; the
        /// persister reads the ear data back through DataHandler.Instance.
        /// </summary>
        private static DataHandler instance;
        private static SingleValuePersister singleValuePersister;

        /// <summary>
        /// Every kernel call in this class goes through MyKernelAccess.Instance.
        /// </summary>
        private static KernelAccess KernelAccess
        {
            get { return MyKernelAccess.Instance; }
        }

        /// <summary>
        /// Lazy singleton guarded by lockHitData, the same lock that protects the ear data. The
        /// constructor runs inside the lock and builds the free style lists, which allocates both
        /// ears through GetHitData.
        /// </summary>
        public static DataHandler Instance
        {
            get
            {
                lock (lockHitData)
                {
                    if (instance != null)
                    {
                        return instance;
                    }

                    // The persister is assigned only after the constructor returns, so nothing
                    // reached from the constructor may use it.
                    instance = new DataHandler();
                    singleValuePersister = new SingleValuePersister();
                    return instance;
                }
            }
        }

        /// <summary>
        /// Drops the instance so the next Instance access creates a new one; singleValuePersister
        /// stays as it is until that next creation replaces it.
        /// </summary>
        public static void Release()
        {
            if (instance != null)
            {
                instance = null;
            }
        }

        #endregion

        /// <summary>
        /// Raised with the running test, or with None after a change made outside a test.
        /// ModifyFreeStyleMeasurements and DeleteFreeStyleMeasurements raise it while holding
        /// lockHitData; most other callers raise it after releasing the lock.
        /// </summary>
        public event Action<HiTestTypes> HitDataChanged;

        /// <summary>
        /// For None the free style lists are rebuilt before listeners are told, so handlers see
        /// lists that match the changed data.
        /// </summary>
        protected void OnHitDataChanged(HiTestTypes runningTest)
        {
            // Update Free Style, becasue settings might be changed
            if (runningTest == HiTestTypes.None)
            {
                UpdateFreeStyleList();
            }
            if (HitDataChanged != null)
            {
                HitDataChanged(runningTest);
            }
        }

        /// <summary>
        ///     Tells this data handler that an action has been added/modified/resorted/deleted.
        /// </summary>
        public void ActionChanged(IAction action)
        {
            // Changes reported while the kernel is in a notification are ignored entirely.
            if (KernelAccess.InNotification)
            {
                return;
            }

            // A running test is aborted only if this handler holds edit rights on either ear,
            // because the incoming data below replaces the ear's content through InitializeFrom.
            if (TestHandler.Instance.TestsAreRunning())
            {
                if ((hitDataLeft != null && hitDataLeft.EditAllowed) ||
                    (hitDataRight != null && hitDataRight.EditAllowed))
                {
                    TestHandler.Instance.AbortAllTests();
                }
            }


            HitData reveived = null;

            lock (lockHitData)
            {
                // Only the two ear data types are handled; any other action changes nothing and
                // raises no event.
                if (action.ActionData.ActionId.DataType == DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR ||
                    action.ActionData.ActionId.DataType == DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR)
                {
                    // Both ears are allocated so the InitializeFrom calls below always have a
                    // target object.
                    EnsureDataAllocated();

                    reveived = action.MeasurementData as HitData;
                    if (reveived == null)
                    {
                        ((TraceBase)OdsTrace.Instance).WriteWarning("Changed action can not be interpreted");
                    }
                    else if (action.ActionData.ActionId.DataType == DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR)
                    {
                        hitDataLeft.InitializeFrom(reveived);
                        // The received data is copied into the existing object instead of
                        // replacing it, and then single values are recalculated. When no test is
                        // running, that is a full rebuild of the list.
                        singleValuePersister.UpdateSingleValues(measurementEnding: false);
                    }
                    else
                    {
                        hitDataRight.InitializeFrom(reveived);
                        singleValuePersister.UpdateSingleValues(measurementEnding: false);
                    }
                }
            }

            // The event is raised after the lock is released and only when the action carried
            // HitData.
            if (reveived != null)
            {
                OnHitDataChanged(HiTestTypes.None);
            }
        }


        /// <summary>
        /// Clears EditAllowed for each listed ear, so the next BeginEditing asks the kernel again.
        /// Listing an ear whose data was never allocated throws before anything changes, and data
        /// types for neither ear are ignored.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            if (dataTypes.Contains(DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR) && hitDataLeft == null)
            {
                throw new NullReferenceException("EditingEnded says: hitDataLeft is null!");
            }
            if (dataTypes.Contains(DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR) && hitDataRight == null)
            {
                throw new NullReferenceException("EditingEnded says: hitDataRight is null!");
            }
            lock (lockHitData)
            {
                foreach (DataType dataType in dataTypes)
                {
                    switch (dataType)
                    {
                        case DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR:
                            hitDataLeft.EditAllowed = false;
                            break;
                        case DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR:
                            hitDataRight.EditAllowed = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Converts a kernel action into a plugin action. A device payload becomes HiData with
        /// serial number and type name. Each of the three session formats is converted to
        /// HitSession and then to HitData, and any other payload returns null.
        /// </summary>
        public static IAction FromNoah(NoahAction noahAction)
        {
            lock (lockHitData)
            {
                // Noah => PluginHit
                if (noahAction.PublicData is BriteMex.Data.HIDevice100.HIDevice)
                {
                    ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler.FromNoah says: handling HIDevice100.HIDevice");

                    var hiData = new HiData
                    {
                        SerialNo = ((BriteMex.Data.HIDevice100.HIDevice)noahAction.PublicData).SerialNo,
                        TypeName = ((BriteMex.Data.HIDevice100.HIDevice)noahAction.PublicData).TypeName
                    };

                    return new Action(noahAction.ActionData, hiData);
                }

                // Set only for the oldest session format, whose free style measurements are given
                // new colours below.
                var isAuricalHit_0_5 = false;

                // The format checks run in a fixed order, and the first type that matches decides
                // how the payload is converted.
                HitSession noah_hitSession = null;

                // the new one
                if (noahAction.PublicData is BriteMex.Data.RemHit.Hit200_2.HitSession)
                {
                    ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler.FromNoah says: handling RemHit.Hit200_1.HitSession");
                    noah_hitSession = HitSession.FromFormat200_X((BriteMex.Data.RemHit.Hit200.HitSession)noahAction.PublicData);
                }
                    // the AuricalHit_0_5 version:
                else if (noahAction.PublicData is BriteMex.Data.RemHit.AuricalHit_0_5.HitSession)
                {
                    ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler.FromNoah says: handling RemHit.AuricalHit_0_5.HitSession");
                    // The oldest format is first raised to format 200_2, using the action's format
                    // extension and ear data type, and is then converted like the others.
                    noah_hitSession =
                        HitSession.FromFormat200_X(
                            BriteMex.Data.RemHit.AuricalHit_0_9.HitSession.ToFormat200_2(
                                (BriteMex.Data.RemHit.AuricalHit_0_5.HitSession)noahAction.PublicData,
                                noahAction.ActionData.FormatExt, noahAction.ActionData.ActionId.DataType));
                    isAuricalHit_0_5 = true;
                }
                    // the old one
                else if (noahAction.PublicData is BriteMex.Data.RemHit.Hit200.HitSession)
                {
                    ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler.FromNoah says: handling RemHit.Hit200.HitSession");
                    noah_hitSession = HitSession.FromFormat200_X((BriteMex.Data.RemHit.Hit200.HitSession)noahAction.PublicData);
                }

                // If we did not understand the hit session yet, we stop trying:
                if (noah_hitSession == null)
                {
                    return null;
                }

                // HitDataConverter builds the plugin data from the action data and the converted
                // session.
                HitData hitData = HitDataConverter.FromNoah(noahAction.ActionData, noah_hitSession);

                if (isAuricalHit_0_5)
                {
                    // When we get an action from the older format, we want to have a 
                    // coloring schema style that is safe.
                    FreeStyleColorStyle.Instance.Reset();
                    // The colour sequence was reset just before this loop, so the free style
                    // measurements of this action receive new colours from the start of that
                    // sequence, in list order.
                    foreach (var freeStyleMeasurement in hitData.FreeStyleData.Measurements)
                    {
                        freeStyleMeasurement.Setup.CreateNewColor();
                    }
                }

                return new Action(noahAction.ActionData, hitData);
            }
        }

        /// <summary>
        /// Converts back to a kernel action. The action data is rebuilt from the action's own time
        /// stamp and module id with this class's format constants, and any data type other than the
        /// left ear is treated as the right ear.
        /// </summary>
        public static NoahAction ToNoah(IAction action)
        {
            lock (lockHitData)
            {
                // Plugin => Noah
                return new NoahAction(ActionData(
                    action.ActionData.ActionId.DateTime,
                    action.ActionData.ActionId.DataType == DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR
                        ? EarStates.Left
                        : EarStates.Right,
                    action.ActionData.ModuleId),
                                      HitDataConverter.ToNoah(HitData.FromPluginMeasurementData(action.MeasurementData)));
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public IAction[] GetActionsForExport(bool forceLoad)
        {
            // Keeps only actions whose data carries this module's id, so data loaded from the
            // kernel that another module created is left out of the export.
            return GetActionsForPrinting(forceLoad).Where(a => a.ActionData.ModuleId == ModuleId).ToArray();
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public IAction[] GetActionsForPrinting(bool forceLoad)
        {
            // With forceLoad the newest kernel actions are loaded first, before the lock is taken;
            // GetActionsFromKernel also makes sure both ears exist afterwards.
            if (forceLoad)
            {
                GetActionsFromKernel();
            }

            lock (lockHitData)
            {
                var actions = new List<Action>();
                // An empty ear yields no action, so the array holds zero, one or two entries. Each
                // action carries a clone, so callers work on a copy and not on the stored object.
                if (!hitDataLeft.IsEmpty())
                {
                    actions.Add(new Action(ActionData(hitDataLeft.DateTime, EarStates.Left, hitDataLeft.ModuleId),
                                           (HitData) hitDataLeft.Clone()));
                }
                if (!hitDataRight.IsEmpty())
                {
                    actions.Add(new Action(ActionData(hitDataRight.DateTime, EarStates.Right, hitDataRight.ModuleId),
                                           (HitData) hitDataRight.Clone()));
                }
                return actions.ToArray();
            }
        }


        /// <summary>
        ///     Thread safe.
        /// </summary>
        public Boolean IsEditing(EarStates side)
        {
            // Both ears are allocated before reading; Both is true only when each ear holds edit
            // rights.
            lock (lockHitData)
            {
                EnsureDataAllocated();
                switch (side)
                {
                    case EarStates.Left:
                        return hitDataLeft.EditAllowed;
                    case EarStates.Right:
                        return hitDataRight.EditAllowed;
                    case EarStates.Both:
                        return hitDataLeft.EditAllowed && hitDataRight.EditAllowed;
                    default:
                        throw new ArgumentOutOfRangeException("side");
                }
            }
        }


        /// <summary>
        ///     Thread safe.
        /// </summary>
        public Boolean CanEdit(EarStates ear)
        {
            // An ear already open for editing counts as editable without asking the kernel.
            // Otherwise it is editable only if the kernel reports its action as not write
            // protected and ActionIsOurOwn accepts the action data built for it. For Both, the
            // first ear that fails makes the result false.
            lock (lockHitData)
            {
                EnsureDataAllocated();
                if (ear == EarStates.Left || ear == EarStates.Both)
                {
                    if (!hitDataLeft.EditAllowed)
                    {
                        ActionData actionData = ActionData(hitDataLeft.DateTime, EarStates.Left, hitDataLeft.ModuleId);
                        if (KernelAccess.IsWriteProtected(actionData))
                        {
                            return false;
                        }
                        if (!ActionIsOurOwn(actionData))
                        {
                            return false;
                        }
                    }
                }
                if (ear == EarStates.Right || ear == EarStates.Both)
                {
                    if (!hitDataRight.EditAllowed)
                    {
                        ActionData actionData = ActionData(hitDataRight.DateTime, EarStates.Right, hitDataRight.ModuleId);
                        if (KernelAccess.IsWriteProtected(actionData))
                        {
                            return false;
                        }
                        if (!ActionIsOurOwn(actionData))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// An action counts as this module's own when it has a left or right ear data type, exactly
        /// CurrentFormat, an extension no higher than CurrentFormatExt, and both ModuleId and
        /// OurPluginId.
        /// </summary>
        private static Boolean ActionIsOurOwn(ActionData actionData)
        {
            return (actionData.ActionId.DataType == DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR ||
                    actionData.ActionId.DataType == DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR) &&
                   actionData.Format == CurrentFormat && actionData.FormatExt <= CurrentFormatExt &&
                   actionData.ModuleId == ModuleId && actionData.DeviceType == OurPluginId;
        }

        /// <summary>
        ///     Checks whether its data has been write protected (locked) from another source.
        ///     Thread safe.
        /// </summary>
        public Boolean IsWriteProtected(EarStates ear)
        {
            // Any ear value other than Left is answered for the right ear. A missing Left or Right
            // object throws instead of being allocated.
            if (ear == EarStates.Left && hitDataLeft == null)
            {
                throw new System.NullReferenceException("IsWriteProtected says: hitDataLeft is null!");
            }
            if (ear == EarStates.Right && hitDataRight == null)
            {
                throw new System.NullReferenceException("IsWriteProtected says: hitDataRight is null!");
            }
            lock (lockHitData)
            {
                ActionData actionData;
                if (ear == EarStates.Left)
                {
                    actionData = ActionData(hitDataLeft.DateTime, EarStates.Left, hitDataLeft.ModuleId);
                }
                else
                {
                    actionData = ActionData(hitDataRight.DateTime, EarStates.Right, hitDataRight.ModuleId);
                }
                return KernelAccess.IsWriteProtected(actionData);
            }
        }


        /// <summary>
        ///     Thread safe.
        /// </summary>
        public Boolean IsEmpty(EarStates side)
        {
            // GetHitData allocates a missing ear before IsEmpty is asked; Both requires both ears
            // to be empty.
            lock (lockHitData)
            {
                switch (side)
                {
                    case EarStates.Left:
                        return GetHitData(EarStates.Left).IsEmpty();
                    case EarStates.Right:
                        return GetHitData(EarStates.Right).IsEmpty();
                    case EarStates.Both:
                        return GetHitData(EarStates.Left).IsEmpty() && GetHitData(EarStates.Right).IsEmpty();
                    default:
                        throw new ArgumentOutOfRangeException("side");
                }
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public Boolean IsEmpty(EarStates side, HiTestTypes hiTestType)
        {
            // Only directionality and input/output tests are checked; every other test type
            // reports empty without looking at the data.
            switch (side)
            {
                case EarStates.None:
                case EarStates.Unknown:
                case EarStates.Both:
                    throw new ArgumentException("DataHandler.IsEmpty (2) says: Bad EarState: " + side);
                case EarStates.Left:
                case EarStates.Right:
                    switch (hiTestType)
                    {
                        case HiTestTypes.Directionality:
                            return IsDirectionalityEmpty(side);

                        case HiTestTypes.InputOutput:
                            return IsInputOutputEmpty(side);

                        default:
                            return true;
                    }
                default:
                    throw new ArgumentOutOfRangeException("DataHandler.IsEmpty (2) says: Unknown EarState: " + side);
            }
        }

        /// <summary>
        /// Empty means this side has neither a front sweep nor a rear sweep; the query clones
        /// matches from both ears, and the predicate then filters them by side.
        /// </summary>
        private Boolean IsDirectionalityEmpty(EarStates side)
        {
            // Thread safe (both calls below are). 
            var frontFreqSweeps = QueryFrequencyMeasurements(fm => fm.HitDataType == HitDataTypes.FrontSweep && fm.Side == side);
            var rearFreqSweeps = QueryFrequencyMeasurements(fm => fm.HitDataType == HitDataTypes.RearSweep && fm.Side == side);
            return (frontFreqSweeps == null || !frontFreqSweeps.Any()) && (rearFreqSweeps == null || !rearFreqSweeps.Any());
        }

        /// <summary>
        /// Empty means no input/output measurement of any frequency exists for this side.
        /// </summary>
        private Boolean IsInputOutputEmpty(EarStates side)
        {
            IEnumerable<InputOutputMeasurement> ioData = QueryInputOutputMeasurements(io => io.Side == side);
            return ioData == null || !ioData.Any();
        }

        /// <summary>
        ///     Returns all FrequencyMeasurements matching supplied parameter.
        ///     Thread safe.
        /// </summary>
        public IEnumerable<FrequencyMeasurement> QueryFrequencyMeasurements(Predicate<FrequencyMeasurement> predicate)
        {
            // Left ear matches come first, then right ear matches. Each result is a clone, so the
            // point-filtering overload can replace curves on the results without touching the
            // stored data.
            lock (lockHitData)
            {
                var curves = new List<FrequencyMeasurement>();

                IEnumerable<FrequencyMeasurement> collection =
                    GetHitData(EarStates.Left).FrequencyMeasurements.Where(curve => predicate(curve));
                curves.AddRange(collection.Select(f => (FrequencyMeasurement) f.Clone()));

                collection = GetHitData(EarStates.Right).FrequencyMeasurements.Where(curve => predicate(curve));
                curves.AddRange(collection.Select(f => (FrequencyMeasurement) f.Clone()));

                return curves;
            }
        }

        public IEnumerable<FreeStyleMeasurement> QueryFreeStyleMeasurements(EarStates side,
                                                                            Predicate<FreeStyleMeasurement> predicate)
        {
            // Searches one ear only and returns typed clones of the matches.
            lock (lockHitData)
            {
                var curves = new List<FreeStyleMeasurement>();

                IEnumerable<FreeStyleMeasurement> collection =
                    GetHitData(side).FreeStyleData.Measurements.Where(meas => predicate(meas));
                curves.AddRange(collection.Select(f => f.CloneTyped()));

                return curves;
            }
        }

        /// <summary>
        /// Applies one change both to the setup in the options and to stored measurements with that
        /// unique id. The guard stays set throughout, so neither the options change event nor the
        /// HitDataChanged path rebuilds the lists midway, and a single rebuild runs at the end.
        /// </summary>
        public void ModifyFreeStyleSetup(EarStates side, Action<FreeStyleMeasSetup> modification, int uniqueId, bool updateKernel)
        {
            // Because both ModifyFreeStyleSetup and ModifyFreeStyleMeasurement might call UpdateFreeStyleList,
            // UpdateFreeStyleList has compensated not to be called multiple times:
            avoidUpdatingFreeStyleList = true;

            try
            {
                Config.Instance.FreeStyleMeasSettings.ChangeSetup(uniqueId, modification);

                Instance.ModifyFreeStyleMeasurement(side, m => modification(m.Setup), uniqueId, updateKernel);
            }
            finally
            {
                // The guard is cleared even when a change throws; in that case the exception
                // leaves the method and the final rebuild does not run.
                avoidUpdatingFreeStyleList = false;
            }
            UpdateFreeStyleList();
        }

        public void ModifyFreeStyleMeasurement(EarStates side, Action<FreeStyleMeasurement> modification, int uniqueId, bool updateKernel)
        {
            // Selects measurements by the unique id of their setup.
            ModifyFreeStyleMeasurements(side, modification, m => m.Setup.GetUniqueId() == uniqueId, updateKernel);
        }

        public void ModifyFreeStyleMeasurements(EarStates side, Action<FreeStyleMeasurement> modification,
                                      Predicate<FreeStyleMeasurement> predicate, bool updateKernel)
        {
            lock (lockHitData)
            {
                HitData data = GetHitData(side);

                // When nothing matches, the data is not changed, nothing is sent to the kernel and
                // no event is raised. The comment below explains why that case is not an error.
                IEnumerable<FreeStyleMeasurement> freeStyleMeasurements = data.FreeStyleData.Measurements.Where(meas => predicate(meas));
                if (freeStyleMeasurements.Count() == 0)
                {
                    // We must handle that updated free style do not exist yet:
                    // We don't have to handle IsRunning  = true;,
                    // because this will happen if and when the free style measurement is created
                    return;
                }

                foreach (var freeStyleMeasurement in freeStyleMeasurements)
                {
                    modification.Invoke(freeStyleMeasurement);
                }


                // With updateKernel, a clone of the whole ear's data goes to the kernel as a
                // modification. The event is raised in both cases, while the lock is still held.
                if (updateKernel)
                {
                    HitData clone = (HitData)data.Clone();
                    DataType dataType = side == EarStates.Left ? DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR : DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR;
                    KernelAccess.ChangeData(dataType, clone, UpdateMeasurement, StringResource.Modify);
                }
                OnHitDataChanged(HiTestTypes.None);
            }
        }

        /// <summary>
        /// Removes every measurement of the side that matches. Only when at least one was removed
        /// does a clone go to the kernel with the delete description and the event fire.
        /// </summary>
        public void DeleteFreeStyleMeasurements(EarStates side, Predicate<FreeStyleMeasurement> predicate)
        {
            lock (lockHitData)
            {
                HitData data = GetHitData(side);
                if (data.FreeStyleData.Measurements.RemoveAll(predicate) > 0)
                {
                    HitData clone = (HitData)data.Clone();
                    DataType dataType = side == EarStates.Left ? DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR : DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR;
                    KernelAccess.ChangeData(dataType, clone, UpdateMeasurement, StringResource.Delete);
                    OnHitDataChanged(HiTestTypes.None);
                }
            }
        }

        /// <summary>
        ///     Returns all FrequencyMeasurements matching supplied parameter.
        ///     Thread safe.
        /// </summary>
        public IEnumerable<FrequencyMeasurement> QueryFrequencyMeasurements(Predicate<FrequencyMeasurement> curvePredicate,
                                                                            Predicate<FrequencyPoint> pointPredicate)
        {
            // Works on clones returned by the other overload and replaces each curve with the
            // points that pass pointPredicate. Curves left without points are dropped. For
            // example, a curve with points at 500, 1000 and 2000, filtered for frequencies above
            // 4000, disappears from the result.
            lock (lockHitData)
            {
                List<FrequencyMeasurement> freqMeasurements = QueryFrequencyMeasurements(curvePredicate).ToList();

                foreach (FrequencyMeasurement freqMeasurement in freqMeasurements)
                {
                    var points =
                        (from p in freqMeasurement.Curve
                         where pointPredicate(p)
                         select p);
                    freqMeasurement.Curve = points.ToList();
                }

                // If curves has become empty, remove those 
                freqMeasurements = (from t in freqMeasurements where t.Curve.Count > 0 select t).ToList();

                return freqMeasurements;
            }
        }

        /// <summary>
        ///     Returns a FrequencyMeasurement which holds the front sweep subtracted the rear sweep.
        ///     Thread safe.
        /// </summary>
        public FrequencyMeasurement GetFrontBackRatioCurve(EarStates side)
        {
            // SingleOrDefault throws when a side has more than one front or rear sweep. A missing
            // or empty sweep makes the method return null.
            var frontFreqSweep = QueryFrequencyMeasurements(fm => fm.HitDataType == HitDataTypes.FrontSweep && fm.Side == side).SingleOrDefault();
            var rearFreqSweep = QueryFrequencyMeasurements(fm => fm.HitDataType == HitDataTypes.RearSweep && fm.Side == side).SingleOrDefault();

            if (frontFreqSweep == null || frontFreqSweep.IsEmpty || rearFreqSweep == null || rearFreqSweep.IsEmpty)
            {
                return null;
            }

            return frontFreqSweep.Subtract(rearFreqSweep);
        }

        /// <summary>
        ///     Returns all InputOutputMeasurements matching supplied parameter.
        ///     Thread safe.
        /// </summary>
        public IEnumerable<InputOutputMeasurement> QueryInputOutputMeasurements(Predicate<InputOutputMeasurement> predicate)
        {
            // Same pattern as the frequency query: left ear matches first, then right, each one
            // cloned.
            lock (lockHitData)
            {
                var curves = new List<InputOutputMeasurement>();

                IEnumerable<InputOutputMeasurement> collection =
                    GetHitData(EarStates.Left).InputOutputMeasurements.Where(curve => predicate(curve));
                curves.AddRange(collection.Select(m => (InputOutputMeasurement)m.Clone()));

                collection = GetHitData(EarStates.Right).InputOutputMeasurements.Where(curve => predicate(curve));
                curves.AddRange(collection.Select(m => (InputOutputMeasurement)m.Clone()));

                return curves;
            }
        }

        /// <summary>
        ///     Returns all InputOutputMeasurements matching supplied parameter.
        ///     Thread safe.
        /// </summary>
        public IEnumerable<InputOutputMeasurement> QueryInputOutputMeasurements(Predicate<InputOutputMeasurement> curvePredicate,
                                                                                Predicate<InputOutputPoint> pointPredicate)
        {
            // Filters points on the cloned input/output curves and drops curves that end up empty,
            // as the frequency overload does.
            lock (lockHitData)
            {
                List<InputOutputMeasurement> ioMeasurements = QueryInputOutputMeasurements(curvePredicate).ToList();

                foreach (InputOutputMeasurement ioMeasurement in ioMeasurements)
                {
                    var points =
                        (from p in ioMeasurement.Curve
                         where pointPredicate(p)
                         select p);
                    ioMeasurement.Curve = points.ToList();
                }

                // If curves has become empty, remove those 
                ioMeasurements = (from t in ioMeasurements where t.Curve.Count > 0 select t).ToList();

                return ioMeasurements;
            }
        }

        /// <summary>
        ///     Returns all HarmonicDistortionMeasurements matching supplied parameter.
        ///     Thread safe.
        /// </summary>
        public IEnumerable<HarmonicDistortionMeasurement> QueryHarmonicDistortionMeasurement(
            Predicate<HarmonicDistortionMeasurement> predicate)
        {
            // Left ear matches first, then right, each cloned so callers can reshape the curves.
            lock (lockHitData)
            {
                var curves = new List<HarmonicDistortionMeasurement>();

                IEnumerable<HarmonicDistortionMeasurement> collection =
                    GetHitData(EarStates.Left).HarmonicDistortionMeasurements.Where(curve => predicate(curve));
                curves.AddRange(collection.Select(m => (HarmonicDistortionMeasurement)m.Clone()));

                collection = GetHitData(EarStates.Right).HarmonicDistortionMeasurements.Where(curve => predicate(curve));
                curves.AddRange(collection.Select(m => (HarmonicDistortionMeasurement)m.Clone()));

                return curves;
            }
        }

        /// <summary>
        ///     Returns all HarmonicDistortionMeasurements matching supplied parameter.
        ///     Thread safe.
        /// </summary>
        public IEnumerable<HarmonicDistortionMeasurement> QueryHarmonicDistortionMeasurement(
            Predicate<HarmonicDistortionMeasurement> curvePredicate, Predicate<DistortionPoint> pointPredicate)
        {
            // Keeps only the distortion points that pass pointPredicate and removes measurements
            // whose curve became empty.
            lock (lockHitData)
            {
                List<HarmonicDistortionMeasurement> harmonicDistortionMeasurements =
                    QueryHarmonicDistortionMeasurement(curvePredicate).ToList();

                foreach (HarmonicDistortionMeasurement harmonicDistortionMeasurement in harmonicDistortionMeasurements)
                {
                    // ReSharper disable AccessToForEachVariableInClosure
                    IEnumerable<DistortionPoint> points = from p in harmonicDistortionMeasurement.Curve
                                                          where pointPredicate(p)
                                                          select p;
                    // ReSharper restore AccessToForEachVariableInClosure
                    harmonicDistortionMeasurement.Curve = points.ToList();
                }

                // If curves has become empty, remove those
                harmonicDistortionMeasurements = (from t in harmonicDistortionMeasurements
                                                  where t.Curve.Count > 0
                                                  select t).ToList();

                return harmonicDistortionMeasurements;
            }
        }


        /// <summary>
        ///     Thread safe.
        /// </summary>
        public IEnumerable<SingleValueMeasurement> QuerySingleValues(Predicate<SingleValueMeasurement> predicate)
        {
            // List.FindAll returns a new list, but its items are the stored SingleValueMeasurement
            // objects.
            lock (lockHitData)
            {
                return singleValuePersister.FindAll(predicate);
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public HiData QueryHiData(EarStates side)
        {
            lock (lockHitData)
            {
                EnsureDataAllocated();
                // Both ears are allocated first. Any side other than Left returns the right ear's
                // HiData, and the result is a clone.
                return (HiData)(side == EarStates.Left ? hitDataLeft.HiData.Clone() : hitDataRight.HiData.Clone());
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public HiData QueryHiData()
        {
            // Answers for the ear of the running or last test.
            return QueryHiData(currentMeasurementSide);
        }
        #region Methods: for use of HiTest logic

        /// <summary>
        ///     sketchy method - currently used for the creation of back file
        ///     Thread safe.
        /// </summary>
        public HitStandard QueryHitStandard(EarStates side)
        {
            lock (lockHitData)
            {
                EnsureDataAllocated();
                // Returns the stored object itself, not a clone; any side other than Left reads
                // the right ear.
                return (side == EarStates.Left ? hitDataLeft.HitStandard : hitDataRight.HitStandard);
            }
        }

        /// <summary>
        /// Looks only at distortion and frequency measurements, so an ear with only input/output or
        /// free style data counts as empty here. Any side other than Left reads the right ear.
        /// BeginTest and UpdateGeneralMeasurement_CouplerType use this to decide whether the
        /// coupler may still be replaced.
        /// </summary>
        public bool isHitDataEmpty(EarStates side)
        {
            if (side == EarStates.Left)
            {
                return hitDataLeft.HarmonicDistortionMeasurements.Count < 1 && hitDataLeft.FrequencyMeasurements.Count < 1;
            }

            return hitDataRight.HarmonicDistortionMeasurements.Count < 1 && hitDataRight.FrequencyMeasurements.Count < 1;
        }

        /// <summary>
        ///     sketchy method - currently used for the creation of back file
        ///     Thread safe.
        /// </summary>
        public Coupler QueryCouplerType(EarStates side)
        {
            lock (lockHitData)
            {
                EnsureDataAllocated();
                // Same as QueryCoupler apart from also allocating the other ear and reading the
                // right ear for any side other than Left.
                return (side == EarStates.Left ? hitDataLeft.Coupler : hitDataRight.Coupler);
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public DateTime QueryHitDate(EarStates side)
        {
            lock (lockHitData)
            {
                EnsureDataAllocated();
                // The time stamp is also what ActionData turns into the action id, so this date
                // identifies the ear's kernel action.
                return (side == EarStates.Left ? hitDataLeft.DateTime : hitDataRight.DateTime);
            }
        }

        /// <summary>
        /// Reads without taking the lock. Both spectrum arrays are copied, so callers get their own
        /// arrays, while isoR is returned as stored. The spectrum is null when none has arrived for
        /// that ear since CreateNewHitAction last reset it.
        /// </summary>
        public void QueryFftSpectrum(EarStates side, out IsoRSeries isoR, out Tuple<double[], double[]> spectrum)
        {
            Tuple<double[], double[]> spectrumTuppel = (side == EarStates.Left ? fftSpectrumLeft : fftSpectrumRight);
            isoR = (side == EarStates.Left ? fftIsoRLeft : fftIsoRRight);
            if (spectrumTuppel != null)
            {
                spectrum = new Tuple<double[], double[]>(spectrumTuppel.Item1.Clone() as double[],
                                                         spectrumTuppel.Item2.Clone() as double[]);
            }
            else
            {
                spectrum = null;
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public int? QueryHitBoxSerialNumber(EarStates side)
        {
            lock (lockHitData)
            {
                // GetHitData allocates a missing ear, so this and the getters below return a new
                // HitData's initial values instead of failing.
                return GetHitData(side).HitBoxSerialNumber;
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public int? QueryHitBoxCouplerMicSerialNumber(EarStates side)
        {
            lock (lockHitData)
            {
                return GetHitData(side).HitBoxCouplerMicSerialNumber;
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public Battery QueryBattery(EarStates side)
        {
            lock (lockHitData)
            {
                return GetHitData(side).Battery;
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public Coupler QueryCoupler(EarStates side)
        {
            lock (lockHitData)
            {
                return GetHitData(side).Coupler;
            }
        }

        /// <summary>
        ///     Thread safe.
        /// </summary>
        public int QueryDirectionalityAdaptation(EarStates side)
        {
            lock (lockHitData)
            {
                return GetHitData(side).DirectionalityAdaptation;
            }
        }
        #endregion

        /// <summary>
        ///     Tries to load the latest actions from the kernel.
        ///     Returns whether it succeded or not.
        ///     Thread safe.
        /// </summary>
        public Boolean GetActionsFromKernel()
        {
            // The newest actions are fetched before the lock is taken, so the kernel calls do not
            // run while lockHitData is held.
            IAction leftAct = KernelAccess.GetNewestAction(DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR);
            IAction rightAct = KernelAccess.GetNewestAction(DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR);

            var retValue = false;

            lock (lockHitData)
            {
                if (leftAct != null)
                {
                    // Each ear is allocated and refilled only when the kernel has an action for
                    // it. A failed conversion is logged and rethrown, and the right ear is then
                    // not processed.
                    EnsureDataAllocated(ensureLeft: true, ensureRight: false);
                    try
                    {
                        hitDataLeft.InitializeFrom(HitData.FromPluginMeasurementData(leftAct.MeasurementData));
                        retValue = true;
                    }
                    catch (Exception e)
                    {
                        ((TraceBase)OdsTrace.Instance).WriteError("DataHandler failed to initialize data Left: " +
                                                                  e.Message);
                        throw e;
                    }
                }

                if (rightAct != null)
                {
                    EnsureDataAllocated(ensureLeft: false, ensureRight: true);
                    try
                    {
                        hitDataRight.InitializeFrom(HitData.FromPluginMeasurementData(rightAct.MeasurementData));
                        retValue = true;
                    }
                    catch (Exception e)
                    {
                        ((TraceBase)OdsTrace.Instance).WriteError("DataHandler failed to initialize data Right: " +
                                                                  e.Message);
                        throw e;
                    }
                }

                // After loading, both ears exist even if the kernel had neither action, so readers
                // such as GetActionsForPrinting can use them.
                EnsureDataAllocated(ensureLeft: true, ensureRight: true);

                // Single values and listeners are refreshed only when at least one ear was loaded;
                // when neither action exists the method returns false.
                if (retValue)
                {
                    singleValuePersister.UpdateSingleValues(measurementEnding: false);
                }
            }

            if (retValue)
            {
                OnHitDataChanged(HiTestTypes.None);
            }

            return retValue;
        }

        /// <summary>
        ///     Creates new Hit data. Beginning if thisoperation, editing rights are acquired through this method.
        ///     Thread safe.
        /// </summary>
        /// <param name="sides">The side(s) to create new hit data for</param>
        /// <param name="openForEdit">Whether to obtain edit rights</param>
        /// <returns>True when hit data has been successfully created</returns>
        public Boolean CreateNewHitAction(EarStates sides, Boolean openForEdit)
        {
            // Edit rights on the affected ears are given back first. If the kernel refuses,
            // nothing is reset and the method returns false.
            switch (sides)
            {
                case EarStates.Left:
                    if (!EndEditing(new[] { DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR }))
                    {
                        return false;
                    }
                    break;
                case EarStates.Right:
                    if (!EndEditing(new[] { DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR }))
                    {
                        return false;
                    }
                    break;
                case EarStates.Both:
                    if (!EndEditing(new[]
                    {
                        DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR, DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR
                    }))
                    {
                        return false;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("sides");
            }
            HiTestTypes runningtest;
            lock (lockHitData)
            {
                KernelAccess.GetRunningMode();
                // The test type is read under the lock so the event below reports the test that
                // was running when the data was reset.
                runningtest = currentTest;
                switch (sides)
                {

                    case EarStates.Left:
                        EnsureDataAllocated(ensureLeft: true, ensureRight: false);
                        // The existing object is overwritten from a new HitData, which keeps the
                        // instance but brings a current time stamp, this module's id and no
                        // measurements. The ear's stored FFT spectrum is dropped as well.
                        hitDataLeft.InitializeFrom(new HitData(ModuleId, DateTime.Now));
                        fftSpectrumLeft = null;
                        // Whether BeginEditing obtains edit rights does not change the return
                        // value of this method.
                        if (openForEdit)
                        {
                            BeginEditing(EarStates.Left);
                        }
                        break;
                    case EarStates.Right:
                        EnsureDataAllocated(ensureLeft: false, ensureRight: true);
                        hitDataRight.InitializeFrom(new HitData(ModuleId, DateTime.Now));
                        fftSpectrumRight = null;
                        if (openForEdit)
                        {
                            BeginEditing(EarStates.Right);
                        }
                        break;
                    case EarStates.Both:
                        EnsureDataAllocated(ensureLeft: true, ensureRight: true);
                        hitDataLeft.InitializeFrom(new HitData(ModuleId, DateTime.Now));
                        hitDataRight.InitializeFrom(new HitData(ModuleId, DateTime.Now));
                        fftSpectrumLeft = null;
                        fftSpectrumRight = null;
                        if (openForEdit)
                        {
                            BeginEditing(EarStates.Left);
                            BeginEditing(EarStates.Right);
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("sides");
                }
                // With no test running, this recomputes all single values from the reset ear data.
                singleValuePersister.UpdateSingleValues(measurementEnding: false);
            }

            OnHitDataChanged(runningtest);
            return true;
        }


        /// <summary>
        ///     The action data part is updated, so that the measurement is saved with a new action id.
        ///     Thread safe.
        /// </summary>
        public void CreateNewBasedOnExisting(EarStates earStates)
        {
            // Only the time stamp and the module id change. Because ActionData derives the action
            // id from the time stamp, the next save creates a new action owned by this module. The
            // affected ears must already be allocated.
            lock (lockHitData)
            {
                if (earStates == EarStates.Left || earStates == EarStates.Both)
                {
                    hitDataLeft.DateTime = DateTime.Now;
                    hitDataLeft.ModuleId = ModuleId;
                }
                if (earStates == EarStates.Right || earStates == EarStates.Both)
                {
                    hitDataRight.DateTime = DateTime.Now;
                    hitDataRight.ModuleId = ModuleId;
                }
            }
            OnHitDataChanged(HiTestTypes.None);
        }

        public void Remove(HiTestTypes hiTest, EarStates side)
        {
            // The persister clears the measurements and single values of the test, informs the
            // kernel and raises HitDataChanged.
            singleValuePersister.Remove(hiTest, side);
        }

        /// <summary>
        /// Optional numbers default to Nonsense.value, which counts as not a number. Frequency-type
        /// tests and distortion need signalLevel, input/output needs frequency, and free style
        /// tests need freeStyleStart.
        /// </summary>
        public void BeginTest(EarStates side, HitStandard hitStandard, HiTestTypes hiTestType, double signalLevel = Nonsense.value,
                              double[] spaFrequency = null, double frequency = Nonsense.value,
                              Int32 directionalityAdaptation = 0, FreeStyleMeasStart freeStyleStart = null)
        {
            ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler BeginTest:" + Converter.HiTestTypesToString(hiTestType));
            // Only one test may run at a time, so EndTest has to be called before the next
            // BeginTest.
            if (currentTest != HiTestTypes.None)
            {
                throw new NotSupportedException(
                    "Two tests running at the same time is not supported. We have currentTest = " + currentTest);
            }

            // Edit rights are requested before the lock is taken because BeginEditing may call the
            // kernel; a refusal is acted on inside the lock.
            bool beginEditingResult = BeginEditing(side);

            HiTestTypes runningTest;
            lock (lockHitData)
            {
                HitData hitData = GetHitData(side);
                if (beginEditingResult == false)
                {
                    // A refusal throws before any data is touched.
                    throw new NotSupportedException("Action can not be edited");
                }
                // SPA frequencies are replaced only when given; otherwise the ear keeps its
                // previous ones, which findDerivedFrequencyValues later averages over.
                if(spaFrequency != null)
                {
                    saveSPAfrequencies(side, hitData, spaFrequency);
                }

                hitData.HitStandard = hitStandard;

                // The current measurement references are cleared before the switch below assigns
                // the ones for this test.
                currentFreeStyleMeasurement = null;
                currentFrequencyMeasurement = null;
                currentFreeStyleMeasurement = null;

                // The coupler type from the general settings is adopted only while the ear holds
                // no distortion or frequency data.
                if (isHitDataEmpty(side))
                {
                    hitData.Coupler = Config.Instance.GeneralMeasurementSettings.CouplerType;
                }

                switch (hiTestType)
                {
                    case HiTestTypes.FrequencySweep:
                    case HiTestTypes.FrontSweep:
                    case HiTestTypes.RearSweep:
                    case HiTestTypes.MaximumOutputMatching:
                    case HiTestTypes.MaximumOutputComparing:
                    case HiTestTypes.MatchingRTSPowerOn:
                    case HiTestTypes.parametricMF:
                        // Nonsense.value counts as not a number, so a call that omits signalLevel
                        // throws here.
                        if (CommonConstants.IsNotANumber(signalLevel))
                        {
                            throw new ArgumentException("A signal Level is required to start a frequency measurement");
                        }

                        {
                            // An existing measurement of the same data type is reused, so each
                            // type keeps one curve per ear. Only when none exists is a new one
                            // added with the given level.
                            HitDataTypes hitDataType = hiTestType.ToHitDataTypes();
                            currentFrequencyMeasurement = hitData.FrequencyMeasurements.FirstOrDefault(f => f.HitDataType == hitDataType) ??
                                AddNewFrequencyMeasurement(side, hitDataType, signalLevel);
                        }
                        // The level is overwritten because a reused measurement may carry the
                        // level of an earlier run.
                        currentFrequencyMeasurement.SignalLevel = signalLevel;
                        // Empties the current curve. For a front sweep it also empties the same
                        // ear's rear sweep, and the next statement removes every single value of
                        // this side whose flags include this test's data type.
                        clearFrequencyMeasurements(side, hiTestType.ToHitDataTypes());

                        // On new Frequency Measurement "reset" the relevant SingleValueMeasurements
                        singleValuePersister.RemoveAll(
                            v => v.Side == side && v.HitDataType.HasFlag(hiTestType.ToHitDataTypes()));

                        // A front or rear sweep also removes the values derived from both sweeps.
                        // It stores the directionality adaptation that later becomes the Duration
                        // of the average output value.
                        if (hiTestType.ToHitDataTypes() == HitDataTypes.FrontSweep ||
                            hiTestType.ToHitDataTypes() == HitDataTypes.RearSweep)
                        {
                            singleValuePersister.RemoveAll(
                                v => v.Side == side && v.HitDataType.HasFlag(HitDataTypes.DERIVED_FROM_FRONT_AND_REAR));
                            hitData.DirectionalityAdaptation = directionalityAdaptation;
                        }

                        break;

                    case HiTestTypes.InputOutput:
                        if (CommonConstants.IsNotANumber(frequency))
                        {
                            throw new ArgumentException(
                                "A frequency is required to start an input/output measurement");
                        }
                        // Input/output keeps a single measurement per ear: all earlier ones are
                        // removed before a new one at the given frequency is added.
                        hitData.InputOutputMeasurements.Clear();
                        currentInputOutputMeasurement = AddNewInputOutputMeasurement(side, frequency);
                        currentInputOutputMeasurement.Curve.Clear();
                        singleValuePersister.RemoveAll(
                            v => v.Side == side && v.HitDataType.HasFlag(HitDataTypes.InputOutput));
                        break;

                    case HiTestTypes.Distortion:
                        if (CommonConstants.IsNotANumber(signalLevel))
                        {
                            throw new ArgumentException(
                                "A signal Level is required to start distortion measurements");
                        }
                        // Distortion reuses the measurement with exactly the same signal level.
                        // Levels 60 and 70 therefore give two curves, while repeating 70 clears
                        // and refills the existing curve.
                        currentHarmonicDistortionMeasurement =
                            hitData.HarmonicDistortionMeasurements.FirstOrDefault(d => d.SignalLevel == signalLevel) ??
                            AddNewHarmonicDistortionMeasurement(side, signalLevel);
                        currentHarmonicDistortionMeasurement.Curve.Clear();
                        break;

                    case HiTestTypes.Current:
                        singleValuePersister.RemoveAll(v => v.Side == side && v.HitDataType == HitDataTypes.CURRENT);
                        // Single-value tests reset their stored result to Nonsense.value, so
                        // NewSingleValueData and the persister can tell whether a value has
                        // arrived since the test began.
                        hitData.BatteryCurrent = Nonsense.value;
                        hitData.BatteryCurrentFrequency = frequency;
                        break;

                    case HiTestTypes.EquivalentInputNoise:
                        singleValuePersister.RemoveAll(v => v.Side == side && v.HitDataType == HitDataTypes.EQUIVALENT_INPUT_NOISE_OR_OUTPUT_NOISE);
                        hitData.EquivalentInputNoise = Nonsense.value;
                        break;

                        // OutputTest is just a sales name for AttackReleaseTime
                    case HiTestTypes.AttackReleaseTime:
                        // Both times are reset for the attack/release test, and NewSingleValueData
                        // then fills attack first and release second. The frequency passed in
                        // replaces the stored one, even when it is Nonsense.value.
                        singleValuePersister.RemoveAll(v => v.Side == side &&
                                                            (v.HitDataType.HasFlag(HitDataTypes.ATTACK_TIME) ||
                                                             v.HitDataType.HasFlag(HitDataTypes.RELEASE_TIME) ||
                                                             v.HitDataType.HasFlag(HitDataTypes.FREQUENCY_FOR_ATTACK_RELEASE_TEST)));
                        hitData.AttackReleaseFrequency = frequency;
                        hitData.AttackTime = Nonsense.value;
                        hitData.ReleaseTime = Nonsense.value;
                        break;

                    case HiTestTypes.Telecoil:
                        // Telecoil and retro SPL only remove their single values here; the stored
                        // result is overwritten when the test delivers a value.
                        singleValuePersister.RemoveAll(v => v.Side == side && v.HitDataType.HasFlag(HitDataTypes.MASL_FOR_TELE_COIL));
                        break;
                    case HiTestTypes.RetroSpl:
                        singleValuePersister.RemoveAll(v => v.Side == side && v.HitDataType.HasFlag(HitDataTypes.REAR_TRANSMISSION_SUBSTITUTION));
                        break;

                    default:
                        // Each free style run adds a new measurement built from freeStyleStart,
                        // marks the start as running and restarts FFT averaging. A null
                        // freeStyleStart fails at the first use.
                        if (Converter.IsFreeStyle(hiTestType))
                        {
                            HitDataTypes hitDataType = hiTestType.ToHitDataTypes();
                            freeStyleStart.IsRunning = true;
                            currentFreeStyleStart = freeStyleStart;
                            currentFreeStyleMeasurement = AddNewFreeStyleMeasurement(side, freeStyleStart);

                            // Used to recalculate FreeStyle FFT graph line
                            fftSpectrum1SumSq = null;
                            fftSpectrum2SumSq = null;
                            fftSpectrumSumCount = 0;
                            fftSpectrumSumSkippedCount = 0;
                        }
                        else
                        {
                            // Any other test type is rejected; by then edit rights were taken, and
                            // any SPA frequencies and the standard were already stored.
                            throw new ArgumentOutOfRangeException("hiTestType");
                        }

                        break;
                }
                // The side and the test are recorded only after setup succeeded, so a throw
                // earlier leaves currentTest at None and BeginTest can be called again.
                currentMeasurementSide = side;
                currentTest = hiTestType;
                runningTest = currentTest;
            }
            OnHitDataChanged(runningTest);
        }

        /// <summary>
        /// Empties the current curve. For a front sweep it also empties the same ear's rear sweep,
        /// and SingleOrDefault throws if that ear holds more than one rear sweep.
        /// </summary>
        private void clearFrequencyMeasurements(EarStates side, HitDataTypes hitDataType)
        {
            currentFrequencyMeasurement.Curve.Clear();

            if (hitDataType == HitDataTypes.FrontSweep)
            {
                FrequencyMeasurement rearSweepMeas = GetHitData(side).FrequencyMeasurements.SingleOrDefault(f => f.HitDataType == HitDataTypes.RearSweep);
                if (rearSweepMeas != null)
                {
                    rearSweepMeas.Curve.Clear();
                }
            }
        }

        private void saveSPAfrequencies(EarStates side, HitData hitData, double[] spaFrequency)
        {
            hitData.MeasCond.SpaFrequencies = spaFrequency;
        }

        public void EndTest()
        {
            ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler EndTest: " + Converter.HiTestTypesToString(currentTest));
            // Without a running test this does nothing.
            if (currentTest == HiTestTypes.None)
            {
                return;
            }

            HiTestTypes runningTest;
            HitData clone;
            DataType dataType = DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR;
            lock (lockHitData)
            {
                // Single values are derived while currentTest still names the finished test,
                // because the persister branches on it; the test is reset to None just after.
                singleValuePersister.UpdateSingleValues(measurementEnding: true);

                // The clone sent to the kernel is taken under the lock, so later changes to the
                // live data do not alter what is saved.
                if (currentMeasurementSide == EarStates.Left)
                {
                    clone = (HitData)hitDataLeft.Clone();
                    dataType = DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR;
                }
                else
                {
                    clone = (HitData)hitDataRight.Clone();
                    dataType = DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR;
                }


                runningTest = currentTest;
                currentTest = HiTestTypes.None;
                currentFreeStyleStart = null;

                // A parametricMF test stops here. Its data stays local, and no kernel update,
                // event or list rebuild follows.
                if (runningTest == HiTestTypes.parametricMF)
                {
                    return;
                }
            }

            // The kernel update and the event happen outside the lock; the action description
            // names the finished test.
            var actionDescriptionString = Converter.HiTestTypeToPerformanceDescription(runningTest);
            KernelAccess.ChangeData(dataType, clone, UpdateMeasurement, actionDescriptionString);

            OnHitDataChanged(runningTest);

            // OnHitDataChanged rebuilds the lists only for None, so they are rebuilt here
            // explicitly now that no free style start is set.
            UpdateFreeStyleList();
        }




        /// <summary>
        /// Replaces the whole current curve with a list copy of the points. Unlike
        /// NewFrequencyData, it targets only the frequency measurement field and never a free style
        /// curve.
        /// </summary>
        public void NewFrequencyCurve(IEnumerable<FrequencyPoint> frequencyCurve)
        {
            HiTestTypes runningtest;
            lock (lockHitData)
            {
                runningtest = currentTest;
                ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler NewFrequencyCurve");
                if (frequencyCurve == null)
                {
                    throw new ArgumentException("Please supply valid frequencyCurve");
                }
                // currentTest is checked as well, so a curve arriving after EndTest is rejected
                // even though the measurement reference is still set.
                if (currentTest == HiTestTypes.None || currentFrequencyMeasurement == null)
                {
                    throw new ArgumentException("Please start measurement first");
                }
                currentFrequencyMeasurement.Curve = frequencyCurve.ToList();
            }
            OnHitDataChanged(runningtest);
        }

        /// <summary>
        ///     Adds a new frequency sweep point to the current frequency sweep created earlier with
        ///     DataHandler createNewAction and startFrequencyMeasurement. Can only handle one curve at a time
        /// </summary>
        public void NewFrequencyData(IEnumerable<FrequencyPoint> frequencyPoints)
        {
            // Appends to the free style curve when one is active, otherwise to the frequency
            // measurement; the event is raised after the lock is released.
            HiTestTypes runningtest;
            lock (lockHitData)
            {
                runningtest = currentTest;
                ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler NewFrequencyData");
                if (frequencyPoints == null)
                {
                    throw new ArgumentException("Please supply valid frequencyPoints");
                }
                if (currentTest == HiTestTypes.None || currentFrequencyCurve == null)
                {
                    throw new ArgumentException("Please start measurement first");
                }
                currentFrequencyCurve.AddRange(frequencyPoints);
            }
            OnHitDataChanged(runningtest);
        }

        public void NewFrequencyData(FrequencyPoint frequencyPoint)
        {
            // Wraps the point in a one-element list so both overloads share the checks and the
            // event.
            var freqPoints = new List<FrequencyPoint>() { frequencyPoint };

            NewFrequencyData(freqPoints);
        }

        /// <summary>
        ///     Adds new input/output point to the current input/output measurement created earlier with
        ///     DataHandler createNewAction and startInputOutputMeasurement.
        /// </summary>
        public void NewInputOutputData(InputOutputPoint inputOutputPoint = null)
        {
            // The parameter is optional, but a null point throws, so callers must always pass one.
            HiTestTypes runningtest;
            lock (lockHitData)
            {
                runningtest = currentTest;
                ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler NewInputOutputData");
                if (inputOutputPoint == null)
                {
                    throw new ArgumentException("Please supply a valid inputOutputPoint");
                }
                if (currentTest == HiTestTypes.None || currentInputOutputCurve == null)
                {
                    throw new ArgumentException("Please start measurement first");
                }
                currentInputOutputCurve.Add(inputOutputPoint);
            }
            OnHitDataChanged(runningtest);
        }

        /// <summary>
        ///     Adds distortion data to the distortion measurement that was created prior to this call through
        ///     DataHandler.CreateNewAction and DataHandler.startDistortionMeasurement.
        /// </summary>
        public void NewHarmonicDistortionData(DistortionPoint distortionPoint)
        {
            // Appends to the distortion measurement chosen by BeginTest for the signal level that
            // was requested.
            HiTestTypes runningtest;
            lock (lockHitData)
            {
                runningtest = currentTest;
                ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler NewHarmonicDistortionData");
                if (distortionPoint == null)
                {
                    throw new ArgumentException("Please supply a valid distortionPoint");
                }
                if (currentTest == HiTestTypes.None || currentHarmonicDistortionMeasurement == null)
                {
                    throw new ArgumentException("Please start measurement first");
                }
                currentHarmonicDistortionMeasurement.Curve.Add(distortionPoint);
            }
            OnHitDataChanged(runningtest);
        }

        /// <summary>
        ///     Adds single valued data to each kind of test where this makes sense.
        /// </summary>
        public void NewSingleValueData(Double value)
        {
            // Routes the value to one field of the current ear's data according to the running
            // test, then calls the persister without the ending flag.
            HiTestTypes runningtest;
            lock (lockHitData)
            {
                runningtest = currentTest;
                ((TraceBase)OdsTrace.Instance).WriteVerbose("DataHandler NewSingleValueData");
                switch (currentTest)
                {
                    case HiTestTypes.None:
                        throw new ArgumentException("Please start measurement first");

                    // Curve-producing tests reject single values. Front sweep, rear sweep,
                    // parametricMF and free style tests fall to the default case and throw
                    // ArgumentOutOfRangeException.
                    case HiTestTypes.FrequencySweep:
                    case HiTestTypes.MaximumOutputComparing:
                    case HiTestTypes.MaximumOutputMatching:
                    case HiTestTypes.Distortion:
                    case HiTestTypes.InputOutput:
                        throw new ArgumentException(
                            "The started measurement does not give a single value as result");


                    case HiTestTypes.Current:
                        GetHitData(currentMeasurementSide).BatteryCurrent = value;
                        break;


                    case HiTestTypes.EquivalentInputNoise:
                        //EquivalentInputNoise can be both EIN and EON. We don't want to overwrite EIN by EON.
                        if (CommonConstants.IsNotANumber(GetHitData(currentMeasurementSide).EquivalentInputNoise))
                        {
                            // Only the first value after BeginTest is kept; later values for the
                            // same test are dropped.
                            GetHitData(currentMeasurementSide).EquivalentInputNoise = value;
                        }
                        break;


                    case HiTestTypes.Telecoil:
                        // Stored as an input/output point with input 1 and the value lowered by
                        // 20; a value of 100 gives an Output of 80, which the persister reports.
                        GetHitData(currentMeasurementSide).TelecoilMasl = new InputOutputPoint(1, value - 20);
                        break;


                    case HiTestTypes.AttackReleaseTime:
                        //Outputtest (AttackReleaseTimes) can be both attack and release. We don't want to overwrite release by attack.
                        if (CommonConstants.IsNotANumber(GetHitData(currentMeasurementSide).AttackTime))
                        {
                            // The first value fills the attack time, the second fills the release
                            // time, and later values are ignored. The frequency takes a value here
                            // only if BeginTest got none, in which case it is set from the first
                            // value: values 12 and then 50 give attack 12, release 50 and
                            // frequency 12.
                            GetHitData(currentMeasurementSide).AttackTime = value;
                        }
                        else if (CommonConstants.IsNotANumber(GetHitData(currentMeasurementSide).ReleaseTime))
                        {
                            GetHitData(currentMeasurementSide).ReleaseTime = value;
                        }
                        if (CommonConstants.IsNotANumber(GetHitData(currentMeasurementSide).AttackReleaseFrequency))
                        {
                            GetHitData(currentMeasurementSide).AttackReleaseFrequency = value;
                        }
                        break;

                    case HiTestTypes.RetroSpl:
                        // Each call overwrites the previous retro SPL value; no first-value rule
                        // applies here.
                        GetHitData(currentMeasurementSide).SpaOfOspl90ForRts = value;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // While a test runs, this call adds no values, because every branch of
                // UpdateSingleValues other than None requires measurementEnding; it only writes
                // the current list to the trace when a branch changes it.
                singleValuePersister.UpdateSingleValues(measurementEnding: false);
            }
            OnHitDataChanged(runningtest);
        }


        /// <summary>
        ///     Adds reference test gain to the current measurement as part of the filter style detection algorithm
        /// </summary>
        /// <param name="value"></param>
        /// <param name="side"></param>
        public void NewReferenceTestGainValue(double value, EarStates side)
        {
            // Stored without edit rights or a kernel update. findDerivedFrequencyValues uses it as
            // the reference gain when there is no matching RTS SPA gain.
            lock (lockHitData)
            {
                GetHitData(side).ReferenceTestGain = value;
            }
        }

        /// <summary>
        ///     Sets reference test gain to Nonsense.value of the current measurement as part of the filter style detection
        ///     algorithm
        /// </summary>
        /// <param name="side"></param>
        public void ClearReferenceTestGainValue(EarStates side)
        {
            lock (lockHitData)
            {
                // Nonsense.value marks the reference gain as absent for that comparison.
                GetHitData(side).ReferenceTestGain = Nonsense.value;
            }
        }

        public void SetCoupler(EarStates side, Coupler coupler)
        {
            // Without edit rights only an error is logged and the coupler stays unchanged; on
            // success the ear's data is sent to the kernel with no description.
            if (BeginEditing(side) == false)
            {
                ((TraceBase)OdsTrace.Instance).WriteError("DataHandler: SetCoupler - Edit Not Allowed!");
                return;
            }

            GetHitData(side).Coupler = coupler;
            kernelAccessChangeData(side);
        }
        public void ModifyGeneralMeasurementSettings (EarStates side, Coupler couplerType)
        {
            // Changes only the general setting; the stored data of both ears keeps its coupler.
            Config.Instance.GeneralMeasurementSettings.CouplerType = couplerType;
        }

        public void UpdateGeneralMeasurement_CouplerType(EarStates side, Coupler couplerType)
        {
            // Copies the general setting, not the couplerType argument, onto the ear, and only
            // while the ear has no distortion or frequency data.
            if (isHitDataEmpty(side) == true)
            {
                    var newCouplerType = Config.Instance.GeneralMeasurementSettings.CouplerType;
                    SetCoupler(side, newCouplerType);
            }
        }
        public void SetDirectionalityAdaptation(EarStates side, int directionalityAdaptation)
        {
            // Same pattern as SetCoupler: edit rights first, then the change and a kernel update
            // for that ear.
            if (BeginEditing(side) == false)
            {
                ((TraceBase)OdsTrace.Instance).WriteError("DataHandler: SetDirectionalityAdaptation - Edit Not Allowed!");
                return;
            }

            GetHitData(side).DirectionalityAdaptation = directionalityAdaptation;
            kernelAccessChangeData(side);
        }

        /// <summary>
        /// For each requested ear, a clone is taken under the lock and sent to the kernel after the
        /// lock is released; a null description is passed through as it is.
        /// </summary>
        private void kernelAccessChangeData(EarStates side, string actionDescription = null)
        {
            if (side == EarStates.Left || side == EarStates.Both)
            {
                HitData hitData;
                lock (lockHitData)
                {
                    hitData = (HitData)hitDataLeft.Clone();
                }
                KernelAccess.ChangeData(DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR, hitData, UpdateMeasurement, actionDescription);
            }
            if (side == EarStates.Right || side == EarStates.Both)
            {
                HitData hitData;
                lock (lockHitData)
                {
                    hitData = (HitData)hitDataRight.Clone();
                }
                KernelAccess.ChangeData(DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR, hitData, UpdateMeasurement, actionDescription);
            }
        }

        /// <summary>
        /// Writes locally only. No edit rights are requested and no kernel update is made, so the
        /// kernel receives these values with the ear's next save.
        /// </summary>
        public void SetHitBoxDetails(EarStates side, int? hitBoxSn, int? couplerMicSn, Battery battery)
        {
            lock (lockHitData)
            {
                HitData hitData = GetHitData(side);
                hitData.HitBoxSerialNumber = hitBoxSn;
                hitData.HitBoxCouplerMicSerialNumber = couplerMicSn;
                hitData.Battery = battery;
            }
        }

        public void SetHiData(EarStates side, String typeName, String serialNo)
        {
            if (BeginEditing(side) == false)
            {
                ((TraceBase)OdsTrace.Instance).WriteError("DataHandler: SetHiData - Edit Not Allowed!");
                return;
            }

            // Both ears are allocated before the serial number and type name are written and a
            // clone of each changed ear goes to the kernel.
            EnsureDataAllocated();

            HitData hitData;
            if (side == EarStates.Left || side == EarStates.Both)
            {
                lock (lockHitData)
                {
                    hitDataLeft.HiData.SerialNo = serialNo;
                    hitDataLeft.HiData.TypeName = typeName;
                    hitData = (HitData)hitDataLeft.Clone();
                }
                KernelAccess.ChangeData(DataType.NOAH_DATATYPECODE_HIT_DATA_LEFT_EAR, hitData, UpdateMeasurement, StringResource.HiDetails);
            }
            if (side == EarStates.Right || side == EarStates.Both)
            {
                lock (lockHitData)
                {
                    hitDataRight.HiData.SerialNo = serialNo;
                    hitDataRight.HiData.TypeName = typeName;
                    hitData = (HitData)hitDataRight.Clone();
                }
                KernelAccess.ChangeData(DataType.NOAH_DATATYPECODE_HIT_DATA_RIGHT_EAR, hitData, UpdateMeasurement, StringResource.HiDetails);
            }
        }

        /// <summary>
        /// Stores the latest spectrum for the current ear without taking the lock. During a free
        /// style test it also keeps a running RMS average per bin and rewrites the free style curve
        /// from it.
        /// </summary>
        public void NewFftSpectrum(Tuple<double[], double[]> fftSpectrum, IsoRSeries isoR, FftData fftData)
        {
            if (currentMeasurementSide == EarStates.Left)
            {
                fftSpectrumLeft = fftSpectrum;
                fftIsoRLeft = isoR;
            }
            else
            {
                fftSpectrumRight = fftSpectrum;
                fftIsoRRight = isoR;
            }

            // the following allows smoothing of the FFT to work on FreeStyle Graphs
            if (currentTest == HiTestTypes.FreeStyleSweep ||
                currentTest == HiTestTypes.FreeStyleFixed ||
                currentTest == HiTestTypes.FreeStyleSpectrum)
            {
                lock (lockHitData)
                {
                    // With post-increment, calls 1 to 3 of a test see skip true and restart the
                    // sums, so averaging runs from call 3 on. After call 5 the mean covers calls
                    // 3, 4 and 5.
                    bool skip = fftSpectrumSumSkippedCount++ < 3;
                    int specSize = fftData.Ch1Fft.Length;

                    // The sums are sized from the spectrum that allocates them, so later spectra
                    // of the same test must have the same length.
                    if (skip || fftSpectrum1SumSq == null || fftSpectrum2SumSq == null)
                    {
                        fftSpectrum1SumSq = new double[specSize];
                        fftSpectrum2SumSq = new double[specSize];
                        fftSpectrumSumCount = 0;
                    }

                    // Sum Of Squares
                    fftSpectrumSumCount++;
                    double ch1Fft, ch2Fft;

                    var fftSpectrum1SumSqMean = new double[specSize];
                    var fftSpectrum2SumSqMean = new double[specSize];
                    for (int i = 0; i < specSize; i++)
                    {
                        ch1Fft = fftData.Ch1Fft[i];
                        ch2Fft = fftData.Ch2Fft[i];
                        fftSpectrum1SumSq[i] += ch1Fft * ch1Fft;
                        fftSpectrum2SumSq[i] += ch2Fft * ch2Fft;
                        
                        // Root mean square per bin over the calls summed so far: magnitudes 3 and
                        // 4 give sqrt((9 + 16) / 2), about 3.54.
                        fftSpectrum1SumSqMean[i] = Math.Sqrt(fftSpectrum1SumSq[i] / fftSpectrumSumCount);
                        fftSpectrum2SumSqMean[i] = Math.Sqrt(fftSpectrum2SumSq[i] / fftSpectrumSumCount);
                    }

                    // Both channel averages are converted to the IsoR80 series using the
                    // spectrum's frequency resolution.
                    double[] ch1Fft_mean_ISO = DspLib.ConvertToIsoR(fftSpectrum1SumSqMean.ToList().AsReadOnly(),
                                                                    fftData.FrequencyResolution, IsoRSeries.IsoR80, true);

                    double[] ch2Fft_mean_ISO = DspLib.ConvertToIsoR(fftSpectrum2SumSqMean.ToList().AsReadOnly(),
                                                                    fftData.FrequencyResolution, IsoRSeries.IsoR80, true);

                    // Freestyle graph - insert only smoothed values between 160 and 320
                    currentFrequencyCurve.Clear();
                    // The curve is replaced, not extended. Each call clears it and adds one point
                    // for every index from 160 to 320 inclusive, 161 points in all, each with its
                    // frequency from DspLib.IsoR80 and the two channel averages.
                    for (int i = 160; i <= 320; i++)
                    {
                        // these are smoothed in time values already
                        var airPoint = new FrequencyPoint(DspLib.IsoR80[i],
                                                          ch1Fft_mean_ISO[i], ch2Fft_mean_ISO[i]);
                        currentFrequencyCurve.Add(airPoint);
                    }
                }
                // Raised after the lock is released and only during free style tests.
                OnHitDataChanged(currentTest);
            }
        }
        #endregion

        #region Singletons

        /// <summary>
        /// Static, so it also guards creation of the singleton. Every lock in this class uses it,
        /// and because C# locks are reentrant, guarded methods can call one another.
        /// </summary>
        private static readonly object lockHitData = new object(); // Used as lock to ensure that only one thread at a time accesses hitData Objectm

        /// <summary>
        /// Holds the single values of both ears in one list and recalculates them from the
        /// DataHandler singleton's current test, ear and data. It reads everything through
        /// DataHandler.Instance, so it can only be used after that instance exists.
        /// </summary>
        private class SingleValuePersister
        {
            /// <summary>
            ///     Called after a measurement has ended. This method triggers the calculation of single valued data from measurement
            ///     data entered.
            ///     Should be refactored to events in hit data or EndMeasurement?
            ///     Must NEVER get locks on the kernel, because we use this method from a kernel notification.
            /// </summary>
            internal void UpdateSingleValues(bool measurementEnding = false)
            {
                // Controls only whether the list is written to the trace at the end.
                bool singleValuesChanged = false;

                // Works on the ear of the running or last test; for None the full rebuild below
                // ignores this and walks both ears.
                EarStates side = Instance.currentMeasurementSide;
                HitData hitData = Instance.GetHitData(side);
                List<FrequencyMeasurement> freqMeasurements;
                // With no test running, the list is rebuilt from scratch. For a running test,
                // values are only added, and only when measurementEnding is true, which relies on
                // BeginTest having removed the test's old values.
                switch (Instance.currentTest)
                {
                    case HiTestTypes.None:
                        // We're asked to "update all": everything is cleared and calculated again.
                        persistedSingleValues.Clear();
                        UpdateAllSingleValues();
                        singleValuesChanged = true;
                        break;

                    case HiTestTypes.FrequencySweep:
                    case HiTestTypes.MatchingRTSPowerOn:
                    case HiTestTypes.MaximumOutputComparing:
                    case HiTestTypes.MaximumOutputMatching:
                        if (measurementEnding)
                        {
                            // Frequency-type tests derive the loudest band, gains, SPA averages
                            // and tolerance bounds from the finished curve using the ear's stored
                            // SPA frequencies.
                            findDerivedFrequencyValues(Instance.currentFrequencyMeasurement, Instance.currentMeasurementSide, hitData.MeasCond.SpaFrequencies);
                            singleValuesChanged = true;
                        }
                        break;

                    case HiTestTypes.RearSweep:
                        if (measurementEnding)
                        {
                            // A finished rear sweep is paired with the same ear's front sweep; the
                            // query returns clones from both ears filtered to this side.
                            freqMeasurements =
                                Instance.QueryFrequencyMeasurements(
                                    freqSweep => freqSweep.HitDataType == HitDataTypes.FrontSweep && freqSweep.Side == side).ToList();
                            logFrontErrorIfPresent(freqMeasurements);
                            // A directionality result needs exactly one front sweep for this side.
                            // The call before this one logs any other count, and no result is
                            // made then.
                            if (freqMeasurements.Count == 1)
                            {
                                // Front minus the rear sweep that just finished, with the ear's
                                // directionality adaptation passed on for the average output
                                // value.
                                FrequencyMeasurement curveFromResult = freqMeasurements.Single().Subtract(Instance.currentFrequencyMeasurement);

                                findDerivedFrequencyValues(curveFromResult, Instance.currentMeasurementSide, hitData.MeasCond.SpaFrequencies, hitData.DirectionalityAdaptation);
                                singleValuesChanged = true;
                            }
                        }
                        break;

                    case HiTestTypes.InputOutput:
                        if (measurementEnding)
                        {
                            // The knee point is taken from the measurement filled during this
                            // test.
                            findKneePoint(Instance.currentInputOutputMeasurement, side);
                            singleValuesChanged = true;
                        }
                        break;

                    case HiTestTypes.Current:
                        if (measurementEnding)
                        {
                            // Each single-value test adds its entry only if a value arrived; a
                            // field still at Nonsense.value adds nothing.
                            if (!CommonConstants.IsNotANumber(hitData.BatteryCurrent))
                            {
                                persistedSingleValues.Add(new SingleValueMeasurement
                                {
                                    Side = side,
                                    HitDataType = HitDataTypes.CURRENT,
                                    Value = hitData.BatteryCurrent
                                });
                                singleValuesChanged = true;
                            }
                        }
                        break;
                    case HiTestTypes.EquivalentInputNoise:
                        if (measurementEnding)
                        {
                            if (!CommonConstants.IsNotANumber(hitData.EquivalentInputNoise))
                            {
                                persistedSingleValues.Add(new SingleValueMeasurement
                                {
                                    Side = side,
                                    HitDataType = HitDataTypes.EQUIVALENT_INPUT_NOISE_OR_OUTPUT_NOISE,
                                    Value = hitData.EquivalentInputNoise
                                });
                                singleValuesChanged = true;
                            }
                        }
                        break;

                    case HiTestTypes.AttackReleaseTime:
                        if (measurementEnding)
                        {
                            if (!CommonConstants.IsNotANumber(hitData.AttackTime))
                            {
                                persistedSingleValues.Add(new SingleValueMeasurement
                                {
                                    Side = side,
                                    HitDataType = HitDataTypes.ATTACK_TIME,
                                    Value = hitData.AttackTime,
                                    Frequency = hitData.AttackReleaseFrequency
                                });
                            }
                            if (!CommonConstants.IsNotANumber(hitData.ReleaseTime))
                            {
                                persistedSingleValues.Add(new SingleValueMeasurement
                                {
                                    Side = side,
                                    HitDataType = HitDataTypes.RELEASE_TIME,
                                    Value = hitData.ReleaseTime,
                                    Frequency = hitData.AttackReleaseFrequency
                                });
                            }
                            // Marked as changed even when neither time arrived, which affects only
                            // the trace output below.
                            singleValuesChanged = true;
                        }

                        break;

                    case HiTestTypes.Telecoil:
                        if (measurementEnding)
                        {
                            if (hitData.TelecoilMasl != null)
                            {
                                persistedSingleValues.Add(new SingleValueMeasurement
                                {
                                    Side = side,
                                    HitDataType = HitDataTypes.MASL_FOR_TELE_COIL,
                                    Value = hitData.TelecoilMasl.Output
                                });
                                singleValuesChanged = true;
                            }
                        }

                        break;

                    case HiTestTypes.RetroSpl:
                        if (measurementEnding)
                        {
                            if (!CommonConstants.IsNotANumber(hitData.SpaOfOspl90ForRts))
                            {
                                // Retro SPL entries are stored with signal level 90.
                                persistedSingleValues.Add(new SingleValueMeasurement
                                {
                                    Side = side,
                                    HitDataType = HitDataTypes.REAR_TRANSMISSION_SUBSTITUTION,
                                    Value = hitData.SpaOfOspl90ForRts,
                                    SignalLevel = 90
                                });
                                singleValuesChanged = true;
                            }
                        }

                        break;

                    case HiTestTypes.Distortion:
                        // No principle in calculating such a value yet...

                        break;

                    case HiTestTypes.FrontSweep:
                        // No principle in calculating such a value yet...

                        break;
                }

                // Writes the whole list, both ears, to the trace after anything was added or
                // rebuilt.
                if (singleValuesChanged)
                {
                    ((TraceBase)OdsTrace.Instance).WriteVerbose("Current single values:");
                    foreach (SingleValueMeasurement singleValueMeasurement
                             in Instance.QuerySingleValues(singleValueMeasurement => true))
                    {
                        ((TraceBase)OdsTrace.Instance).WriteVerbose(singleValueMeasurement.ToString());
                    }
                }
            }


            /// <summary>
            /// Recreates every single value of both ears from stored data. That covers scalar
            /// results that hold a value, derived values of every frequency measurement, the
            /// front/rear result when both sweeps exist, and a knee point per input/output
            /// measurement. The caller clears the list first.
            /// </summary>
            private void UpdateAllSingleValues()
            {
                int numberOfSides = 2;
                for (int iSide = 0; iSide < numberOfSides; iSide++)
                {
                    EarStates side = iSide == 0 ? EarStates.Left : EarStates.Right;
                    HitData hitData = Instance.GetHitData(side);

                    if (!CommonConstants.IsNotANumber(hitData.AttackTime))
                    {
                        persistedSingleValues.Add(new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.ATTACK_TIME,
                            Value = hitData.AttackTime,
                            Frequency = hitData.AttackReleaseFrequency
                        });
                    }
                    if (!CommonConstants.IsNotANumber(hitData.ReleaseTime))
                    {
                        persistedSingleValues.Add(new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.RELEASE_TIME,
                            Value = hitData.ReleaseTime,
                            Frequency = hitData.AttackReleaseFrequency
                        });
                    }
                    if (!CommonConstants.IsNotANumber(hitData.BatteryCurrent))
                    {
                        persistedSingleValues.Add(new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.CURRENT,
                            Value = hitData.BatteryCurrent
                        });
                    }
                    if (!CommonConstants.IsNotANumber(hitData.EquivalentInputNoise))
                    {
                        persistedSingleValues.Add(new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.EQUIVALENT_INPUT_NOISE_OR_OUTPUT_NOISE,
                            Value = hitData.EquivalentInputNoise
                        });
                    }
                    if (hitData.TelecoilMasl != null)
                    {
                        persistedSingleValues.Add(new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.MASL_FOR_TELE_COIL,
                            Value = hitData.TelecoilMasl.Output
                        });
                    }
                    if (!CommonConstants.IsNotANumber(hitData.SpaOfOspl90ForRts))
                    {
                        persistedSingleValues.Add(new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.REAR_TRANSMISSION_SUBSTITUTION,
                            Value = hitData.SpaOfOspl90ForRts,
                            SignalLevel = 90
                        });
                    }

                    // Each stored frequency measurement is derived with adaptation 0; only the
                    // front/rear result below gets the ear's adaptation.
                    foreach (FrequencyMeasurement meas in hitData.FrequencyMeasurements)
                    {
                        findDerivedFrequencyValues(meas, side, hitData.MeasCond.SpaFrequencies);
                    }

                    // Null when either sweep is missing or empty, and then no front/rear values
                    // are added.
                    FrequencyMeasurement measurementSweep = Instance.GetFrontBackRatioCurve(side);
                    if (measurementSweep != null)
                    {
                        findDerivedFrequencyValues(measurementSweep, side, hitData.MeasCond.SpaFrequencies, hitData.DirectionalityAdaptation);
                    }

                    foreach (InputOutputMeasurement ioMeas in hitData.InputOutputMeasurements)
                    {
                        findKneePoint(ioMeas, side);
                    }
                }
            }

            private void logFrontErrorIfPresent(IEnumerable<FrequencyMeasurement> frontFreqSweeps)
            {
                // Logs an error for any count other than one; the caller then skips the
                // directionality result.
                int numberOfFrontFreqSweeps = frontFreqSweeps.Count();
                if (numberOfFrontFreqSweeps != 1)
                {
                    ((TraceBase)OdsTrace.Instance).WriteError(
                        "DataHandler says: I expected 1 front frequency sweep. The actual number was " +
                        numberOfFrontFreqSweeps + ".");
                }
            }

            /// <summary>
            /// Walks consecutive point pairs and stops at the first pair whose slope, output step
            /// over input step, falls below 0.8. The knee is the earlier point of that pair and its
            /// input is stored. For points (50,100), (60,110) and (70,115) the slopes are 1.0 and
            /// 0.5, so the knee is at input 60. A curve with fewer than two points, or one whose
            /// slope never drops, adds nothing.
            /// </summary>
            private void findKneePoint(InputOutputMeasurement inputOutputMeasurement, EarStates side)
            {
                InputOutputPoint kneePoint = null;
                for (int i = 0; i < inputOutputMeasurement.Curve.Count - 1 && kneePoint == null; i++)
                {
                    if ((inputOutputMeasurement.Curve[i + 1].Output - inputOutputMeasurement.Curve[i].Output)
                        /
                        (inputOutputMeasurement.Curve[i + 1].Input - inputOutputMeasurement.Curve[i].Input)
                        < 0.8)
                    {
                        kneePoint = inputOutputMeasurement.Curve[i];
                    }
                }

                if (kneePoint != null)
                {
                    persistedSingleValues.Add(
                        new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.KNEE_POINT_IN_INPUT_OUTPUT_TEST,
                            Frequency = inputOutputMeasurement.SignalFreq,
                            Value = kneePoint.Input
                        });
                }
            }

            /// <summary>
            /// Adds up to nine values for one curve. They are the loudest band, its test signal
            /// level, the highest gain, the SPA output and gain averages, the average output for a
            /// front/rear result, the lower and upper tolerance bounds, and a gain difference for
            /// maximum output matching. Each value's type combines its own flag with the curve's
            /// HitDataType, so queries can select by either.
            /// </summary>
            private void findDerivedFrequencyValues(FrequencyMeasurement frequencyMeasurement, EarStates side, double[] spaFrequencies, Int32 directionalityAdaptation = 0)
            {
                // The loudest band and test level entries both take the frequency of the point
                // that GetMaximum returns.
                FrequencyPoint max = FrequencyPoint.GetMaximum(frequencyMeasurement.Curve);
                persistedSingleValues.Add(new SingleValueMeasurement
                {
                    Side = side,
                    HitDataType = HitDataTypes.LOUDEST_FREQUENCY_BAND | frequencyMeasurement.HitDataType,
                    SignalLevel = frequencyMeasurement.SignalLevel,
                    Frequency = max.Freq,
                    Value = max.Output
                });
                persistedSingleValues.Add(new SingleValueMeasurement
                {
                    Side = side,
                    HitDataType = HitDataTypes.TEST_SIGNAL_LEVEL_FOR_LOUDEST_FREQUENCY | frequencyMeasurement.HitDataType,
                    SignalLevel = frequencyMeasurement.SignalLevel,
                    Frequency = max.Freq,
                    Value = frequencyMeasurement.SignalLevel
                });

                // Find the maximal value from the curvenized measured data.
                FrequencyPoint maxGain = new FrequencyPoint(Nonsense.value, Nonsense.value, Nonsense.value);
                foreach (FrequencyPoint p in frequencyMeasurement.Curve)
                {
                    if (CommonConstants.IsNotANumber(maxGain.Gain) || p.Gain > maxGain.Gain)
                    {
                        maxGain = p;
                    }
                }
                persistedSingleValues.Add(new SingleValueMeasurement
                {
                    Side = side,
                    HitDataType = HitDataTypes.GAIN_FOR_LOUDEST_FREQUENCY | frequencyMeasurement.HitDataType,
                    SignalLevel = frequencyMeasurement.SignalLevel,
                    Frequency = maxGain.Freq,
                    Value = maxGain.Gain
                });

                /* Handle attempts to calculate SPA where the front/back curves does not contain data this is the case in remhit when front curve is
                 * used to replace back curve values before transfering to back file - only SPA figures displayed in back file
                 */

                double avgFreqOnCurve = 0;
                // Both averages start as sums. They fall back to Nonsense.value when no SPA
                // frequency is set or when some SPA frequency has no point at exactly that
                // frequency. SPA frequencies 1000, 1600 and 2500 with outputs 100, 104 and 96 give
                // an average output of 100.
                double avgOfGains = 0;
                if (spaFrequencies.Length == 0)
                {
                    avgFreqOnCurve = Nonsense.value;
                    avgOfGains = Nonsense.value;
                }
                foreach (double frequency in spaFrequencies)
                {
                    FrequencyPoint fPoint =
                        frequencyMeasurement.Curve.FirstOrDefault(point => point.Freq == frequency);
                    if (fPoint != null)
                    {
                        avgFreqOnCurve += fPoint.Output;
                        avgOfGains += fPoint.Gain;
                    }
                    else
                    {
                        avgFreqOnCurve = Nonsense.value;
                        avgOfGains = Nonsense.value;
                        break;
                    }
                }

                // Divides by the number of SPA frequencies only when every one of them was found
                // on the curve.
                if (!CommonConstants.IsNotANumber(avgFreqOnCurve))
                {
                    avgFreqOnCurve /= spaFrequencies.Length; // calculation of average

                    persistedSingleValues.Add(
                        new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.SPA_OUTPUT | frequencyMeasurement.HitDataType,
                            SignalLevel = frequencyMeasurement.SignalLevel,
                            Value = avgFreqOnCurve
                        });
                }
                // The gain average follows the same rule, so the two averages are either both
                // stored or both missing.
                if (!CommonConstants.IsNotANumber(avgOfGains))
                {
                    avgOfGains /= spaFrequencies.Length; // calculation of average

                    persistedSingleValues.Add(
                        new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.SPA_GAIN | frequencyMeasurement.HitDataType,
                            SignalLevel = frequencyMeasurement.SignalLevel,
                            Value = avgOfGains
                        });
                }

                /*
                 * calculation of average output value - used with FrontBack ratio only.
                 * Displayed Directionality directly on list (not in graph) in back
                 */
                if (frequencyMeasurement.HitDataType == HitDataTypes.DERIVED_FROM_FRONT_AND_REAR &&
                    frequencyMeasurement.Curve.Count > 0)
                {
                    // Only a curve typed exactly as the front/rear result gets an average output,
                    // and directionalityAdaptation is stored in its Duration field.
                    double avgOfOutput = FrequencyPoint.GetTotalAverage(frequencyMeasurement.Curve);

                    persistedSingleValues.Add(
                        new SingleValueMeasurement
                        {
                            Side = side,
                            HitDataType = HitDataTypes.AVERAGE_OF_OUTPUT | frequencyMeasurement.HitDataType,
                            SignalLevel = frequencyMeasurement.SignalLevel,
                            Value = avgOfOutput,
                            Duration = directionalityAdaptation

                        });
                }

                // The tolerance bounds need an SPA average. Both start at the middle SPA
                // frequency, index Length/2, which is the second of three. They move out to the
                // lowest and the highest curve frequency whose output is at least the average
                // minus 20. With average 100 and points 200:70, 500:85, 1000:100, 4000:90 and
                // 6000:75, the bounds become 500 and 4000.
                if (!CommonConstants.IsNotANumber(avgFreqOnCurve))
                {
                    var optimalToleranceFrequencyPoint = new FrequencyPoint(
                        spaFrequencies[spaFrequencies.Length / 2],
                        avgFreqOnCurve,
                        Nonsense.value);

                    var optimalToleranceFrequencyPoint2 = new FrequencyPoint(
                        spaFrequencies[spaFrequencies.Length / 2],
                        avgFreqOnCurve,
                        Nonsense.value);

                    // Point indexes:
                    var startIndex = 0;
                    var endIndex = 0;

                    for (var i = 0; i < frequencyMeasurement.Curve.Count; i++)
                    {
                        var currentPoint = frequencyMeasurement.Curve[i];
                        if (currentPoint.Output >= avgFreqOnCurve - 20 &&
                            currentPoint.Freq < optimalToleranceFrequencyPoint2.Freq)
                        {
                            optimalToleranceFrequencyPoint2 = currentPoint;
                            startIndex = i;
                        }

                        if (currentPoint.Output >= avgFreqOnCurve - 20 &&
                            currentPoint.Freq > optimalToleranceFrequencyPoint.Freq)
                        {
                            optimalToleranceFrequencyPoint = currentPoint;
                            endIndex = i;
                        }
                    }

                    // When the center SPA band gets "touched" at its edges, we want to "interpolate" the 
                    // actual optimal frequency points:
                    if (startIndex > 0 && startIndex < frequencyMeasurement.Curve.Count)
                    {
                        // Refines the lower bound. The line through the previous point and the
                        // found point, in log10 frequency, is solved for output equal to the
                        // threshold. With 200:70, 500:85 and threshold 80, the slope is about 37.7
                        // per decade and the crossing lies near 10^2.566, about 368. A startIndex
                        // of 0 also covers the case where no point moved the bound, so then no
                        // interpolation happens.
                        double xMin1 = Math.Log10(frequencyMeasurement.Curve[startIndex - 1].Freq);
                        double yMin1 = frequencyMeasurement.Curve[startIndex - 1].Output;

                        double xMax1 = Math.Log10(frequencyMeasurement.Curve[startIndex].Freq);
                        double yMax1 = frequencyMeasurement.Curve[startIndex].Output;

                        double m1 = (yMax1 - yMin1) / (xMax1 - xMin1);
                        double y0_1 = yMin1 - m1 * xMin1;

                        double optY1 = avgFreqOnCurve - 20;
                        double optX1 = (optY1 - y0_1) / m1;

                        optimalToleranceFrequencyPoint2 = new FrequencyPoint(Math.Pow(10, optX1), optY1, optY1);
                    }
                    if (endIndex < frequencyMeasurement.Curve.Count - 1 && endIndex > 0)
                    {
                        // Refines the upper bound in the same way, using the found point and the
                        // next one, so endIndex must leave a following point on the curve.
                        double xMin1 = Math.Log10(frequencyMeasurement.Curve[endIndex].Freq);
                        double yMin1 = frequencyMeasurement.Curve[endIndex].Output;

                        double xMax1 = Math.Log10(frequencyMeasurement.Curve[endIndex + 1].Freq);
                        double yMax1 = frequencyMeasurement.Curve[endIndex + 1].Output;

                        double m1 = (yMax1 - yMin1) / (xMax1 - xMin1);
                        double y0_1 = yMin1 - m1 * xMin1;

                        double optY1 = avgFreqOnCurve - 20;
                        double optX1 = (optY1 - y0_1) / m1;

                        optimalToleranceFrequencyPoint = new FrequencyPoint(Math.Pow(10, optX1), optY1, optY1);
                    }

                    // Save the SV's:
                    persistedSingleValues.Add(
                        new SingleValueMeasurement
                        {
                            Side = side,
                            Frequency = optimalToleranceFrequencyPoint2.Freq,
                            SignalLevel = frequencyMeasurement.SignalLevel,
                            HitDataType =
                                HitDataTypes.ToleranceLine3DBBelowSPALowerBound |
                                frequencyMeasurement.HitDataType,
                            Value = optimalToleranceFrequencyPoint2.Freq
                        });
                    // Each bound stores its frequency as both value and frequency; a bound that no
                    // point moved stays at the middle SPA frequency.
                    persistedSingleValues.Add(
                        new SingleValueMeasurement
                        {
                            Side = side,
                            Frequency = optimalToleranceFrequencyPoint.Freq,
                            SignalLevel = frequencyMeasurement.SignalLevel,
                            HitDataType =
                                HitDataTypes.ToleranceLine3DBBelowSPAUpperBound |
                                frequencyMeasurement.HitDataType,
                            Value = optimalToleranceFrequencyPoint.Freq
                        });
                }


                /* optMaxGainMin6Calc will only create a value if a SPA curve and a loudest frequency curve are available (being in direct relation), 
                 * and the gain of the Spa curve values are -6dB below those of the loudest frequency curve.
                 */
                if(frequencyMeasurement.HitDataType.HasFlag(HitDataTypes.MaximumOutputMatching))
                {
                    // Runs only for curves flagged as maximum output matching. The compared value
                    // is the first maximum output matching SPA output of this ear already in the
                    // list, which may be the one this call just added. The reference is the first
                    // matching RTS SPA gain with its signal level, or else the stored reference
                    // test gain at level 60.
                    List<SingleValueMeasurement> loudestGainList = Instance.QuerySingleValues(p =>
                                                                                     p.Side == side &&
                                                                                           p.HitDataType.
                                                                                           HasFlag(HitDataTypes.
                                                                                                   MaximumOutputMatching) &&
                                                                                           p.HitDataType.
                                                                                           HasFlag(
                                                                                               HitDataTypes.
                                                                                                   SPA_OUTPUT)).ToList();
                    List<SingleValueMeasurement> spaGainList = Instance.QuerySingleValues(p =>
                                                                                          p.Side == side &&
                                                                                          p.HitDataType.HasFlag(HitDataTypes.MatchingRTSPowerOn) &&
                                                                                          p.HitDataType.HasFlag(HitDataTypes.SPA_GAIN)).ToList();

                    double clusterReferenceGain = Instance.GetHitData(side).ReferenceTestGain;
                    double clusterReferenceSignalLevel = 60;

                    if (spaGainList.Count > 0)
                    {
                        clusterReferenceGain = spaGainList[0].Value;
                        clusterReferenceSignalLevel = spaGainList[0].SignalLevel;
                    }

                    if (loudestGainList.Count > 0)
                    {
                        // we only want to write this stuff when there is something to compare - either both SPA and for loudest or SPA and RTS
                        if (spaGainList.Count > 0 || clusterReferenceGain != Nonsense.value)
                        {
                            // The difference is the compared value minus the sum of reference gain
                            // and reference level, so 110 - (40 + 60) gives 10.
                            var dif = (double)(loudestGainList[0].Value - (clusterReferenceGain + clusterReferenceSignalLevel));
                            persistedSingleValues.Add(
                                new SingleValueMeasurement
                                {
                                    Side = side,
                                    HitDataType =
                                        HitDataTypes.OPTMAXGAINMIN6 |
                                        frequencyMeasurement.HitDataType,
                                    SignalLevel = frequencyMeasurement.SignalLevel,
                                    Value = dif
                                });
                        }
                    }
                }
            }
              
            internal IEnumerable<SingleValueMeasurement> FindAll(Predicate<SingleValueMeasurement> predicate)
            {
                // List.FindAll returns a new list, so callers can enumerate while values are
                // added, but the items themselves are shared.
                return persistedSingleValues.FindAll(predicate);
            }

            internal void RemoveAll(Predicate<SingleValueMeasurement> predicate)
            {
                // Removes matching entries of both ears; predicates here include the side when
                // only one ear is meant.
                persistedSingleValues.RemoveAll(predicate);
            }

            /// <summary>
            /// Splits a combined test flag into single flags and clears each one. It then sends the
            /// ear's data to the kernel with a deletion description and raises the event with the
            /// combined test. Side must be Left or Right, since GetHitData throws for Both.
            /// </summary>
            internal void Remove(HiTestTypes hiTest, EarStates side)
            {
                foreach (HiTestTypes simpleTest in hiTest.GetSimpleEnumsFrom<HiTestTypes>())
                {
                    removeSimple(simpleTest, side);
                }
                string thedesc = Converter.HiTestTypeToDeletionDescription(hiTest);
                Instance.kernelAccessChangeData(side, thedesc);
                Instance.OnHitDataChanged(hiTest);
            }

            private void removeSimple(HiTestTypes hiTest, EarStates side)
            {
                // GetNumberOf1s counts the set bits, so a value combining two tests is rejected.
                if (((Int64) hiTest).GetNumberOf1s() > 1)
                {
                    throw new ArgumentException(
                        "DataHandler.RemoveSimple says: I can only work with simple enums. This enum is not simple: " +
                        hiTest);
                }

                HitData hitData = Instance.GetHitData(side);
                HitDataTypes hitDataType = hiTest.ToHitDataTypes();

                // Update 'actual measurement data':
                hitData.FrequencyMeasurements.RemoveAll(freqMeas => freqMeas.HitDataType == hitDataType);
                if (hiTest == HiTestTypes.Distortion)
                {
                    hitData.HarmonicDistortionMeasurements.RemoveAll(hdMeas => hdMeas.Side == side);
                }
                if (hiTest == HiTestTypes.InputOutput)
                {
                    hitData.InputOutputMeasurements.RemoveAll(ioMeas => ioMeas.Side == side);
                }

                if (hiTest == HiTestTypes.EquivalentInputNoise)
                {
                    hitData.EquivalentInputNoise = Nonsense.value;
                }
                if (hiTest == HiTestTypes.AttackReleaseTime)
                {
                    hitData.AttackTime = hitData.ReleaseTime = Nonsense.value;
                }
                if (hiTest == HiTestTypes.Current)
                {
                    hitData.BatteryCurrent = Nonsense.value;
                }
                if (hiTest == HiTestTypes.Telecoil)
                {
                    hitData.TelecoilMasl = null;
                }

                // Update single valued data:
                persistedSingleValues.RemoveAll(
                        singleValMeas => singleValMeas.HitDataType.HasFlag(hitDataType) &&
                                         singleValMeas.Side == side);
            }

            /// <summary>
            /// One list for both ears; entries are told apart by Side and by their HitDataType
            /// flags.
            /// </summary>
            private readonly List<SingleValueMeasurement> persistedSingleValues = new List<SingleValueMeasurement>();
        }
        #endregion
    }
}
