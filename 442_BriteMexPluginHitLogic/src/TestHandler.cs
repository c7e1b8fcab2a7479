/*
 * Runs measurement batches on a device reached through AuricalHitDeviceHandler and passes every
 * result to DataHandler, as one instance shared by the whole process. StartTests and
 * StartFreeStyleTests hand the work to the nested TestStarter. TestStarter fills testsToRunStack
 * and starts a background thread. On each round that thread pops the next entry on the captured
 * synchronization context, checks its preconditions and starts it on the device. Device data
 * arrives through handleDataFromDevice, and status messages end the current test and either wake
 * or stop the runner thread. Preconditions already met stay in fulfilledPreconditions across
 * batches until NewHi clears them, and a missing output-level reference is obtained by running an
 * SpaFreqMeter measurement while listeners of RefTestGainAdjustment are asked.
 */
#region Using

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BriteMex.Diagnostics;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using static BriteMex.SoundCardIO.DspLib;
using BriteMex.Utility;

#endregion

namespace BriteMex.Plugin.Hit.Logic
{
    /// <summary>
    /// Contains all logic that is needed to be able to run an Auricalmeasurement
    /// </summary>
    public class TestHandler : IDisposable
    {
        #region TestPreconditions

        /// <summary>
        /// Defines what we need in terms of HI RES output level before we may run the various tests
        /// </summary>
        private readonly static Dictionary<HiTestTypes, Preconditions> TestPreconditions =
            new Dictionary<HiTestTypes, Preconditions>
            {
                {HiTestTypes.FullOnSPLFreqResp, FullOnTeleOff},
                {HiTestTypes.FullOnGainFreqResp, FullOnTeleOff},
                {HiTestTypes.RtsFreqResp, RtsPrecondsTeleOff},
                {HiTestTypes.TelecoilFreqResp, RtsPreconds | Preconditions.TelefoneOn},
                {HiTestTypes.TelecoilMaslAvg, FullOnPreconds | Preconditions.TelefoneOn},
                {HiTestTypes.BatteryCurrent, RtsPrecondsTeleOff},
                {HiTestTypes.EquivInputNoise, RtsPrecondsTeleOff},
                {HiTestTypes.TotalHarmonicDistortion, RtsPrecondsTeleOff},
                {HiTestTypes.AttackRelease, AgcTestsPreconds},
                {HiTestTypes.InputOutput, AgcTestsPreconds},
                {HiTestTypes.SpaOfOspl90ForRts, FullOnTeleOff},
                {HiTestTypes.SpaFreqMeter, RtsPrecondsTeleOff},
                {HiTestTypes.FrontFreqResp, FrontAndBackSweepPreconds},
                {HiTestTypes.BackFreqResp, FrontAndBackSweepPreconds},
                {HiTestTypes.FreeStyleStdSweepTest, 0},                               
                {HiTestTypes.FreeStyleTelecoilTest, 0},
                {HiTestTypes.FreeStyleFftAvgTest, 0},
                {HiTestTypes.FreeStyleSingleToneTest, 0},
                {HiTestTypes.FreeStyleLiveTest, 0},
                {HiTestTypes.FreeStyleIoSweepTest, 0},
            };

        /// <summary>
        /// The standard tests that may be started by the user
        /// </summary>
        private const HiTestTypes SupportedStdTests =
            HiTestTypes.FullOnSPLFreqResp
            | HiTestTypes.RtsFreqResp
            | HiTestTypes.FullOnGainFreqResp
            | HiTestTypes.TelecoilFreqResp
            | HiTestTypes.TotalHarmonicDistortion
            | HiTestTypes.InputOutput
            | HiTestTypes.BatteryCurrent
            | HiTestTypes.EquivInputNoise
            | HiTestTypes.AttackRelease
            | HiTestTypes.FrontFreqResp
            | HiTestTypes.BackFreqResp
            | HiTestTypes.TelecoilMaslAvg;

        #endregion

        #region PE operation

        /// <summary>
        /// Marker file whose presence alone matters. It is checked once, when the static fields are
        /// first initialized, so adding or removing the file only takes effect when the process
        /// starts again.
        /// </summary>
        private static readonly string AuricalHitJalvetroPeFilePath =
            Path.Combine(InstalledInfo.BaseDirectory, "AURICAL_HIT_FOR_JALVETRO_PE");

        /// <summary>
        /// True, when the file AURICAL_HIT_FOR_JALVETRO_PE exists in the installation directory
        /// </summary>
        public static readonly bool IsOperatedByJalvetroPe = File.Exists(AuricalHitJalvetroPeFilePath);

        /// <summary>
        /// Starts the power estimation test, if we are operated by PE and no test is running
        /// </summary>
        public void PossiblyStartPETest()
        {
            // PowerEstimation is started only while no test is current. The call goes straight to
            // StartSingleTest, so it skips the runner thread, the stack and the preconditions
            // table, which has no entry for PowerEstimation.
            if (IsOperatedByJalvetroPe && this.CurrentHiTestType == HiTestTypes.None)
            {
                testStarter.StartPETest();
            }
        }

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Lock object for the lazy creation in Instance.
        /// </summary>
        private static readonly object mutex = new object();

        /// <summary>
        /// The single handler, created together with testStarter and cleared together with it in
        /// Release. TestStarter reaches back through this field for the ear, the stack, the current
        /// test and the device handler.
        /// </summary>
        private static TestHandler instance;

        /// <summary>
        /// Static, so there is one test sequencer for the one handler. Its synchronization context
        /// is captured when Instance first creates it.
        /// </summary>
        private static TestStarter testStarter;

        /// <summary>
        /// Set by DisposeHelper so a later Dispose or the finalizer does not dispose the device
        /// handler a second time.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Starts with an empty stack so TestsAreRunning and the runner checks work before any
        /// batch has been started. The device handler and its event wiring are created here, once
        /// per instance.
        /// </summary>
        private TestHandler()
        {
            this.testsToRunStack = new ConcurrentStack<TestToRun>();
            this.InitDeviceHandler();
        }

        /// <summary>
        /// The first read creates both the handler and a TestStarter on the calling thread.
        /// TestStarter stores SynchronizationContext.Current of that thread, and the runner thread
        /// later starts every test through it, so the thread that first reads Instance decides
        /// where tests are started and where PreconditionRequired and RefTestGainAdjustment are
        /// raised.
        /// </summary>
        public static TestHandler Instance
        {
            get
            {
                lock (mutex)
                {
                    if (instance != null)
                    {
                        return (instance);
                    }
                    instance = new TestHandler();
                    testStarter = new TestStarter();
                    return (instance);
                }
            }
        }

        /// <summary>
        /// Stops the runner thread before disposing, so no further test is popped on a handler
        /// whose device handler is gone. After both fields are nulled, the next read of Instance
        /// builds a fresh handler with a new device handler and no fulfilled preconditions.
        /// </summary>
        public static void Release()
        {
            if (instance != null)
            {
                if (testStarter != null)
                {
                    testStarter.StopTestRunnerThread();
                }
                instance.Dispose();
                instance = null;
                testStarter = null;
            }
        }

        /// <summary>
        /// The finalizer is suppressed because DisposeHelper has already released the device
        /// handler.
        /// </summary>
        public void Dispose()
        {
            this.DisposeHelper();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the device handler once. The disposed flag is set even when the handler was
        /// already null, so repeated calls do nothing.
        /// </summary>
        private void DisposeHelper()
        {
            if (!this.disposed && this.deviceHandler != null)
            {
                this.deviceHandler.Dispose();
                this.deviceHandler = null;
            }
            this.disposed = true;
        }

        /// <summary>
        /// Runs only when Dispose was never called. It reuses DisposeHelper, so the device handler
        /// is released either way.
        /// </summary>
        ~TestHandler()
        {
            this.DisposeHelper();
        }

        #endregion

        #region Logging

        /// <summary>
        /// Prefixes each trace message with the class name so entries from this handler can be told
        /// apart in the shared trace.
        /// </summary>
        private static void logVerbose(string message)
        {
            OdsTrace.Instance.WriteVerbose("TestHandler." + message);
        }

        private static void logError(string message)
        {
            OdsTrace.Instance.WriteError("TestHandler." + message);
        }

        #endregion

        #region Test preconditions

        /// <summary>
        /// Bit set of the preconditions already met for the current hearing instrument. It persists
        /// across batches, so a second batch does not ask again, and only NewHi resets it to None.
        /// </summary>
        private Preconditions fulfilledPreconditions;

        /// <summary>
        /// Ear of the running batch, set by StartTests and StartFreeStyleTests. It selects which
        /// stored values the OSPL90 lookups read and which ear the reference gain is saved for or
        /// cleared on.
        /// </summary>
        private EarStates testRunEarState;

        private const Preconditions RtsPreconds =
            Preconditions.RtsPTone | Preconditions.FullOnPTone | Preconditions.HiRtsOutputLevel;

        /// <summary>
        /// Differs from RtsPreconds only by HiRtsOutputSkipped instead of HiRtsOutputLevel.
        /// UpdateFulfilledPreconditions treats that pair as mutually exclusive, so running a
        /// full-on test after an RTS test asks for the skipped state again and clears the stored
        /// reference gain.
        /// </summary>
        private const Preconditions FullOnPreconds =
            Preconditions.RtsPTone | Preconditions.FullOnPTone | Preconditions.HiRtsOutputSkipped;

        /// <summary>
        /// Asks for FrontAndBackSweepPTone, which UpdateFulfilledPreconditions treats as exclusive
        /// with RtsPTone. Front/back tests and RTS-based tests therefore each ask again for their
        /// signal whenever the other kind ran in between.
        /// </summary>
        private const Preconditions FrontAndBackSweepPreconds =
            Preconditions.FrontAndBackSweepPTone | Preconditions.TelefoneOff;

        /// <summary>
        /// AGC tests ask for AgcPTone, which displaces FullOnPTone once met. A later RTS or full-on
        /// test therefore finds FullOnPTone missing and asks for it again.
        /// </summary>
        private const Preconditions AgcTestsPreconds =
            Preconditions.RtsPTone | Preconditions.AgcPTone | Preconditions.HiRtsOutputLevel | Preconditions.TelefoneOff;

        private const Preconditions RtsPrecondsTeleOff =
            Preconditions.RtsPTone | Preconditions.FullOnPTone | Preconditions.HiRtsOutputLevel | Preconditions.TelefoneOff;

        private const Preconditions FullOnTeleOff =
            Preconditions.RtsPTone | Preconditions.FullOnPTone | Preconditions.HiRtsOutputSkipped | Preconditions.TelefoneOff;

        /// <summary>
        /// Adds newly met flags and then removes the opposite flag of each exclusive pair. For
        /// example, starting from RtsPTone|TelefoneOff and passing TelefoneOn leaves
        /// RtsPTone|TelefoneOn. The four pairs are RtsPTone and FrontAndBackSweepPTone, AgcPTone
        /// and FullOnPTone, TelefoneOn and TelefoneOff, and HiRtsOutputLevel and
        /// HiRtsOutputSkipped.
        /// </summary>
        private void UpdateFulfilledPreconditions(Preconditions precondsThatHaveBeenFulfilled)
        {
            OdsTrace.Instance.WriteVerbose("UpdateFulfilledPreconditions says hello.");
            OdsTrace.Instance.WriteVerbose("- fulfilled preconditions: " + this.fulfilledPreconditions);

            // The OR runs before the clearing steps, so an argument holding both flags of one pair
            // would leave neither set. No entry of TestPreconditions combines both flags of a
            // pair.
            this.fulfilledPreconditions |= precondsThatHaveBeenFulfilled;
            /*  
                Note that not fullfilling a precondition, no longer implies that 
                the same precondition will not be ensured. When a HiTestType certain HiTestTypes
                will undo some precondition (such as HiRtsOutput). Therefore the flag is removed
                to prevent that preconditions are not accidentally skipped.
            */
            if (precondsThatHaveBeenFulfilled.HasFlag(Preconditions.RtsPTone))
            {
                this.fulfilledPreconditions &= ~Preconditions.FrontAndBackSweepPTone;
            }
            if (precondsThatHaveBeenFulfilled.HasFlag(Preconditions.FrontAndBackSweepPTone))
            {
                this.fulfilledPreconditions &= ~Preconditions.RtsPTone;
            }
            if (precondsThatHaveBeenFulfilled.HasFlag(Preconditions.AgcPTone))
            {
                this.fulfilledPreconditions &= ~Preconditions.FullOnPTone;
            }
            if (precondsThatHaveBeenFulfilled.HasFlag(Preconditions.FullOnPTone))
            {
                this.fulfilledPreconditions &= ~Preconditions.AgcPTone;
            }
            if (precondsThatHaveBeenFulfilled.HasFlag(Preconditions.TelefoneOff))
            {
                this.fulfilledPreconditions &= ~Preconditions.TelefoneOn;
            }
            if (precondsThatHaveBeenFulfilled.HasFlag(Preconditions.TelefoneOn))
            {
                this.fulfilledPreconditions &= ~Preconditions.TelefoneOff;
            }
            if (precondsThatHaveBeenFulfilled.HasFlag(Preconditions.HiRtsOutputLevel))
            {
                this.fulfilledPreconditions &= ~Preconditions.HiRtsOutputSkipped;
            }
            if (precondsThatHaveBeenFulfilled.HasFlag(Preconditions.HiRtsOutputSkipped))
            {
                // Entering the skipped state discards the reference gain saved for the current
                // ear, so the next test that needs HiRtsOutputLevel measures it again instead of
                // reusing an old value.
                this.fulfilledPreconditions &= ~Preconditions.HiRtsOutputLevel;
                // Delete values from precpnditions, if we need to change
                // the precondition during an on going test-batch
                DataHandler.Instance.ClearReferenceTestGainValue(this.testRunEarState);
            }

            OdsTrace.Instance.WriteVerbose("UpdateFulfilledPreconditions says goodbye.");
            OdsTrace.Instance.WriteVerbose("- fulfilled preconditions: " + this.fulfilledPreconditions);
        }

        /// <summary>
        /// Decides whether a test may start. Fulfilled means start it, FulfilledAndDone means the
        /// reference-level step used up this round, and SkipAll or NoAnswer make
        /// startTestWithPreconditions abort the whole batch. Only missing flags are requested, and
        /// only those reported as met are recorded.
        /// </summary>
        private PrecondAnswer EnsurePreconditionForTest(HiTestTypes currentTest)
        {
            logVerbose("ensurePreconditionForTest says hello. currentTest = " + currentTest);
            Preconditions preconditionsForTest;
            // PowerEstimation and None have no entry, so reaching here with either throws.
            // PowerEstimation is therefore started directly by StartPETest.
            if (!TestPreconditions.TryGetValue(currentTest, out preconditionsForTest))
            {
                throw new ApplicationException("EnsurePreconditionForTest says: Unknown test " + currentTest);
            }

            // Have we fulfilled all of the precondition required by the test?
            if (this.fulfilledPreconditions.HasFlag(preconditionsForTest))
            {
                // HasFlag with an empty mask is true, so free-style tests, whose entry is 0,
                // return here without asking anyone.
                logVerbose("ensurePreconditionForTest says: Returning PrecondAnswer.Fulfilled");
                return (PrecondAnswer.Fulfilled);
            }

            // Calculate the preconditions that have *not* been fulfilled
            Preconditions precondsNeeded =
                preconditionsForTest
                & (~this.fulfilledPreconditions);

            // The needed set keeps only the required bits that are not yet met. For example, a
            // test needing RtsPrecondsTeleOff while RtsPTone|FullOnPTone are met needs
            // HiRtsOutputLevel|TelefoneOff.
            if (IsOperatedByJalvetroPe)
            {
                logVerbose("ensurePreconditionForTest says: AURICAL_HIT_FOR_JALVETRO_PE file exists returning PrecondAnswer.Fulfilled");
                // Continue with sweep, due to file AURICAL_HIT_FOR_JALVETRO_PE exist.
                if (precondsNeeded.HasFlag(Preconditions.HiRtsOutputLevel))
                {
                    // With the marker file present nobody is asked. A fixed reference gain of 60
                    // is stored for the ear, and every missing flag is recorded as met.
                    DataHandler.Instance.NewReferenceTestGainValue(60, this.testRunEarState);
                    this.UpdateFulfilledPreconditions(Preconditions.HiRtsOutputLevel);
                }
                this.UpdateFulfilledPreconditions(precondsNeeded);
                return (PrecondAnswer.Fulfilled);
            }

            PrecondAnswer precondAnswer = PrecondAnswer.NoAnswer;
            // Without a listener nothing can be confirmed, and the NoAnswer result makes the
            // caller abort every test in the batch.
            if (this.PreconditionRequired == null)
            {
                OdsTrace.Instance.WriteError("TestHandler PreconditionRequired == null");
                return (precondAnswer);
            }
            if (precondsNeeded.HasFlag(Preconditions.HiRtsOutputLevel))
            {
                // We need to measure the current gain value, so that we can adjust the output gain
                // value so that the SPA-frequency meter shows 77 dB during future RTS-tests.
                logVerbose("ensurePreconditionForTest says: HiRtsGain is needed.");
                // Blocks until the RefTestGainAdjustment listener returns. Meanwhile the
                // SpaFreqMeter measurement it started runs, and the interrupted test waits on the
                // stack.
                RefTestGainEventArg args = this.getRefGainAnswer();
                switch (args.Answer)
                {
                    case RefTestGainAnswer.Complete:
                        // Only HiRtsOutputLevel is recorded here; any other missing flags are
                        // requested when the pushed-back test is popped again. StopCurrentTest
                        // ends the SpaFreqMeter run that getRefGainAnswer made current.
                        DataHandler.Instance.NewReferenceTestGainValue(args.SpaFreqMeterActual, this.testRunEarState);
                        this.UpdateFulfilledPreconditions(Preconditions.HiRtsOutputLevel);
                        this.StopCurrentTest();
                        logVerbose("ensurePreconditionForTest says: Returning PrecondAnswer.FulfilledAndDone");
                        // The caller starts nothing for this round. The interrupted test is still
                        // on the stack and is started on a later round of the runner thread.
                        return (PrecondAnswer.FulfilledAndDone);
                    // A cancelled or unanswered adjustment makes the caller abort every pending
                    // test, including the one that was pushed back.
                    case RefTestGainAnswer.Cancel:
                        logVerbose("ensurePreconditionForTest says: Got RefTestGainAnswer.Cancel. Returning PrecondAnswer.SkipAll");
                        return (PrecondAnswer.SkipAll);
                    case RefTestGainAnswer.NoAnswer:
                        logVerbose("ensurePreconditionForTest says: Got RefTestGainAnswer.NoAnswer. Returning PrecondAnswer.SkipAll");
                        return (PrecondAnswer.SkipAll);
                    default:
                        throw new ArgumentOutOfRangeException("Unknown RefTestGainAnswer: " + args.Answer);
                }
            }

            //
            // If precondsIneeded == 0, that means that PTone signal should be applied, despite already being fulfilled.
            // We do this when the user presses 'Run Tests' on the main form
            // 
            if (precondsNeeded == 0)
            {
                logVerbose("ensurePreconditionForTest says: precondsToFullfil == 0");
                precondAnswer = PrecondAnswer.Fulfilled;
            }
            //
            // Ask the user for permission to Fullfil all pending preconditions
            //
            else
            {
                logVerbose("ensurePreconditionForTest says: Firing event PreconditionRequired");
                PrecondEventArg precondEventArgument
                    = new PrecondEventArg(precondsNeeded, currentTest, this.testsToRunStack.Count > 0);
                // Raised synchronously. The listener writes its decision into Answer, and the
                // third constructor argument tells it whether more tests are waiting on the stack.
                this.PreconditionRequired(precondEventArgument);
                precondAnswer = precondEventArgument.Answer;
            }

            // Only a positive answer changes the stored state, so after a refusal the same flags
            // are asked for again next time.
            if (precondAnswer == PrecondAnswer.Fulfilled)
            {
                this.UpdateFulfilledPreconditions(precondsNeeded);
            }

            logVerbose("ensurePreconditionForTest says: I shall return this answer: " + precondAnswer);
            return (precondAnswer);
        }

        /// <summary>
        /// Reads the single stored OSPL90 value for the batch ear at signal level 90. If none is
        /// stored with both the OSPL and HFA90 flags, it falls back to a
        /// HiRtsSpaSettingSpecialResult value. Zero or several matches throw, and the exception
        /// leaves EnsurePreconditionForTest unhandled.
        /// </summary>
        private double getHfaAtOspl90FromData()
        {
            List<SingleValueMeasurement> ospl90sHfa =
                DataHandler.Instance.QuerySingleValues(p => p.Side == this.testRunEarState
                                                        && p.SignalLevel == 90
                                                        && p.HitDataType.HasFlag(HitDataTypes.OSPL)
                                                        && p.HitDataType.HasFlag(HitDataTypes.HFA90)).ToList();

            // Try once more for iso 389 data
            if (ospl90sHfa.Count == 0)
            {
                ospl90sHfa =
                    DataHandler.Instance.QuerySingleValues(p => p.Side == this.testRunEarState
                                                            && p.SignalLevel == 90
                                                            && p.HitDataType.HasFlag(HitDataTypes.HiRtsSpaSettingSpecialResult)).ToList();
            }

            // More than one match is refused instead of picking one, so the reference is never
            // derived from an arbitrary curve.
            if (ospl90sHfa.Count > 1)
            {
                throw new ApplicationException("getHfaAtOspl90FromData: Unable to handle multiple SPL curves");
            }
            if (ospl90sHfa.Count == 0)
            {
                throw new ApplicationException("getHfaAtOspl90FromData: No ospl measurement found");
            }
            
            return ospl90sHfa[0].Value;
        }

        private RefTestGainEventArg getRefGainAnswer()
        {
            // The first argument is the stored value minus 77 and the second is 60. For example, a
            // stored value of 112 gives 35 and 60. The lookup runs before the listener check, so a
            // missing value throws even when nobody listens.
            RefTestGainEventArg response = new RefTestGainEventArg(this.getHfaAtOspl90FromData() - 77.0, 60.0);
            // Without a listener the meter is not started, and the caller acts on the answer the
            // argument carried from its construction.
            if (this.RefTestGainAdjustment == null)
            {
                logError("getRefGainAnswer: No listerners for RefTestGainAdjustment event!");
                return (response);
            }

            // When the meter is already current it is not pushed again, so the stack never holds a
            // second copy of it.
            if (this.CurrentHiTestType != HiTestTypes.SpaFreqMeter)
            {
                // Put the current test back on the stack ... so that it will be started after the spa-sweep
                this.testsToRunStack.Push(this.currentHiTest);

                // The SPA frequency meter becomes the current test, so that the reference
                // test is measured while the user is asked about the adjustment
                this.currentHiTest = new TestToRun(HiTestTypes.SpaFreqMeter);

                OdsTrace.Instance.WriteVerbose("I have pushed the current test back onto the test stack. New value of test stack = "
                                               + Converter.HiTestTypesCollectionToString(this.testsToRunStack.Select(tr => tr.Test)));
            }


            // StartSingleTest consults no preconditions. The meter therefore starts even though
            // its own table entry asks for the level it is measuring.
            testStarter.StartSingleTest(new TestToRun(HiTestTypes.SpaFreqMeter));

            logVerbose("getRefGainAnswer: Sending RefTestGainAdjustment event");
            // Runs on the thread that raised it and blocks until the listener fills in Answer.
            // Meanwhile, MeasurementDone values reach SpaFreqMeterValue, because the meter
            // produces no stored data.
            this.RefTestGainAdjustment.Invoke(response);
            logVerbose("getRefGainAnswer: Got answer from RefTestGainAdjustment event");

            return (response);
        }

        #endregion

        #region OutputStuff

        /// <summary>
        /// Calculates if we are going to start a test that needs the HI RTS output level, which has not been set yet.
        /// </summary>
        private bool Do_We_Need_To_Set_HiRtsGain(IEnumerable<HiTestTypes> testsToRunList)
        {
            // Once the level is met for this instrument, no batch inserts the reference
            // measurement again until NewHi.
            if (this.fulfilledPreconditions.HasFlag(Preconditions.HiRtsOutputLevel))
            {
                return false;
            }
            else
            {
                // Every listed test must have an entry in TestPreconditions, or the indexer throws
                // KeyNotFoundException. For example, a list with RtsFreqResp needs the gain, while
                // one with only FullOnSPLFreqResp does not.
                return testsToRunList.Any(hiTestType => TestPreconditions[hiTestType].HasFlag(Preconditions.HiRtsOutputLevel));
            }
        }

        #endregion Output

        #region Device communication

        /// <summary>
        /// Owned by this handler. It is nulled by DisposeHelper, and SelectedDevice is the only
        /// member here that checks it for null.
        /// </summary>
        private AuricalHitDeviceHandler deviceHandler;

        /// <summary>
        /// Periodic reconnect timer. It is created on the first successful SelectedDevice set and
        /// then paused and rearmed by each ConnectThread fire.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// True while a ConnectThread call is running. It is read and written only under the lock
        /// on timer.
        /// </summary>
        private bool insideConnectThread;

        public AuricalHitDeviceHandler DeviceHandler
        {
            get
            {
                return (this.deviceHandler);
            }
        }

        private void InitDeviceHandler()
        {
            // The handler's four events drive the rest of this class: connection and device
            // changes become DeviceStatusChanged, battery changes are forwarded, and NewData feeds
            // every measurement result into handleDataFromDevice.
            this.deviceHandler = new AuricalHitDeviceHandler("HIT");
            this.deviceHandler.ConnectedChanged += this.deviceConnectedChanged;
            this.deviceHandler.BatteryChanged += this.deviceBatteryChanged;
            this.deviceHandler.SelectedDeviceChanged += this.deviceSelectedDeviceChanged;
            this.deviceHandler.NewData += this.handleDataFromDevice;
        }

        public bool DeviceRequestPort()
        {
            return (this.deviceHandler.RequestPort());
        }

        public void DeviceReleasePort()
        {
            this.deviceHandler.ReleasePort();
        }

        public Device DeviceInfo
        {
            get
            {
                return (this.deviceHandler.DeviceInfo);
            }
        }

        public IAuricalHitDevice<Drivers.IDeviceOptions> IDevice
        {
            get
            {
                return (this.deviceHandler.IDevice);
            }
        }

        public IAuricalHitCalibration CalibrationInfo
        {
            get
            {
                return (this.deviceHandler.CalibrationInfo);
            }
        }

        public bool PortAccess
        {
            get
            {
                return (this.deviceHandler.PortAccess);
            }
        }

        public SupportedDevices SelectedDevice
        {
            get
            {
                // After Dispose the handler is null, and this getter then reports None instead of
                // throwing.
                if (this.deviceHandler == null)
                {
                    return (SupportedDevices.None);
                }
                else
                {
                    return (this.deviceHandler.SelectedDevice);
                }
            }
            set
            {
                try
                {
                    // The reconnect timer starts only after the first set succeeds. A set that
                    // throws leaves firstTimeSelectedDeviceSet true, so a later successful set
                    // still creates the timer.
                    this.deviceHandler.SelectedDevice = value;
                    if (this.firstTimeSelectedDeviceSet)
                    {
                        this.timer = new Timer(this.ConnectThread, this, 500, 500);
                        this.firstTimeSelectedDeviceSet = false;
                    }
                }
                catch (Exception ex)
                {
                    // Set errors reach the user through Information and not the caller, and
                    // DeviceStatusChanged lets listeners refresh their view of the unchanged
                    // device.
                    this.ShowException(ex);
                    this.sendDeviceStatusChanged();
                }
            }
        }

        private void ConnectThread(object thisObject)
        {
            // A fire that overlaps one already running returns at once. Each fire pauses the
            // timer while it runs and rearms it afterwards, so connection is retried.
            lock (this.timer)
            {
                if (this.insideConnectThread)
                {
                    return;
                }
                this.insideConnectThread = true;
                this.timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            try
            {
                // Connects only when a device is selected, the port is held and no connection
                // exists. Otherwise the fire does nothing and the timer retries 500 ms later.
                if (this.SelectedDevice != SupportedDevices.None
                    && !this.Connected
                    && this.PortAccess)
                {
                    this.Connect();
                }
            }
            catch (Exception exc)
            {
                // The exception is traced as a warning and swallowed, so the finally block still
                // rearms the timer and the next fire tries again.
                OdsTrace.Instance.WriteWarning("ConnectThread says: I got an exception.");
                OdsTrace.Instance.WriteWarning("Message = " + exc.Message);
                OdsTrace.Instance.WriteWarning("StackTrace = + " + exc.StackTrace);
            }
            finally
            {
                lock (this.timer)
                {
                    this.insideConnectThread = false;
                    this.timer.Change(500, 500);
                }
            }
        }

        public bool Connected
        {
            get
            {
                return (this.deviceHandler.Connected);
            }
        }

        public void Connect()
        {
            this.deviceHandler.Connect();
        }

        public void Disconnect()
        {
            this.deviceHandler.Disconnect();
        }

        public Drivers.AuricalHit.Battery Battery
        {
            get
            {
                return (this.deviceHandler.Battery);
            }
        }

        /// <summary>
        /// Check whether battery is present or not (N/A or N).
        /// Device doesn't return yes, 2 batteries, or 1 battery. Only N/A and N.
        /// </summary>
        public bool BatteryPresent
        {
            get
            {
                var battery = this.deviceHandler.Battery;
                // Any value other than the three excluded states counts as a battery present.
                // StartTests uses this to drop BatteryCurrent from a batch.
                return battery != Drivers.AuricalHit.Battery.NotFoundOrOneBattery
                       && battery != Drivers.AuricalHit.Battery.TwoBatteries
                       && battery != Drivers.AuricalHit.Battery.UnknownOrDisconnected;
            }
        }

        #endregion Device communication

        #region StartTest of test sequences

        public void StartTests(HiTestTypes hiTests,
                               EarStates earState,
                               HitStandard hitStandard,
                               int frequency = -1,
                               FreqRespParameters osplParameters = null,
                               FreqRespParameters fogParameters = null,
                               FreqRespParameters rtsParameters = null,
                               ThdParameters thdParameters = null,
                               TelecoilParameters telecoilParameters = null,
                               EinParameters einParameters = null,
                               BatteryDrainParameters batteryDrainParameters = null,
                               AttackParameters attackParameters = null,
                               InputOutputParameters inputOutputParameters = null,
                               FrontBackRatioParameters frontBackRatioParameters = null)
        {
            // Restarted before each standard batch. AbortAllTests uses it to hold off an abort
            // until 500 ms after this call.
            this.startTestsStopwatch.Restart();
            testStarter.StartTests(hiTests,
                                   earState,
                                   hitStandard,
                                   frequency,
                                   osplParameters,
                                   fogParameters,
                                   rtsParameters,
                                   thdParameters,
                                   telecoilParameters,
                                   einParameters,
                                   batteryDrainParameters,
                                   attackParameters,
                                   inputOutputParameters,
                                   frontBackRatioParameters);
        }

        /// <summary>
        /// Thin wrapper over the sequencer's ordering. The returned order is reversed, ready to be
        /// loaded into a stack.
        /// </summary>
        private IEnumerable<HiTestTypes> GetTestsToRun(HiTestTypes hiTests)
        {
            return testStarter.GetTestsToRun(hiTests);
        }

        #endregion

        #region Variables

        /// <summary>
        /// One stack entry. Start stays null for standard tests and carries the free-style setup,
        /// whose parameters StartSingleTest reads, for free-style tests.
        /// </summary>
        private struct TestToRun
        {
            public HiTestTypes Test;
            public FreeStyleMeasStart Start;

            public TestToRun(HiTestTypes test, FreeStyleMeasStart start = null)
            {
                this.Start = start;
                this.Test = test;
            }
        }

        /// <summary>
        /// Successful box equalizations per transducer for the current free-style run.
        /// StartFreeStyleTests clears it, and StartSingleTest indexes it directly, so an entry must
        /// exist for the FFT-average transducer or for HR38 before those tests start.
        /// </summary>
        private readonly Dictionary<HitBoxTransducer, Drivers.AuricalHit.EqualizationResult> boxEqualizers =
            new Dictionary<HitBoxTransducer, Drivers.AuricalHit.EqualizationResult>();

        /// <summary>
        /// The test the device is running. None means idle, and StartNextTestOnStack refuses to pop
        /// while it is anything else.
        /// </summary>
        private TestToRun currentHiTest = new TestToRun(HiTestTypes.None);

        /// <summary>
        /// Makes the reconnect timer be created once, on the first successful device selection.
        /// </summary>
        private bool firstTimeSelectedDeviceSet = true;

        /// <summary>
        /// Holds errors between arrival and their display in ShowException, which empties it on
        /// every call.
        /// </summary>
        private readonly ConcurrentQueue<Exception> statusFailedExceptions = new ConcurrentQueue<Exception>();

        #endregion HIT-Device

        #region State control

        public HiTestTypes CurrentHiTestType
        {
            get
            {
                return (this.currentHiTest.Test);
            }
        }

        private void SetCurrentHiTestToNone()
        {
            this.currentHiTest = new TestToRun(HiTestTypes.None);
        }

        /// <summary>
        /// Between two tests of a batch the current test is None but the stack is not empty, so the
        /// stack check keeps this true for the whole batch.
        /// </summary>
        public bool TestsAreRunning()
        {
            return (this.CurrentHiTestType != HiTestTypes.None || this.testsToRunStack.Any());
        }

        public static bool IsStdTestSupported(HiTestTypes hiTestType)
        {
            // HasFlag checks that every bit passed in is supported. A combination passes only when
            // all of its tests are supported, and None passes because it has no bits.
            return SupportedStdTests.HasFlag(hiTestType);
        }

        /// <summary>
        /// Only None and SpaFreqMeter store nothing. For them MeasurementDone values are forwarded
        /// to SpaFreqMeterValue, and endTest does not call DataHandler.EndTest.
        /// </summary>
        private static bool DoesHiTestProduceData(HiTestTypes hiTests)
        {
            if (hiTests == HiTestTypes.None
                || hiTests == HiTestTypes.SpaFreqMeter)
            {
                return (false);
            }
            else
            {
                return (true);
            }
        }

        /// <summary>
        /// The coupler type from the general measurement settings
        /// </summary>
        public Coupler GetGeneralMeasCouplerType()
        {
            return Config.Instance.GeneralMeasurementSettings.CouplerType;
        }

        /// <summary>
        /// Tells whether a test may be started on the given side
        /// </summary>
        public CanTestResult CanTest(EarStates earStates)
        {
            // A failure reading the connection state or the edit right is swallowed and counts as
            // false, so this method does not throw for either.
            bool connected = false;
            try
            {
                connected = this.deviceHandler.Connected;
            }
            catch
            {
            }

            bool canEdit = false;
            try
            {
                canEdit = DataHandler.Instance.CanEdit(earStates);
            }
            catch
            {
            }

            // Checks run in a fixed order: a running test wins over read-only data, which wins
            // over a lost connection. For example, disconnected and read-only together give
            // NoReadOnly.
            if (this.CurrentHiTestType != HiTestTypes.None)
            {
                return CanTestResult.NoTesting;
            }
            if (!canEdit)
            {
                return CanTestResult.NoReadOnly;
            }
            if (!connected)
            {
                return CanTestResult.NoDisconnected;
            }
            return CanTestResult.Yes;
        }

        #endregion State control

        #region StartTest of test sequences

        /// <summary>
        /// Starts a range of free-style-measurements
        /// </summary>
        public void StartFreeStyleTests(IEnumerable<FreeStyleMeasStart> starts,
                                        EarStates earState)
        {
            // Equalizations are redone on every free-style run, so a result from an earlier run is
            // never reused.
            this.boxEqualizers.Clear();
            foreach (FreeStyleMeasStart start in starts)
            {
                // The first failed validation stops the whole run before anything is pushed or
                // started. The failing check has already reported its message through Information.
                if (!this.ValidateFreeStyleTest(start, earState))
                {
                    // Abort startTest and return.
                    return;
                }
            }
            // The sequence is enumerated a second time here, so the caller's collection must give
            // the same items both times.
            testStarter.StartFreeStyleTests(starts.ToList(), earState);
        }

        /// <summary>
        /// Equalizes a transducer at most once per run. Only successful results are cached, so a
        /// failed transducer is tried again the next time it is needed.
        /// </summary>
        private bool EnsureBoxEqualizer(HitBoxTransducer transducer)
        {
            if (this.boxEqualizers.ContainsKey(transducer))
            {
                return true;
            }

            Drivers.AuricalHit.EqualizationResult equalizer =
                EqualizeService.PerformBoxEqualization_161(this.SelectedDevice,
                                                           transducer,
                                                           0);
            if (equalizer.Status == EqualizationStatus.TransducerEqualizationOk)
            {
                this.boxEqualizers.Add(transducer, equalizer);
                return true;
            }

            // The equalizer's message is shown as non-error information, and false makes
            // ValidateFreeStyleTest abort the run.
            this.sendInformation(equalizer.Message, false);
            return false;
        }

        /// <summary>
        /// Without a listener the message is only traced.
        /// </summary>
        private void sendInformation(string info, bool error)
        {
            logVerbose("sendInformation(" + info + ")");
            if (this.Information != null)
            {
                this.Information(info, error);
            }
        }

        /// <summary>
        /// Checks some preconditions about the test that is to be run.
        /// 
        /// Returns false, if the test should be aborted, true, if it may continue.
        /// </summary>
        private bool ValidateFreeStyleTest(FreeStyleMeasStart start, EarStates earState)
        {
            // Only the FFT-average and single-tone tests need an equalized transducer, and every
            // other free-style type passes unchecked. The single-tone test always uses HR38, while
            // the FFT-average test uses the transducer named in its parameters.
            HiTestTypes testType = start.Setup.HiTestType;
            switch (testType)
            {
                case HiTestTypes.FreeStyleFftAvgTest:
                    var para = (start.Setup.ParameterObject() as FreeStyleFftAvgParameters);
                    if (!this.EnsureBoxEqualizer(para.Transducer))
                    {
                        return false;
                    }
                    break;
                case HiTestTypes.FreeStyleSingleToneTest:
                    if (!this.EnsureBoxEqualizer(HitBoxTransducer.HR38))
                    {
                        return false;
                    }
                    break;
                default:
                    break;
            }
            return true;
        }

        #endregion

        #region Public events

        public event System.Action DeviceStatusChanged;

        /// <summary>
        /// Raised synchronously from EnsurePreconditionForTest on the captured synchronization
        /// context. The listener must set Answer before returning, and without any listener the
        /// batch is aborted.
        /// </summary>
        public event Action<PrecondEventArg> PreconditionRequired;

        /// <summary>
        /// The handler of this event blocks the test start while the meter runs. Its answer decides
        /// whether the interrupted test resumes later or the batch is dropped.
        /// </summary>
        public event Action<RefTestGainEventArg> RefTestGainAdjustment;

        /// <summary>
        /// Triggers event that something might be active for the user to look at
        /// </summary>
        public event Action<string, bool> Information;

        public event Action<Drivers.AuricalHit.Battery> BatteryChanged;

        /// <summary>
        /// Receives MeasurementDone values for tests that produce no stored data, which in practice
        /// means the SpaFreqMeter run.
        /// </summary>
        public event Action<double> SpaFreqMeterValue;

        /// <summary>
        /// Starts with an empty delegate, so Invoke needs no null check. It is raised when the
        /// front measurement of a front/back pair starts.
        /// </summary>
        public event EventHandler FrontBackMeasurementHasStarted = delegate { };

        public event EventHandler FrontBackMeasurementHasEnded = delegate { };
                
        #endregion

        #region State control

        /// <summary>
        /// Started when the handler is constructed, so an abort within 500 ms of creation also
        /// waits.
        /// </summary>
        private readonly Stopwatch startTestsStopwatch = System.Diagnostics.Stopwatch.StartNew();


        /// <summary>
        /// Replaced with a new stack by each StartTests or StartFreeStyleTests call. Tests that
        /// were still pending from an earlier batch are dropped at that point.
        /// </summary>
        private ConcurrentStack<TestToRun> testsToRunStack;

        /// <summary>
        /// Used after a failed start: it aborts everything, makes sure no test is current and tells
        /// listeners the state changed.
        /// </summary>
        private void ResetState()
        {
            this.AbortAllTests();
            this.SetCurrentHiTestToNone();
            this.sendDeviceStatusChanged();
        }

        /// <summary>
        /// The meter and the timed free-style tests can be stopped alone and leave the rest of the
        /// batch on the stack. Any other running test aborts the whole batch.
        /// </summary>
        private void StopCurrentTest()
        {
            switch (this.CurrentHiTestType)
            {
                case HiTestTypes.SpaFreqMeter:
                    this.deviceHandler.StopSweepAvg();
                    this.SetCurrentHiTestToNone();
                    this.sendDeviceStatusChanged();
                    break;

                case HiTestTypes.FreeStyleFftAvgTest:
                case HiTestTypes.FreeStyleSingleToneTest:
                case HiTestTypes.FreeStyleLiveTest:
                    this.deviceHandler.StopFftSpectra();
                    this.deviceHandler.StopOutput();
                    this.SetCurrentHiTestToNone();
                    this.sendDeviceStatusChanged();
                    break;

                case HiTestTypes.None:
                    break;
                    
                default:
                    // Standard tests have no single-stop path here, so stopping one clears the
                    // stack and ends the runner thread.
                    this.AbortAllTests();
                    break;
            }
        }

        private void abortTestSync()
        {
            this.deviceHandler.AbortTestSync();
        }

        /// <summary>
        /// Aborts a running test synchronously and then forgets every fulfilled precondition, so
        /// the next batch asks for all of them and measures the reference gain again.
        /// </summary>
        public void NewHi()
        {
            if (this.CurrentHiTestType != HiTestTypes.None)
            {
                this.abortTestSync();
            }
            this.fulfilledPreconditions = Preconditions.None;
        }

        /// <summary>
        /// Ends the front/back pair only while one of its two measurements is running. At any other
        /// time the call does nothing.
        /// </summary>
        public void AbortFrontBackRatioMeasurement()
        {
            if (this.CurrentHiTestType == HiTestTypes.BackFreqResp
                || this.CurrentHiTestType == HiTestTypes.FrontFreqResp)
            {
                this.AbortAllTests();
            }
        }

        public void AbortAllTests()
        {
            // Lets a start settle first. For example, an abort 120 ms after StartTests sleeps 380
            // ms, while one after 500 ms or more proceeds at once.
            if (this.startTestsStopwatch.ElapsedMilliseconds < 500)
            {
                Thread.Sleep((int)(500 - this.startTestsStopwatch.ElapsedMilliseconds));
            }

            // The current test and the stack are cleared before the device is told, so a status
            // message arriving during the stop calls finds nothing left to run.
            this.SetCurrentHiTestToNone();
            this.testsToRunStack.Clear();
            this.deviceHandler.AbortTest();
            this.deviceHandler.StopOutput();
            this.deviceHandler.StopFftSpectra();
            this.deviceHandler.StopSweepAvg();
            // Sets the stop flag and wakes the runner so it leaves its loop instead of waiting for
            // a device status.
            testStarter.StopTestRunnerThread();
            this.sendDeviceStatusChanged();
            // Called on every abort, including when no test was running.
            DataHandler.Instance.EndTest();
        }

        #endregion

        #region Event handlers

        private void sendDeviceStatusChanged()
        {
            if (this.DeviceStatusChanged != null)
            {
                this.DeviceStatusChanged();
            }
        }

        private void sendSpaFreqMeterValue(double valuedB)
        {
            if (this.SpaFreqMeterValue != null)
            {
                this.SpaFreqMeterValue(valuedB);
            }
        }

        private void deviceConnectedChanged(bool connected)
        {
            this.sendDeviceStatusChanged();
        }

        private void deviceSelectedDeviceChanged(Drivers.AuricalHit.SupportedDevices obj)
        {
            this.sendDeviceStatusChanged();
        }

        private void deviceBatteryChanged(Drivers.AuricalHit.Battery battery)
        {
            if (this.BatteryChanged != null)
            {
                this.BatteryChanged(battery);
            }
        }

        /// <summary>
        /// Turns device status into sequencing. TestIsDone ends the test and stops the runner,
        /// RunningATest ends the test and wakes the runner for the next entry, and TestFailed ends
        /// the test, stops the runner and reports the device exception. Every status, including
        /// NoTest, is followed by DeviceStatusChanged.
        /// </summary>
        private void handleStatusFromDevice(Drivers.AuricalHit.DeviceData devData)
        {
            DeviceStatus ds = devData.DeviceStatus.Value;

            logVerbose("handleStatusfromDevice(" + ds + ")");
            switch (ds)
            {
                case DeviceStatus.TestIsDone:
                    testStarter.StopTestRunnerThread();
                    this.endTest();
                    break;

                // Despite its name, this status closes the current test and starts the next round
                // of the runner loop.
                case DeviceStatus.RunningATest:
                    this.endTest();
                    testStarter.SignalTestRunnerThread();
                    break;

                case DeviceStatus.TestFailed:
                    this.endTest();
                    testStarter.StopTestRunnerThread();
                    this.ShowException(devData.FailedException);
                    break;

                case DeviceStatus.NoTest:
                    break;
            }
            this.sendDeviceStatusChanged();
        }

        /// <summary>
        /// Disconnects once more than five errors are pending. It keeps at most ten, then empties
        /// the queue into Information, flagging everything except ApplicationException as an error.
        /// </summary>
        private void ShowException(Exception ex)
        {
            if (this.statusFailedExceptions.Count > 5)
            {
                this.Disconnect();
            }

            if (this.statusFailedExceptions.Count < 10)
            {
                this.statusFailedExceptions.Enqueue(ex);
            }

            Exception exInQueue;
            // Each dequeued error becomes one Information call, so several pending errors produce
            // several messages.
            while (this.statusFailedExceptions.TryDequeue(out exInQueue))
            {
                this.sendInformation(exInQueue.Message,
                                                      !(exInQueue is ApplicationException));
            }
        }

        /// <summary>
        /// Routes each device message by type to the matching DataHandler call or to status
        /// handling. A message missing its required value throws, as does an unknown message type.
        /// </summary>
        private void handleDataFromDevice(Drivers.AuricalHit.DeviceData devData)
        {
            string dataStr = devData.ToDescString();
            logVerbose("handleDataFromDevice: " + dataStr + " begin");
            switch (devData.Type)
            {
                case DeviceDataType.FrequencyPoint:
                {
                    DataHandler.Instance.NewFrequencyData(devData.FrequencyPoint);
                    break;
                }
                case DeviceDataType.HitInputOutputResponse:
                {
                    DataHandler.Instance.NewInputOutputData(devData.InputOutputPoint);
                    break;
                }
                case DeviceDataType.HarmonicDistortions:
                {
                    DataHandler.Instance.NewHarmonicDistortionData(devData.DistortionPoint);
                    break;
                }
                case DeviceDataType.SingleValue:
                {
                    if (!devData.Value.HasValue)
                    {
                        throw new Exception("devData.Value cannot be null here!");
                    }
                    DataHandler.Instance.NewSingleValueData(devData.Value.Value);
                    break;
                }
                case DeviceDataType.FrequencyResponse:
                {
                    if (devData.Values == null)
                    {
                        throw new Exception("devData.Values cannot be null here!");
                    }

                    // A frequency response is stored as a run of separate single values in device
                    // order, with no frequency attached here.
                    foreach (double v in devData.Values)
                    {
                        DataHandler.Instance.NewSingleValueData(v);
                    }
                    break;
                }
                case DeviceDataType.MeasurementDone:
                {
                    // Tests that store data must carry a value. For the meter and for None, the
                    // value goes to SpaFreqMeterValue instead.
                    if (DoesHiTestProduceData(this.CurrentHiTestType))
                    {
                        if (!devData.Value.HasValue)
                        {
                            throw new Exception("devData.Value cannot be null here!");
                        }

                        DataHandler.Instance.NewSingleValueData(devData.Value.Value);
                    }
                    else
                    {
                        this.sendSpaFreqMeterValue(devData.Value.Value);
                    }
                    break;
                }
                case DeviceDataType.DeviceStatus:
                {
                    if (!devData.DeviceStatus.HasValue)
                    {
                        throw new Exception("devData.DeviceStatus cannot be null here!");
                    }

                    this.handleStatusFromDevice(devData);
                    break;
                }
                case DeviceDataType.FftSpectrum:
                {   // data points are coming in from the device
                    // ValueInt is cast to the IsoRSeries band series that goes with this spectrum.
                    DataHandler.Instance.NewFftSpectrum(devData.PairOfValues,
                                                    (IsoRSeries)devData.ValueInt.Value,
                                                    devData.FftData);
                    break;
                }
                case DeviceDataType.FrequencyCurve:
                {
                    DataHandler.Instance.NewFrequencyCurve(devData.FrequencyPointCollection);
                    break;
                }
                default:
                {
                    throw new Exception("CUnknown type recieved from DeviceHandler: " + ((Object)devData).GetType());
                }
            }
            logVerbose("handleDataFromDevice: " + devData.ToDescString() + " end");
        }

        /// <summary>
        /// Ends the data record only for tests that store data. The test type is copied before
        /// clearing, so the front/back end event can still see which test finished.
        /// </summary>
        private void endTest()
        {
            if (DoesHiTestProduceData(this.CurrentHiTestType))
            {
                DataHandler.Instance.EndTest();
            }
            HiTestTypes testEnded = this.CurrentHiTestType;
            this.SetCurrentHiTestToNone();

            if (testEnded == HiTestTypes.BackFreqResp)
            {
                this.FrontBackMeasurementHasEnded(this, EventArgs.Empty);
            }
        }
        #endregion Event handlers

        #region Test starter

        /// <summary>
        /// Sequences the tests on a background thread and starts each of them on the device
        /// </summary>
        private class TestStarter
        {
            /// <summary>
            /// Signal level at which a stored OSPL curve counts as the reference. It is also the
            /// level passed to BeginTest for SpaOfOspl90ForRts.
            /// </summary>
            private const int RtsAdjustmentLevel = 90;

            /// <summary>
            /// Passed to BeginTest in the level or frequency slots that a test does not use.
            /// </summary>
            private const double NoValue = -32767.0;

            private HitStandard testRunHitStandard;
            private FreqRespParameters testRunOsplParameters;
            private FreqRespParameters testRunRtsParameters;
            private FreqRespParameters testRunFogParameters;
            private ThdParameters testRunThdParameters;
            private TelecoilParameters testRunTelecoilParameters;
            private EinParameters testRunEinParameters;
            private BatteryDrainParameters testRunBatteryDrainParameters;
            private AttackParameters testRunAttackParameters;
            private InputOutputParameters testRunInputOutputParameters;
            private FrontBackRatioParameters testRunFrontBackRatioParameters;
            private List<FreeStyleMeasStart> testRunFreeStyleStarts;
            private Thread testRunnerThread;
            private ManualResetEvent testRunnerThreadSignal;
            private bool testRunnerThreadKeepRunning;
            private HiTestTypes lastMajorTest;
            private Timer testDurationTimer;
            /// <summary>
            /// Captured when Instance constructs the sequencer. Each test start is sent to this
            /// context, so it runs on that thread and not on the runner thread.
            /// </summary>
            private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

            /// <summary>
            /// Free-style runs use HitStandard None and need no parameter validation here, since
            /// ValidateFreeStyleTest ran before. Any failure while preparing is shown and resets
            /// the state.
            /// </summary>
            internal void StartFreeStyleTests(List<FreeStyleMeasStart> starts, EarStates earState)
            {
                try
                {
                    TrackingAnalyst.Instance.TrackFeatureValue("Hit FS Sequence test count:", starts.Count);
                    TestHandler.instance.testRunEarState = earState;
                    this.testRunHitStandard = HitStandard.None;
                    this.testRunFreeStyleStarts = starts;
                    this.setHitBoxDetails();

                    // The first measurement must end up on top of the stack
                    TestHandler.instance.testsToRunStack = new ConcurrentStack<TestToRun>();
                    // Pushing from the end makes the list order the run order. For example, starts
                    // A, B, C are pushed C, B, A, and A is popped first.
                    for (int i = starts.Count - 1; i >= 0; i--)
                    {
                        FreeStyleMeasStart start = starts[i];
                        TestHandler.instance.testsToRunStack.Push(new TestToRun(start.Setup.HiTestType, start));
                    }
                    this.startTestRunnerThread();
                }
                catch (Exception ex)
                {
                    TestHandler.instance.ShowException(ex);
                    TestHandler.instance.ResetState();
                }
            }

            internal void StartTests(HiTestTypes hiTests,
                                     EarStates earState,
                                     HitStandard hitStandard,
                                     int frequency = -1,
                                     FreqRespParameters osplParameters = null,
                                     FreqRespParameters fogParameters = null,
                                     FreqRespParameters rtsParameters = null,
                                     ThdParameters thdParameters = null,
                                     TelecoilParameters telecoilParameters = null,
                                     EinParameters einParameters = null,
                                     BatteryDrainParameters batteryDrainParameters = null,
                                     AttackParameters attackParameters = null,
                                     InputOutputParameters inputOutputParameters = null,
                                     FrontBackRatioParameters frontBackRatioParameters = null)
            {
                logVerbose("StartTests(" + Converter.HiTestTypesToString(hiTests) + ")");
                // Recorded before validation, so it holds the last requested set even when
                // validation rejects it.
                this.lastMajorTest = hiTests;
                // A missing parameter only logs an error and returns. Nothing is shown to the user
                // and no state changes.
                if (!this.ValidateInputToStartTest(hiTests,
                                                   frequency,
                                                   osplParameters,
                                                   fogParameters,
                                                   rtsParameters,
                                                   thdParameters,
                                                   telecoilParameters,
                                                   einParameters,
                                                   batteryDrainParameters,
                                                   attackParameters,
                                                   inputOutputParameters,
                                                   frontBackRatioParameters))
                {
                    return;
                }

                try
                {
                    TestHandler.instance.testRunEarState = earState;
                    this.testRunHitStandard = hitStandard;
                    this.testRunOsplParameters = osplParameters;
                    this.testRunRtsParameters = rtsParameters;
                    this.testRunFogParameters = fogParameters;
                    // Built only when THD is requested, combining the given parameters with the
                    // frequency. Otherwise the field keeps its value from an earlier batch.
                    if (hiTests.HasFlag(HiTestTypes.TotalHarmonicDistortion))
                    {
                        this.testRunThdParameters = new ThdParameters(thdParameters, frequency);
                    }
                    this.testRunTelecoilParameters = telecoilParameters;
                    this.testRunEinParameters = einParameters;
                    this.testRunBatteryDrainParameters = batteryDrainParameters;
                    this.testRunAttackParameters = attackParameters;
                    this.testRunInputOutputParameters = inputOutputParameters;
                    this.testRunFrontBackRatioParameters = frontBackRatioParameters;
                    this.setHitBoxDetails();

                    // A requested battery-current test is quietly dropped when no battery is
                    // present, and the rest of the batch still runs.
                    if (hiTests.HasFlag(HiTestTypes.BatteryCurrent) && !TestHandler.instance.BatteryPresent)
                    {
                        hiTests &= ~HiTestTypes.BatteryCurrent;
                        logVerbose("Cannot test battery current since no Battery is present");
                    }

                    IEnumerable<HiTestTypes> testsToRun = this.GetTestsToRun(hiTests);
                    // Building a ConcurrentStack from a sequence pushes the items in order, so the
                    // last item of the reversed list is on top and the first test in comparer
                    // order runs first.
                    TestHandler.instance.testsToRunStack =
                        new ConcurrentStack<TestToRun>(testsToRun.Select(ht => new TestToRun(ht)));
                    this.startTestRunnerThread();
                }
                catch (Exception ex)
                {
                    TestHandler.instance.ShowException(ex);
                    TestHandler.instance.ResetState();
                }
            }

            /// <summary>
            /// Records the ear, device serial, coupler microphone serial and battery state for the
            /// data that follows. Both serial numbers are cast to int.
            /// </summary>
            private void setHitBoxDetails()
            {
                AuricalHitDeviceHandler device = TestHandler.instance.deviceHandler;
                DataHandler.Instance.SetHitBoxDetails(TestHandler.instance.testRunEarState,
                                                      (int)device.DeviceInfo.SerialNumber,
                                                      (int)device.CalibrationInfo.GetMicSerialNumber(HitBoxMicrophone.Coupler),
                                                      device.Battery);
            }

            /// <summary>
            /// Each batch gets a fresh unsignaled event and a new background thread, which does not
            /// keep the process alive. STA apartment state is set before Start, as the platform
            /// requires.
            /// </summary>
            private void startTestRunnerThread()
            {
                this.testRunnerThreadSignal = new ManualResetEvent(false);
                this.testRunnerThreadKeepRunning = true;
                this.testRunnerThread = new Thread(this.testRunnerThreadMethod);
                this.testRunnerThread.Name = "HIT.TestHandler.testRunnerThread";
                this.testRunnerThread.SetApartmentState(ApartmentState.STA);
                this.testRunnerThread.IsBackground = true;
                this.testRunnerThread.Start();
            }

            /// <summary>
            /// Clearing the flag before signalling makes a thread blocked in WaitOne wake and then
            /// leave its loop.
            /// </summary>
            internal void StopTestRunnerThread()
            {
                this.testRunnerThreadKeepRunning = false;
                if (this.testRunnerThreadSignal != null)
                {
                    this.testRunnerThreadSignal.Set();
                }
            }

            /// <summary>
            /// Wakes the runner for its next round without stopping it. This does nothing before
            /// the first batch has created the event.
            /// </summary>
            internal void SignalTestRunnerThread()
            {
                if (this.testRunnerThreadSignal != null)
                {
                    this.testRunnerThreadSignal.Set();
                }
            }

            /// <summary>
            /// One round per test: the next entry is started synchronously on the captured context,
            /// then the thread blocks until a device status or a stop signals it. The loop ends
            /// when the stack is empty, a stop is requested or a start throws.
            /// </summary>
            private void testRunnerThreadMethod()
            {
                logVerbose("testRunnerThreadMethod started");
                if (TestHandler.instance == null)
                {
                    throw new Exception("instance is null!");
                }
                if (TestHandler.instance.testsToRunStack == null)
                {
                    throw new Exception("instance.testsToRunStack is null");
                }

                // The stack is checked before each pop. A stack emptied by AbortAllTests or
                // replaced by a new batch is seen at the next check.
                while (this.testRunnerThreadKeepRunning && TestHandler.instance.testsToRunStack.Count > 0)
                {
                    try
                    {
                        logVerbose("testRunnerThreadMethod Calling StartNextTestOnStack()");
                        // Send blocks until StartNextTestOnStack has finished on the context
                        // thread, including any precondition dialogs raised from there.
                        this.syncContext.Send(x => this.StartNextTestOnStack(), null);
                    }
                    catch (Exception ex)
                    {
                        logError("testRunnerThreadMethod Exception");
                        if (TestHandler.instance != null)
                        {
                            TestHandler.instance.ShowException(ex);
                            TestHandler.instance.ResetState();
                        }
                        this.testRunnerThreadKeepRunning = false;
                        break;
                    }

                    // Wait until the device tells us that the test is done
                    if (this.testRunnerThreadKeepRunning && this.testRunnerThreadSignal.WaitOne())
                    {
                        // The event is manual-reset, so it stays set until this Reset; without it
                        // the next WaitOne would return at once and the next test would start
                        // without waiting.
                        this.testRunnerThreadSignal.Reset();
                    }
                }

                logVerbose("testRunnerThreadMethod done");
                // Cleared when the loop ends. A later batch creates a new thread rather than
                // reusing this one.
                this.testRunnerThread = null;
            }

            internal void StartPETest()
            {
                OdsTrace.Instance.WriteVerbose("StartPETest says hello");
                this.StartSingleTest(new TestToRun(HiTestTypes.PowerEstimation));
                OdsTrace.Instance.WriteVerbose("StartPETest says goodbye");
            }

            /// <summary>
            /// Expands the flag set into a list, adds the reference-level measurements when needed,
            /// then sorts and reverses. Because the sort follows, the insert position does not
            /// decide where the added tests run.
            /// </summary>
            internal IEnumerable<HiTestTypes> GetTestsToRun(HiTestTypes hiTests)
            {
                List<HiTestTypes> testsToRun = Converter.HiTestTypesToList(hiTests);
                // With the marker file present no meter run is added, because
                // EnsurePreconditionForTest stores a fixed reference instead.
                if (TestHandler.instance.Do_We_Need_To_Set_HiRtsGain(testsToRun) && !IsOperatedByJalvetroPe)
                {
                    OdsTrace.Instance.WriteVerbose("GetTestsToRun says: Inserting Spa60FreqMeter into the list of tests to be run");
                    testsToRun.Insert(0, HiTestTypes.SpaFreqMeter);
                    if (this.Should_We_Push_SpaOfOspl90ForRts(testsToRun))
                    {
                        OdsTrace.Instance.WriteVerbose("GetTestsToRun says: Inserting SpaOfOspl90ForRts into the list of tests to be run");
                        testsToRun.Insert(0, HiTestTypes.SpaOfOspl90ForRts);
                    }
                }

                // The stack is filled from the end of the list, so the order is reversed
                testsToRun.Sort(new TableRowOrderer().HiTestTypeComparer);
                testsToRun.Reverse();
                return testsToRun;
            }

            /// <summary>
            /// Adds the OSPL90 measurement only when no OSPL90 value is stored for the ear and the
            /// batch itself will not produce one at level 90. For example, a batch with
            /// FullOnSPLFreqResp at level 90 needs none, while the same test at 80 does.
            /// </summary>
            private bool Should_We_Push_SpaOfOspl90ForRts(IEnumerable<HiTestTypes> testsToRunCollection)
            {
                List<SingleValueMeasurement> ospl90s = this.GetStuffFromDataHandler();
                if (ospl90s.Count > 1)
                {
                    logError("Should_We_Push_SpaOfOspl90ForRts says: Unable to handle multiple OSPL90 curves");
                    return false;
                }

                // The OR short-circuits, so the OSPL parameters are read only when
                // FullOnSPLFreqResp is in the batch, where validation has required them.
                return ospl90s.Count == 0
                       && (!testsToRunCollection.Contains(HiTestTypes.FullOnSPLFreqResp)
                           || this.testRunOsplParameters.SignalLevel != RtsAdjustmentLevel);
            }

            /// <summary>
            /// Same two-step lookup as getHfaAtOspl90FromData, but it returns the matches instead
            /// of requiring exactly one. The fallback list is returned even when empty.
            /// </summary>
            private List<SingleValueMeasurement> GetStuffFromDataHandler()
            {
                List<SingleValueMeasurement> ospl90s =
                    DataHandler.Instance.QuerySingleValues(p => p.Side == TestHandler.instance.testRunEarState
                                                                && p.SignalLevel == 90
                                                                && p.HitDataType.HasFlag(HitDataTypes.OSPL)
                                                                && p.HitDataType.HasFlag(HitDataTypes.HFA90)).ToList();
                if (ospl90s.Count > 0)
                {
                    return ospl90s;
                }

                // Try once more for iso 389 data
                return DataHandler.Instance.QuerySingleValues(p => p.Side == TestHandler.instance.testRunEarState
                                                                   && p.SignalLevel == 90
                                                                   && p.HitDataType.HasFlag(HitDataTypes.HiRtsSpaSettingSpecialResult)).ToList();
            }

            /// <summary>
            /// False only when the test is requested and its parameters are missing. A test that is
            /// not requested passes whatever the parameters are.
            /// </summary>
            private static bool isParameterGiven(HiTestTypes hiTests,
                                                 HiTestTypes test,
                                                 object parameters,
                                                 string testName,
                                                 string parameterName)
            {
                if (hiTests.HasFlag(test) && parameters == null)
                {
                    logError("StartTests called with " + testName + ", but " + parameterName + " == null");
                    return false;
                }
                return true;
            }

            private bool ValidateInputToStartTest(HiTestTypes hiTests,
                                                  int frequency = -1,
                                                  FreqRespParameters osplParameters = null,
                                                  FreqRespParameters fogParameters = null,
                                                  FreqRespParameters rtsParameters = null,
                                                  ThdParameters thdParameters = null,
                                                  TelecoilParameters telecoilParameters = null,
                                                  EinParameters einParameters = null,
                                                  BatteryDrainParameters batteryDrainParameters = null,
                                                  AttackParameters attackParameters = null,
                                                  InputOutputParameters inputOutputParameters = null,
                                                  FrontBackRatioParameters frontBackRatioParameters = null)
            {
                if (!isParameterGiven(hiTests, HiTestTypes.FullOnSPLFreqResp, osplParameters, "FullOnSPLFreqResp", "osplFreqRespParameters")
                    || !isParameterGiven(hiTests, HiTestTypes.FullOnGainFreqResp, fogParameters, "FullOnGainFreqResp", "fogFreqRespParameters")
                    || !isParameterGiven(hiTests, HiTestTypes.RtsFreqResp, rtsParameters, "RtsFreqResp", "rtsParameters")
                    || !isParameterGiven(hiTests, HiTestTypes.TotalHarmonicDistortion, thdParameters, "TotalHarmonicDistortion", "thdParameters"))
                {
                    return false;
                }

                // -1 is the default meaning no frequency was given, and THD cannot run without
                // one.
                if (hiTests.HasFlag(HiTestTypes.TotalHarmonicDistortion) && frequency == -1)
                {
                    logError("StartTests called with TotalHarmonicDistortion, but the frequency is undefined");
                    return false;
                }

                // Both telecoil tests read the same telecoil parameters, and both front/back tests
                // read the same ratio parameters.
                return isParameterGiven(hiTests, HiTestTypes.TelecoilFreqResp, telecoilParameters, "TelecoilFreqResp", "telecoilParameters")
                       && isParameterGiven(hiTests, HiTestTypes.TelecoilMaslAvg, telecoilParameters, "TelecoilForMaslAvg", "telecoilParameters")
                       && isParameterGiven(hiTests, HiTestTypes.EquivInputNoise, einParameters, "EquivInputNoise", "einParameters")
                       && isParameterGiven(hiTests, HiTestTypes.BatteryCurrent, batteryDrainParameters, "BatteryCurrent", "batteryDrainParameters")
                       && isParameterGiven(hiTests, HiTestTypes.AttackRelease, attackParameters, "AttackRelease", "attackParameters")
                       && isParameterGiven(hiTests, HiTestTypes.InputOutput, inputOutputParameters, "InputOutput", "inputOutputParameters")
                       && isParameterGiven(hiTests, HiTestTypes.FrontFreqResp, frontBackRatioParameters, "FrontFreqResp", "frontBackRatioParameters")
                       && isParameterGiven(hiTests, HiTestTypes.BackFreqResp, frontBackRatioParameters, "BackFreqResp", "frontBackRatioParameters");
            }

            /// <summary>
            /// Refuses to start while another test is current. An empty stack simply returns, and
            /// the runner then leaves its loop.
            /// </summary>
            internal void StartNextTestOnStack()
            {
                if (TestHandler.instance.CurrentHiTestType != HiTestTypes.None)
                {
                    throw new ApplicationException("StartNextTestOnStack: test is still active");
                }

                OdsTrace.Instance.WriteVerbose("StartNextTestOnStack says: Current test stack = "
                                               + Converter.HiTestTypesCollectionToString(TestHandler.instance.testsToRunStack.Select(tr => tr.Test))
                                               + ". I shall now pop it.");
                TestToRun nextTest;
                if (!TestHandler.instance.testsToRunStack.TryPop(out nextTest))
                {
                    return;
                }
                TestHandler.instance.currentHiTest = nextTest;
                this.startTestWithPreconditions(nextTest);
            }

            private void startTestWithPreconditions(TestToRun testToRun)
            {
                HiTestTypes hiTest = testToRun.Test;
                string testName = Converter.HiTestTypesToString(hiTest);
                logVerbose("startTestWithPreconditions(" + testName + ")");
                TrackingAnalyst.Instance.TrackFeature("HitTestType." + testName);
                TestHandler.instance.sendDeviceStatusChanged();

                // May block for user input or the reference measurement before the answer is
                // known. It runs on the captured context, like the rest of this method.
                PrecondAnswer answer = TestHandler.instance.EnsurePreconditionForTest(hiTest);
                switch (answer)
                {
                    case PrecondAnswer.Fulfilled:
                        this.StartSingleTest(testToRun);
                        break;
                    case PrecondAnswer.SkipAll:
                    case PrecondAnswer.NoAnswer:
                        // A refusal or a missing answer drops every pending test, not just this
                        // one.
                        TestHandler.instance.AbortAllTests();
                        break;
                    case PrecondAnswer.FulfilledAndDone:
                        break;
                    default:
                        throw new ArgumentException("Unknown precondAnswer:" + answer);
                }
            }

            /// <summary>
            /// Starts one test on the device with the parameters stored for the batch, opening a
            /// DataHandler record first for tests that store data. Combined flags throw, and types
            /// without a case, such as None, start nothing while still becoming the current test.
            /// </summary>
            internal void StartSingleTest(TestToRun testToRun)
            {
                HiTestTypes hiTest = testToRun.Test;
                logVerbose("StartSingleTest(" + Converter.HiTestTypesToString(hiTest) + ")");
                if (Converter.CountHiTestTypes(hiTest) > 1)
                {
                    throw new ApplicationException("StartSingleTest: Only a single test must be started at a time");
                }

                TestHandler handler = TestHandler.instance;
                // Set again here because StartPETest and getRefGainAnswer call this method
                // directly without going through the stack.
                handler.currentHiTest = testToRun;
                AuricalHitDeviceHandler device = handler.deviceHandler;

                switch (hiTest)
                {
                    case HiTestTypes.FullOnSPLFreqResp:
                        // Sweep-type tests pass the frequencies 1000, 1600 and 2500 Hz to
                        // BeginTest. The transducer comes from the test type that was just made
                        // current.
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.FullOnSPLFreqResp,
                                                       this.testRunOsplParameters.SignalLevel, new double[] { 1000, 1600, 2500 }, NoValue, 0, null);
                        device.StartFrequencySweep(this.testRunOsplParameters.StartFrequency,
                                                   this.testRunOsplParameters.StopFrequency,
                                                   this.testRunOsplParameters.SignalLevel,
                                                   Converter.ToHitBoxTransducer(handler.CurrentHiTestType),
                                                   this.testRunOsplParameters.FreqsPerOctave);
                        break;

                    case HiTestTypes.FullOnGainFreqResp:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.FullOnGainFreqResp,
                                                       this.testRunFogParameters.SignalLevel, new double[] { 1000, 1600, 2500 }, NoValue, 0, null);
                        device.StartFrequencySweep(this.testRunFogParameters.StartFrequency,
                                                   this.testRunFogParameters.StopFrequency,
                                                   this.testRunFogParameters.SignalLevel,
                                                   Converter.ToHitBoxTransducer(handler.CurrentHiTestType),
                                                   this.testRunFogParameters.FreqsPerOctave);
                        break;

                    case HiTestTypes.RtsFreqResp:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.RtsFreqResp,
                                                       this.testRunRtsParameters.SignalLevel, new double[] { 1000, 1600, 2500 }, NoValue, 0, null);
                        device.StartFrequencySweep(this.testRunRtsParameters.StartFrequency,
                                                   this.testRunRtsParameters.StopFrequency,
                                                   this.testRunRtsParameters.SignalLevel,
                                                   Converter.ToHitBoxTransducer(handler.CurrentHiTestType),
                                                   this.testRunRtsParameters.FreqsPerOctave);
                        break;

                    case HiTestTypes.FrontFreqResp:
                    case HiTestTypes.BackFreqResp:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, handler.CurrentHiTestType,
                                                       this.testRunFrontBackRatioParameters.SignalLevel, null, NoValue,
                                                       this.testRunFrontBackRatioParameters.DirectionalityAdaptation, null);
                        // Only the front half raises the start event. The end event comes from
                        // endTest after the back half.
                        if (hiTest == HiTestTypes.FrontFreqResp)
                        {
                            handler.FrontBackMeasurementHasStarted.Invoke(this, EventArgs.Empty);
                        }
                        // Both halves play broadband pink noise from 800 to 5000 Hz at three
                        // points per octave, with the directionality setting from the batch
                        // parameters.
                        device.StartBroadbandPinkNoise(800,
                                                       5000,
                                                       this.testRunFrontBackRatioParameters.SignalLevel,
                                                       Converter.ToHitBoxTransducer(handler.CurrentHiTestType),
                                                       PointsPerOctave.Three,
                                                       this.testRunFrontBackRatioParameters.DirectionalityAdaptation,
                                                       5);
                        break;

                    case HiTestTypes.TelecoilFreqResp:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.TelecoilFreqResp,
                                                       this.testRunTelecoilParameters.MagneticInputLevel, new double[] { 1000, 1600, 2500 }, NoValue, 0, null);
                        device.StartFrequencySweep(this.testRunTelecoilParameters.StartFrequency,
                                                   this.testRunTelecoilParameters.StopFrequency,
                                                   this.testRunTelecoilParameters.MagneticInputLevel,
                                                   Converter.ToHitBoxTransducer(handler.CurrentHiTestType),
                                                   this.testRunTelecoilParameters.FreqsPerOctave);
                        break;

                    case HiTestTypes.TotalHarmonicDistortion:
                        // THD measures at the fixed frequencies 500, 800 and 1600 Hz with the HR38
                        // transducer, at the level the THD parameters currently report.
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.TotalHarmonicDistortion,
                                                       this.testRunThdParameters.GetCurrentSignalLevel(), null, NoValue, 0, null);
                        device.StartThdMeasurements(this.testRunThdParameters.GetCurrentSignalLevel(),
                                                    HitBoxTransducer.HR38,
                                                    new List<double> { 500, 800, 1600 });
                        break;

                    case HiTestTypes.InputOutput:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.InputOutput,
                                                       NoValue, null, Converter.StandardIoFrequencyToHz(this.testRunInputOutputParameters.Frequency), 0, null);
                        device.StartInputOutputSweep(this.testRunInputOutputParameters.StartLevel,
                                                     this.testRunInputOutputParameters.StopLevel,
                                                     this.testRunInputOutputParameters.StepSize,
                                                     Converter.StandardIoFrequencyToHz(this.testRunInputOutputParameters.Frequency));
                        break;

                    case HiTestTypes.BatteryCurrent:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.BatteryCurrent,
                                                       NoValue, null, this.testRunBatteryDrainParameters.SignalFrequency, 0, null);
                        device.StartBatteryDrainMeasurement(this.testRunBatteryDrainParameters.SignalLevel,
                                                            HitBoxTransducer.HR38,
                                                            this.testRunBatteryDrainParameters.SignalFrequency);
                        break;

                    case HiTestTypes.EquivInputNoise:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.EquivInputNoise,
                                                       NoValue, null, NoValue, 0, null);
                        device.StartEINMeasurement(this.testRunEinParameters.AveragingTime);
                        break;

                    case HiTestTypes.AttackRelease:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.AttackRelease,
                                                       NoValue, null, Converter.StandardIoFrequencyToHz(this.testRunAttackParameters.Frequency), 0, null);
                        device.StartAttackTimeMeasurement(this.testRunAttackParameters.LowSignalLevel,
                                                          this.testRunAttackParameters.HighSignalLevel,
                                                          Converter.StandardIoFrequencyToHz(this.testRunAttackParameters.Frequency));
                        break;

                    case HiTestTypes.SpaFreqMeter:
                        // The meter opens no data record, so its results only reach
                        // SpaFreqMeterValue. It averages at level 60 with HR38 at the same three
                        // frequencies.
                        device.StartSweepAvg(60, HitBoxTransducer.HR38, new List<double> { 1000, 1600, 2500 }, true);
                        break;

                    case HiTestTypes.SpaOfOspl90ForRts:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.SpaOfOspl90ForRts,
                                                       RtsAdjustmentLevel, new double[] { 1000, 1600, 2500 }, NoValue, 0, null);
                        // Measures at RtsAdjustmentLevel, so its stored result matches the
                        // level-90 lookups used to derive the reference gain.
                        device.StartSweepAvg(90,
                                             Converter.ToHitBoxTransducer(handler.CurrentHiTestType),
                                             new List<double> { 1000, 1600, 2500 },
                                             false);
                        break;

                    case HiTestTypes.TelecoilMaslAvg:
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.TelecoilMaslAvg,
                                                       NoValue, new double[] { 1000, 1600, 2500 }, NoValue, 0, null);
                        device.StartSweepAvg(10,
                                             Converter.ToHitBoxTransducer(handler.CurrentHiTestType),
                                             new List<double> { 1000, 1600, 2500 },
                                             false);
                        break;

                    case HiTestTypes.PowerEstimation:
                        // Always recorded for the right ear at 95, sweeping 100 to 10000 Hz with
                        // HR38 at 24 points per octave, whatever ear the last batch used.
                        DataHandler.Instance.BeginTest(EarStates.Right, this.testRunHitStandard, HiTestTypes.PowerEstimation,
                                                       95, null, NoValue, 0, null);
                        device.StartFrequencySweep(100, 10000, 95, HitBoxTransducer.HR38, PointsPerOctave.TwentyFour);
                        break;

                    case HiTestTypes.FreeStyleStdSweepTest:
                    {
                        // Free-style tests read their parameters from the setup carried in the
                        // stack entry and pass that entry to BeginTest so the data stays linked to
                        // its setup.
                        var parameters = testToRun.Start.Setup.ParameterObject() as FreeStyleStdSweepParameters;
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.FreeStyleStdSweepTest,
                                                       parameters.SignalLevel, new double[] { 1000, 1600, 2500 }, NoValue, 0, testToRun.Start);
                        device.StartFrequencySweep(parameters.StartFrequency,
                                                   parameters.StopFrequency,
                                                   parameters.SignalLevel,
                                                   HitBoxTransducer.HR38,
                                                   parameters.FreqsPerOctave);
                        break;
                    }

                    case HiTestTypes.FreeStyleTelecoilTest:
                    {
                        var parameters = testToRun.Start.Setup.ParameterObject() as FreeStyleTeleSweepParameters;
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.FreeStyleTelecoilTest,
                                                       parameters.MagneticInputLevel, new double[] { 1000, 1600, 2500 }, NoValue, 0, testToRun.Start);
                        device.StartFrequencySweep(parameters.StartFrequency,
                                                   parameters.StopFrequency,
                                                   parameters.MagneticInputLevel,
                                                   HitBoxTransducer.Telecoil,
                                                   parameters.FreqsPerOctave);
                        break;
                    }

                    case HiTestTypes.FreeStyleFftAvgTest:
                    {
                        var parameters = testToRun.Start.Setup.ParameterObject() as FreeStyleFftAvgParameters;
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.FreeStyleFftAvgTest,
                                                       parameters.LevelRms_dB, null, NoValue, 0, testToRun.Start);
                        var sound = parameters.GetSound();
                        // Uses the equalization cached by ValidateFreeStyleTest for the chosen
                        // transducer.
                        Drivers.AuricalHit.EqualizationResult equalizer = handler.boxEqualizers[parameters.Transducer];
                        if (equalizer.Status != EqualizationStatus.TransducerEqualizationOk)
                        {
                            break;
                        }
                        device.StartFftSpectra(IsoRSeries.R40, 200, TimeWindowType.Hanning, true, null);
                        // The output level is the requested RMS level minus a tenth of the sound's
                        // RMS plus 6.020599913. For example, 70 dB with a sound RMS of 100 gives
                        // 70 - 10 + 6.0206 = 66.02.
                        device.StartOutput(parameters.Transducer,
                                           parameters.LevelRms_dB - sound.LevelRMS * 0.1 + 6.020599913,
                                           sound.SoundFilename,
                                           equalizer.EqualizationR161);
                        // A sound shorter than the requested time runs one second past its own
                        // length, otherwise the requested time is used. For example, a 5 s sound
                        // with 10 s requested gives 6 s, and a 12 s sound with 10 s requested
                        // gives 10 s.
                        double duration = sound.Duration < parameters.Duration ? sound.Duration + 1 : parameters.Duration;
                        this.StartTestDurationTimer(duration);
                        break;
                    }

                    case HiTestTypes.FreeStyleSingleToneTest:
                    {
                        var parameters = testToRun.Start.Setup.ParameterObject() as FreeStyleSingleToneParameters;
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.FreeStyleSingleToneTest,
                                                       parameters.LevelRms_dB, null, NoValue, 0, testToRun.Start);
                        Drivers.AuricalHit.EqualizationResult equalizer = handler.boxEqualizers[HitBoxTransducer.HR38];
                        if (equalizer.Status != EqualizationStatus.TransducerEqualizationOk)
                        {
                            break;
                        }
                        // Average over 100 periods of the tone, but at least 200 ms
                        double averagingTime = 1000.0 / parameters.Frequency * 100.0;
                        // The averaging time is 100 periods in milliseconds. For example, 250 Hz
                        // gives 400 ms, while 1000 Hz gives 100 ms and is raised to 200.
                        if (averagingTime < 200)
                        {
                            averagingTime = 200;
                        }
                        device.StartFftSpectra(IsoRSeries.R40, averagingTime, TimeWindowType.FlatTop, true, null);
                        device.StartOutputTone(HitBoxTransducer.HR38, parameters.LevelRms_dB, parameters.Frequency, equalizer.EqualizationR161);
                        this.StartTestDurationTimer(parameters.Duration);
                        break;
                    }

                    case HiTestTypes.FreeStyleLiveTest:
                    {
                        var parameters = testToRun.Start.Setup.ParameterObject() as FreeStyleLiveParameters;
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.FreeStyleLiveTest,
                                                       NoValue, null, NoValue, 0, testToRun.Start);
                        device.StartFftSpectra(IsoRSeries.R40, 200, TimeWindowType.Hanning, true, null);
                        this.StartTestDurationTimer(parameters.Duration);
                        break;
                    }

                    case HiTestTypes.FreeStyleIoSweepTest:
                    {
                        var parameters = testToRun.Start.Setup.ParameterObject() as FreeStyleInputOutputParameters;
                        double frequencyHz = Converter.StandardIoFrequencyToHz(parameters.Frequency);
                        DataHandler.Instance.BeginTest(handler.testRunEarState, this.testRunHitStandard, HiTestTypes.FreeStyleIoSweepTest,
                                                       NoValue, null, frequencyHz, 0, testToRun.Start);
                        device.StartInputOutputSweep(parameters.StartLevel, parameters.StopLevel, parameters.StepSize, frequencyHz);
                        break;
                    }

                    // Unlisted types start nothing on the device.
                    default:
                        break;
                }
            }

            /// <summary>
            /// Disposing the timer cancels a callback that has not fired yet, so a replaced
            /// duration never stops the next test.
            /// </summary>
            private void StopTestDurationTimer()
            {
                if (this.testDurationTimer != null)
                {
                    this.testDurationTimer.Dispose();
                    this.testDurationTimer = null;
                }
            }

            private void StartTestDurationTimer(double duration_secs)
            {
                this.StopTestDurationTimer();
                // The duration is converted to milliseconds and cast to int, so 2.5 s becomes 2500
                // ms. The Infinite period makes the timer fire once.
                int dueTime = (int)(duration_secs * 1000.0);
                this.testDurationTimer = new Timer(this.StopTestDuration, null, dueTime, Timeout.Infinite);
            }

            /// <summary>
            /// Runs on a thread-pool thread. Timed free-style tests only have their output and
            /// spectrum stopped here, without clearing the current test; any other current type
            /// goes through StopCurrentTest.
            /// </summary>
            private void StopTestDuration(object state)
            {
                logVerbose("StopTestDuration(" + TestHandler.instance.CurrentHiTestType + ")");
                switch (TestHandler.instance.CurrentHiTestType)
                {
                    case HiTestTypes.FreeStyleFftAvgTest:
                    case HiTestTypes.FreeStyleSingleToneTest:
                    case HiTestTypes.FreeStyleLiveTest:
                        TestHandler.instance.deviceHandler.StopOutput();
                        TestHandler.instance.deviceHandler.StopFftSpectra();
                        break;
                    default:
                        TestHandler.instance.StopCurrentTest();
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Tells whether a test may be started, and if not, why
        /// </summary>
        public enum CanTestResult
        {
            /// <summary>
            /// The four values that CanTest returns, in the same order as its checks.
            /// </summary>
            Yes = 0,
            NoDisconnected = 1,
            NoReadOnly = 2,
            NoTesting = 3,
            // name the result table (241) uses
            Ok = Yes,
            // Names the free-style screen (440) uses; a wrong device, testing
            // without a session and a device in use by another have no result here
            CorrectDevice = Yes, CAN_TEST = Yes,
            /// <summary>
            /// Aliases share the underlying value, so comparing against either name gives the same
            /// result.
            /// </summary>
            NoDeviceConnected = NoDisconnected, NO_DEVICE = NoDisconnected,
            TestRunning = NoTesting,
            WrongDevice = 45056, CAN_TEST_NO_SESSION = 45057, DEVICE_IN_USE = 45058,
        }
    }
}
