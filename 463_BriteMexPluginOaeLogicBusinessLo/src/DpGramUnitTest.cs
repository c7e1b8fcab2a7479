/*
 * Runs an NUnit round-trip test of DP-gram curves through the business logic layer. It first
 * starts two Windows services by name, then builds a BusinessLogic over a UsbLiteDeviceHandler,
 * deferred until first use. It stores four fixture curves for the left ear with SetCurve, reads
 * each back with GetCurve and compares text renderings of expected and actual curves. The
 * rendering covers the norm name, part of the measurement setup and the scalar fields of each
 * DpPoint, so spectra, sub-points and DpResult travel through the logic but are never compared. On
 * both the failure and normal paths the test kills a process found by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.Logic.DeviceControl;
using NUnit.Framework;
using DpPoint = BriteMex.Plugin.Oae.Common.Types.DpPoint;
using DpSubPoint = BriteMex.Plugin.Oae.Common.Types.DpSubPoint;

namespace BriteMex.Plugin.Oae.Logic.BusinessLogic
{
    /// <summary>
    /// Fixture holding the shared test data, the round-trip test and the service and process
    /// helpers it uses; the fields are set up by the test method itself, not by a SetUp method.
    /// </summary>
    [TestFixture]
    public class DpGramUnitTest
    {
        /// <summary>
        /// Assigned only inside DpGramDataTest, so reading Logic before that assignment throws
        /// NullReferenceException; the BusinessLogic it wraps is created on the first access to
        /// Logic, which is the first SetCurve call in SetDpGram.
        /// </summary>
        private Lazy<IBusinessLogic> logic;

        /// <summary>
        /// Created in the test and handed to the BusinessLogic constructor; it is not disposed or
        /// closed anywhere in this fixture.
        /// </summary>
        private UsbLiteDeviceHandler usbLiteDeviceHandler;

        /// <summary>
        /// Three setups referenced by position from the curve fixtures through ElementAt, so
        /// "Dpgram - 1" and "Dpgram - 4" share the same instance at index 0. Only the first sets
        /// every field; the other two leave UpperFrequency and the rest at their defaults, and
        /// DpGramToString still prints UpperFrequency, so those default values take part in the
        /// comparison.
        /// </summary>
        private static readonly List<DpGramMeasurementSetup> _dpGramMeasurementSetup = new List<DpGramMeasurementSetup>
        {
            new DpGramMeasurementSetup
            {
                LowerFrequency = 1000,
                UpperFrequency = 8000,
                F2F1Ratio = 1.22,
                L1 = 65,
                L2 = 55,
                PointsPerOctave = PointsPerOctave.Fr_1,
                Blocks = 2,
                SweepsPerBlock = 4,
                Retry = 3,
                SNRatio = 30,
                StimulusCorrection = StimulusCorrection.CouplerCorrected,
                SweepDirection = SweepDirection.LowToHigh
            },
            new DpGramMeasurementSetup
            {
                L1 = 60,
                F2F1Ratio = 1,
                L2 = 70,
                LowerFrequency = 700,
                PointsPerOctave = PointsPerOctave.Fr_4,
            },
            new DpGramMeasurementSetup
            {
                L1 = 65,
                F2F1Ratio = 1.1,
                L2 = 75,
                LowerFrequency = 1500,
                PointsPerOctave = PointsPerOctave.Two,
            }
        };

        /// <summary>
        /// Reading this property forces the Lazy to build the BusinessLogic if it has not yet been
        /// built.
        /// </summary>
        private IBusinessLogic Logic
        {
            get { return logic.Value; }
        }

        /// <summary>
        /// Expected curves, stored at indexes 0 to 3 and read back at the same indexes. Every curve
        /// carries one DpPoint with identical values; the curves differ only in NormName, setup and
        /// DpResult, and DpResult is not part of the rendered text.
        /// </summary>
        private List<DpCurve> dpGrams = new List<DpCurve>
        {
            new DpCurve
            {
                NormName = "Dpgram - 1",
                MeasurementSetup = _dpGramMeasurementSetup.ElementAt(0),
                DpResult = MeasurementResult.Pass,
                DpPoints = new List<DpPoint>
                {
                    new DpPoint
                    {
                        // Of this point, only F1, F2, F1Level, F2Level, NoiseFloor, AcceptedSweeps
                        // and RejectedSweeps are rendered and compared; FrequencySpectrum and
                        // DpSubPoints are sent through the logic unchecked.
                        F1 = 3514,
                        F2 = 4217,
                        F1Level = 64.9,
                        F2Level = 54.9,
                        NoiseFloor = -20.9,
                        AcceptedSweeps=5,
                        RejectedSweeps=2,
                        FrequencySpectrum = new FrequencySpectrum
                                            {
                                                Amplitudes = new double[] { 12.3,23.3 },
                                                NoOfBins=0,
                                                Resolution=23,
                                                StartFrequency=500,
                                            },
                        DpSubPoints = new DpSubPoint[]
                         { 
                             new DpSubPoint
                                {
                                    // Six sub-points with ascending Freq from 250 to 1500; all use
                                    // Bin 0 except the 350 entry with Bin 6, and their Dp, Noise
                                    // and Snr values are shared.
                                    Bin=0,
                                    Freq=250,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=6,
                                    Freq=350,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=500,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=750,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=1000,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=1500,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                }
                             }
                    }
                }
            },
            new DpCurve
            {
                NormName = "Dpgram - 2",
                MeasurementSetup = _dpGramMeasurementSetup.ElementAt(1),
                DpResult = MeasurementResult.Pass,
                DpPoints = new List<DpPoint>
                {
                    new DpPoint
                    {
                        // Same point values as the first curve, so a swap between these two
                        // curves' points would not be detected by the string comparison.
                        F1 = 3514,
                        F2 = 4217,
                        F1Level = 64.9,
                        F2Level = 54.9,
                        NoiseFloor = -20.9,
                        AcceptedSweeps=5,
                        RejectedSweeps=2,
                        FrequencySpectrum = new FrequencySpectrum
                                            {
                                                Amplitudes = new double[] { 12.3,23.3 },
                                                NoOfBins=0,
                                                Resolution=23,
                                                StartFrequency=500,
                                            },
                        DpSubPoints = new DpSubPoint[]
                         { 
                             new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=250,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=6,
                                    Freq=350,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=500,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=750,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=1000,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=1500,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                }
                             }
                    }
                }
            },
            new DpCurve
            {
                NormName = "Dpgram - 3",                
                MeasurementSetup = _dpGramMeasurementSetup.ElementAt(2),
                DpResult = MeasurementResult.Unknown,
                DpPoints = new List<DpPoint>
                {
                    new DpPoint
                    {
                        // Same point values again; this curve is distinguished only by its name,
                        // its third setup and its Unknown result.
                        F1 = 3514,
                        F2 = 4217,
                        F1Level = 64.9,
                        F2Level = 54.9,
                        NoiseFloor = -20.9,
                        AcceptedSweeps=5,
                        RejectedSweeps=2,
                        FrequencySpectrum = new FrequencySpectrum
                                            {
                                                Amplitudes = new double[] { 12.3,23.3 },
                                                NoOfBins=0,
                                                Resolution=23,
                                                StartFrequency=500,
                                            },
                        DpSubPoints = new DpSubPoint[]
                         { 
                             new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=250,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=6,
                                    Freq=350,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=500,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=750,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=1000,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=1500,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                }
                             }
                    }
                }
            },
            new DpCurve
            {
                NormName = "Dpgram - 4",
                MeasurementSetup = _dpGramMeasurementSetup.ElementAt(0),
                DpResult = MeasurementResult.Refer,
                DpPoints = new List<DpPoint>
                {
                    new DpPoint
                    {
                        // Same point values as the other curves; with setup index 0 shared with
                        // the first curve, only NormName and the uncompared Refer result differ
                        // from "Dpgram - 1".
                        F1 = 3514,
                        F2 = 4217,
                        F1Level = 64.9,
                        F2Level = 54.9,
                        NoiseFloor = -20.9,
                        AcceptedSweeps=5,
                        RejectedSweeps=2,
                        FrequencySpectrum = new FrequencySpectrum
                                            {
                                                Amplitudes = new double[] { 12.3,23.3 },
                                                NoOfBins=0,
                                                Resolution=23,
                                                StartFrequency=500,
                                            },
                        DpSubPoints = new DpSubPoint[]
                         { 
                             new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=250,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=6,
                                    Freq=350,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=500,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=750,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=1000,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                },
                                new DpSubPoint
                                {
                                    Bin=0,
                                    Freq=1500,
                                    Dp=45.4,
                                    Noise=34.4,
                                    NoiseStdDeviation=3,
                                    Snr=3
                                }
                             }
                    }
                }
            }
        };

        /// <summary>
        /// Service names passed straight to ServiceController in StartService, which starts each
        /// one only if it is currently stopped.
        /// </summary>
        private string[] serviceOAE = new string[] { "ZalriVio OAE Data Service", "ZalriVio OAE Logic Service" };

        /// <summary>
        /// Only element 0 is used, as the process name that KillARunningProcess looks up and kills.
        /// </summary>
        private string[] serviceUnitTest = new string[] { "ProcessInvocation86" };

        /// <summary>
        /// Starts the services, builds the logic, stores the fixtures, then reads each curve back
        /// and asserts that its rendering matches. Example: index 2 renders "\nDpGramNameNorm:
        /// Dpgram - 3" followed by PointsPerOctave Two, LowerFrequency 1500, L1 65 and L2 75 on
        /// both sides. Any exception, assertion failures included, is logged and rethrown so NUnit
        /// records the failure.
        /// </summary>
        [Test]
        public void DpGramDataTest()
        {
            try
            {
                // 500 ms is the wait per stopped service. Start failures are only logged inside
                // StartService, so the test goes on and later fails at GetCurve or the assertion
                // if a service did not come up.
                StartService(500, serviceOAE);
                usbLiteDeviceHandler = new UsbLiteDeviceHandler(false);
                // The factory captures the field, so the BusinessLogic uses whatever handler is
                // assigned when the Lazy is first read; that is the handler assigned on the line
                // above.
                logic = new Lazy<IBusinessLogic>(() => { return new BusinessLogic(usbLiteDeviceHandler); });

                // Used for reading; SetDpGram below is called with the literal Ear.Left, so both
                // must be changed together or the reads target curves that were never stored.
                Ear ear = Ear.Left;

                List<DpCurve> dps = new List<DpCurve>();

                // Collects only the actual renderings for the verbose log written after the loop.
                string DpTest = string.Empty;

                // Must run before the read loop, since GetCurve at indexes 0 to dpGrams.Count - 1
                // expects these stored curves.
                SetDpGram(Ear.Left);

                // dps is filled in loop order, so dps[dpGramIndex] is always the curve just read
                // for that index.
                for (int dpGramIndex = 0; dpGramIndex < dpGrams.Count; dpGramIndex++)
                {
                    // Content is cast directly to DpCurve; a different type throws
                    // InvalidCastException, and a null Content makes DpGramToString throw
                    // NullReferenceException. Either is caught below and rethrown.
                    dps.Add((DpCurve)this.Logic.GetCurve(new CurveId(OaeDataType.DPGram, ear, dpGramIndex)).Content);
                    DpTest = DpTest + DpGramToString(dps[dpGramIndex]);
                    // Expected text comes first, so NUnit's failure message shows the fixture
                    // rendering as expected and the read-back rendering as actual.
                    Assert.AreEqual(DpGramToString(dpGrams[dpGramIndex]), DpGramToString(dps[dpGramIndex]));
                }

                OdsTrace.Instance.WriteVerbose("BriteMex.Plugin.Oae.Logic.BusinessLogic.DpGramUnitTest - Dp Gram : " + DpTest + "\n");
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message; the message still
                // reaches NUnit through the rethrow.
                OdsTrace.Instance.WriteError("BriteMex.Plugin.Oae.Logic.BusinessLogic.DpGramUnitTest - Dp Gram : " + ex.StackTrace);
                KillARunningProcess();
                // A bare throw keeps the original stack trace and exception type, so assertion
                // failures stay reported as failures.
                throw;
            }
            finally
            {
                // Runs on success and after the rethrow alike, so the kill is attempted on every
                // exit.
                KillARunningProcess();
            }
        }

        /// <summary>
        /// Stores each fixture at the index equal to its list position, with null as the second
        /// OaeDataContainer argument; the first call also creates the BusinessLogic through the
        /// Lazy.
        /// </summary>
        private void SetDpGram(Ear ear)
        {
            // Equivalent to dpIndex < dpGrams.Count; with an empty list the bound is -1 and
            // nothing is stored.
            for (int dpIndex = 0; dpIndex <= dpGrams.Count - 1; dpIndex++)
            {
                this.Logic.SetCurve(new CurveId(OaeDataType.DPGram, ear, dpIndex), new OaeDataContainer(dpGrams[dpIndex], null));
            }
        }

        /// <summary>
        /// Builds a flat tab-separated description used both for the assertion and for logging. The
        /// setup cast throws InvalidCastException for a different setup type and
        /// NullReferenceException for a null one. Numbers go through ToString with the current
        /// culture, which is the same on both sides of the comparison.
        /// </summary>
        public string DpGramToString(DpCurve dpGram)
        {
            StringBuilder dpPoint_str = new StringBuilder();

            DpGramMeasurementSetup dpGramMeasurementSetup
                = (DpGramMeasurementSetup)dpGram.MeasurementSetup;

            // NormName.ToString() throws NullReferenceException when NormName is null.
            dpPoint_str.Append("\nDpGramNameNorm: " + dpGram.NormName.ToString());
            dpPoint_str.Append("\tDpPoint - DpGramMeasurementSetup.PointsPerOctave: " + dpGramMeasurementSetup.PointsPerOctave.ToString());
            dpPoint_str.Append("\tDpPoint - DpGramMeasurementSetup.LowerFrequency: " + dpGramMeasurementSetup.LowerFrequency.ToString());
            dpPoint_str.Append("\tDpPoint - DpGramMeasurementSetup.UpperFrequency: " + dpGramMeasurementSetup.UpperFrequency.ToString());
            // The label says F1Level but the value is the setup's L1; L2 is printed under F2Level
            // the same way.
            dpPoint_str.Append("\tDpPoint - DpGramMeasurementSetup.F1Level: " + dpGramMeasurementSetup.L1.ToString());
            dpPoint_str.Append("\tDpPoint - DpGramMeasurementSetup.F2Level: " + dpGramMeasurementSetup.L2.ToString());
            // Appended once, before all points, so with zero DpPoints the string ends with this
            // label and no point fields.
            dpPoint_str.Append("\tDpPoint: ");
            // Each point adds seven labelled fields in fixed order with no separator between
            // points other than the tabs. The fixture point gives "\tDpPoint - F1: 3514\tDpPoint -
            // F2: 4217\tDpPoint - F1Level: 64.9" and so on, in the current culture's number
            // format.
            for (int dpPointIndex = 0; dpPointIndex < dpGram.DpPoints.Count; dpPointIndex++)
            {
                dpPoint_str.Append("\tDpPoint - F1: " + dpGram.DpPoints[dpPointIndex].F1.ToString());
                dpPoint_str.Append("\tDpPoint - F2: " + dpGram.DpPoints[dpPointIndex].F2.ToString());
                dpPoint_str.Append("\tDpPoint - F1Level: " + dpGram.DpPoints[dpPointIndex].F1Level.ToString());
                dpPoint_str.Append("\tDpPoint - F2Level: " + dpGram.DpPoints[dpPointIndex].F2Level.ToString());
                dpPoint_str.Append("\tDpPoint - NoiseFloor: " + dpGram.DpPoints[dpPointIndex].NoiseFloor.ToString());
                dpPoint_str.Append("\tDpPoint - AcceptedSweeps: " + dpGram.DpPoints[dpPointIndex].AcceptedSweeps.ToString());
                dpPoint_str.Append("\tDpPoint - Rejected: " + dpGram.DpPoints[dpPointIndex].RejectedSweeps.ToString());
            }

            return dpPoint_str.ToString();
        }

        /// <summary>
        /// For each name, starts the service only when its status is Stopped and waits up to the
        /// timeout for Running. Services in any other state, such as StartPending, are left alone
        /// without waiting. Failures to start or to reach Running in time are logged and swallowed,
        /// so the caller cannot tell a started service from a failed one.
        /// </summary>
        public void StartService(int timeoutMilliseconds, string[] serviceName)
        {
            foreach (string serviceNameRunning in serviceName)
            {
                // Reading Status happens outside the try below, so an exception from that read is
                // not caught here and propagates to the caller.
                ServiceController service = new ServiceController(serviceNameRunning);
                if (service.Status == ServiceControllerStatus.Stopped)
                {
                    try
                    {
                        // With the test's value of 500, this is a half-second wait.
                        TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                        service.Start();
                        // Throws System.ServiceProcess.TimeoutException when Running is not
                        // reached in time; the service may still be starting when the test moves
                        // on.
                        service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    }
                    catch (InvalidOperationException ex)
                    {
                        OdsTrace.Instance.WriteError("BriteMex.Plugin.Oae.Logic.BusinessLogic.DpGramUnitTest - Dp Gram : Could not start the service - " + serviceNameRunning + "\n" + ex.StackTrace);
                    }
                    catch (System.ServiceProcess.TimeoutException ex)
                    {
                        OdsTrace.Instance.WriteError("BriteMex.Plugin.Oae.Logic.BusinessLogic.DpGramUnitTest - Dp Gram : Could not start the service - " + serviceNameRunning + "\n" + ex.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of StartService that stops each service found Running and waits for Stopped. Only
        /// InvalidOperationException is caught, so a wait timeout from WaitForStatus propagates to
        /// the caller.
        /// </summary>
        public void StopService(int timeoutMilliseconds, string[] ServiceName)
        {
            foreach (string serviceNameRunning in ServiceName)
            {
                ServiceController service = new ServiceController(serviceNameRunning);
                // Services in StopPending or any state other than Running are skipped without
                // waiting.
                if (service.Status == ServiceControllerStatus.Running)
                {
                    try
                    {
                        TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    }
                    catch (InvalidOperationException ex)
                    {
                        OdsTrace.Instance.WriteError("BriteMex.Plugin.Oae.Logic.BusinessLogic.DpGramUnitTest - Dp Gram : Could not stop the service - " + serviceNameRunning + "\n" + ex.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a process by the name in serviceUnitTest[0] and kills it if one is found. Every
        /// exception is logged and swallowed, so a cleanup failure inside DpGramDataTest's catch
        /// block does not replace the exception being rethrown there.
        /// </summary>
        private void KillARunningProcess()
        {
            try
            {
                // GetRunningProcess returns null when no process matches or the lookup fails, so
                // only the null check is needed here.
                System.Diagnostics.Process process = GetRunningProcess(serviceUnitTest[0]);
                if (process != null)
                {
                    // Kills only the first match returned; any other processes with the same name
                    // keep running.
                    process.Kill();
                }
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("BriteMex.Plugin.Oae.Logic.BusinessLogic.DpGramUnitTest - KillARunningProcess  - " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the first process with the given name, or null when there is none or the lookup
        /// throws. The name is matched without a file extension, and the order of several matches
        /// is whatever GetProcessesByName returns.
        /// </summary>
        private System.Diagnostics.Process GetRunningProcess(string processname)
        {
            try
            {
                var processes = System.Diagnostics.Process.GetProcessesByName(processname);
                // An empty array means no process with that name is running; the null result tells
                // the caller to skip the kill.
                if (processes.Length == 0)
                    return null;
                return processes[0];
            }
            catch (Exception ex)
            {
                // The exception is logged here and not rethrown, so callers see it only as a null
                // result.
                OdsTrace.Instance.WriteError("BriteMex.Plugin.Oae.Logic.BusinessLogic.DpGramUnitTest - GetRunningProcess - " + ex.StackTrace);
                return null;
            }
        }

    }
}
