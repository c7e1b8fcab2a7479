/*
 * Collects stored test results from the device in one batch: GetAllData sends the get-all-data
 * command, then the device pushes messages that the Handle_ methods parse, on a device thread,
 * into tympanometry, reflex, Y-monitoring and ETFP test objects. A header message (…TRANSFER)
 * creates a new test and sets per-test handler state such as sample intervals and the running
 * clock. The following data messages (…TRANSD) append curve points to the most recently added test
 * of that kind. Every handler except Handle_DATATRANSFEREND restarts the shared _timeOut
 * stopwatch, and that handler sets it to null, which ends the polling loop in GetAllData.
 * GetAllData then tracks features for each test and passes the lists to three sinks, which must be
 * set beforehand; CouplerRETSPLs separately maps a calibration coupler to a fixed per-signal-type
 * table for contra reflexes.
 */
namespace IxbeVel.Immittance.Zodiac.Handlers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Diagnostics;
    using System.Numerics;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Tymp;
    using Interface.Calibration;
    using TestModel.Interface.Tymp;
    using TestModel.Interface.Reflex;
    using TestModel.Interface.ETFP;
    using DataModel.Interface;
    using DataModel.Interface.Tymp;
    using DataModel.Interface.Reflex;
    using DataModel.Interface.ETFP;
    using ValdaVan.Modules.Common.Logger.Interface;
    using NorsaVel.Devices.ZodiacRaw;
    using NorsaVel.Devices.ZodiacRaw.Commands;
    using Commands;

    /// <summary>
    /// Static lookup of contra-reflex values per ReflexSignalType, one table per supported
    /// calibration coupler.
    /// </summary>
    internal static class CouplerRETSPLs
    {
        /// <summary>
        /// Each table has an entry for every ReflexSignalType listed in all four tables.
        /// GetContraRETSPLs returns this instance itself, so callers share it and must not modify
        /// it.
        /// </summary>
        private static IDictionary<ReflexSignalType, double> Contra_Insert_HA_1_2cc = new Dictionary<ReflexSignalType, double>
        {
            { ReflexSignalType.Unknown, 14.5 },
            { ReflexSignalType.Broadband, 6.0 },
            { ReflexSignalType.Broadband_90, 0.0 },
            { ReflexSignalType.Tone5_90, 2.5 },
            { ReflexSignalType.Tone5, 2.5 },
            { ReflexSignalType.Tone5Ipsi, 0.0 },
            { ReflexSignalType.DPOAE, 6.0 },
            { ReflexSignalType.Tone8, 9.5 },
            { ReflexSignalType.Tone10, 5.0 }
        };

        private static IDictionary<ReflexSignalType, double> Contra_Insert_HA_2_2cc = new Dictionary<ReflexSignalType, double>
        {
            { ReflexSignalType.Unknown, 14.0 },
            { ReflexSignalType.Broadband, 5.5 },
            { ReflexSignalType.Broadband_90, 0.0 },
            { ReflexSignalType.Tone5_90, 3.0 },
            { ReflexSignalType.Tone5, 3.5 },
            { ReflexSignalType.Tone5Ipsi, 5.5 },
            { ReflexSignalType.DPOAE, 8.0 },
            { ReflexSignalType.Tone8, 8.5 },
            { ReflexSignalType.Tone10, 7.5 }
        };

        private static IDictionary<ReflexSignalType, double> Contra_SupraAural_IEC_303_6cc = new Dictionary<ReflexSignalType, double>
        {
            { ReflexSignalType.Unknown, 25.5 },
            { ReflexSignalType.Broadband, 11.5 },
            { ReflexSignalType.Broadband_90, 7.0 },
            { ReflexSignalType.Tone5_90, 9.0 },
            { ReflexSignalType.Tone5, 10.0 },
            { ReflexSignalType.Tone5Ipsi, 9.5 },
            { ReflexSignalType.DPOAE, 12.0 },
            { ReflexSignalType.Tone8, 10.5 },
            { ReflexSignalType.Tone10, 12.5 }
        };

        private static IDictionary<ReflexSignalType, double> Contra_SupraAural_IEC_318_EAS = new Dictionary<ReflexSignalType, double>
        {
            { ReflexSignalType.Unknown, 27.0 },
            { ReflexSignalType.Broadband, 13.5 },
            { ReflexSignalType.Broadband_90, 7.5 },
            { ReflexSignalType.Tone5_90, 9.0 },
            { ReflexSignalType.Tone5, 11.5 },
            { ReflexSignalType.Tone5Ipsi, 12.0 },
            { ReflexSignalType.DPOAE, 13.5 },
            { ReflexSignalType.Tone8, 11.5 },
            { ReflexSignalType.Tone10, 14.5 }
        };

        /// <summary>
        /// Get reflex RETSPLs for contra-reflexes
        /// </summary>
        /// <param name="coupler">Used coupler</param>
        /// <returns>RETSPLs per reflex signal type</returns>
        public static IDictionary<ReflexSignalType, double> GetContraRETSPLs(CalibrationCoupler coupler)
        {
            // Only the four couplers below are handled; any other value, including a newly added
            // enum member, throws ArgumentException.
            switch (coupler)
            {
                case CalibrationCoupler.HA1:
                    return Contra_Insert_HA_1_2cc;
                case CalibrationCoupler.HA2:
                    return Contra_Insert_HA_2_2cc;
                case CalibrationCoupler.IEC303_6cc:
                    return Contra_SupraAural_IEC_303_6cc;
                case CalibrationCoupler.IEC318:
                    return Contra_SupraAural_IEC_318_EAS;
                default:
                    throw new ArgumentException("GetContraRETSPLs.GetRETSPLs says Unknown coupler: " + coupler);
            }
        }
    }

    /// <summary>
    /// Turns the device's asynchronous transfer messages into test objects and delivers them to the
    /// data sinks once the device reports the end of the transfer.
    /// </summary>
    internal class DataTransferHandler : HandlerBase
    {
        // Member variables
        private IxbeVel.Immittance.TestModel.Interface.Tymp.ITympDataSink _tympDataSink;
        private IxbeVel.Immittance.TestModel.Interface.Reflex.IReflexDataSink _reflexDataSink;
        private IxbeVel.Immittance.TestModel.Interface.ETFP.IETFPDataSink _etfpDataSink;

        private List<ITympTest> _tympTests;
        private List<IReflexTest> _reflexTests;
        private List<IETFPTest> _etfpTests;
        /// <summary>
        /// Overwritten by each reflex header message and used to timestamp the reflex data points
        /// that follow it, until the next header arrives.
        /// </summary>
        private int _reflexSampleInterval = 1; // in ms
        /// <summary>
        /// Seconds between ETFP pressure samples, set from a millisecond field in each ETFP header.
        /// </summary>
        private double _etfpSampeInterval = 0.1;
        private string _deviceString;
        private string _deviceSerialNo;
        private int _deviceDataLevel;
        /// <summary>
        /// Running clock in seconds for ETFP and Y-monitoring points; each of their header messages
        /// resets it to 0, so each test's curve starts at time 0.
        /// </summary>
        private double _totalTime;
        /// <summary>
        /// Seconds between Y-monitoring samples, taken from a millisecond field in the Y-record
        /// header.
        /// </summary>
        private double _yMonitorSampleInterval;     // in sec
        private ILogger _logger;
        /// <summary>
        /// Shared between the device thread, which restarts it or sets it to null, and the polling
        /// loop in GetAllData, which only reads it; null means the end-of-transfer message has
        /// arrived.
        /// </summary>
        private volatile Stopwatch _timeOut;
        private ManualResetEvent _dataTransferEndSignal;
      
        public DataTransferHandler(ZodiacDevice dev, ILogger logger) : base(dev, logger)
        {
            _logger = logger;
        }

        public void GetAllData()
        {
            Stopwatch getAllDataTiming = Stopwatch.StartNew();
            _timeOut = Stopwatch.StartNew();
            LogVerbose("DataTransferHandler.GetAllData() started");

            // Fresh lists on every call, so tests from an earlier transfer are not delivered
            // again.
            _dataTransferEndSignal = new ManualResetEvent(false);
            _tympTests = new List<ITympTest>();
            _reflexTests = new List<IReflexTest>();
            _etfpTests = new List<IETFPTest>();

            GETALLDATA_Command getAllData = new GETALLDATA_Command();

            _deviceString = Dev.DeviceInfo.Name;
            // 1 when the hardware reports the extended data capability, otherwise 0; the value is
            // copied into every test built during this transfer.
            _deviceDataLevel = (Dev.HardwareInfo.Capabilities.Contains(NorsaVel.FeatureLicense.Util.Capability.ExtendedDataClass)) ? 1 : 0;
            _deviceSerialNo = Dev.DeviceInfo.SerialNumber;

            // If the command fails, the method returns without calling any sink.
            if (!Dev.ExecuteCommand(getAllData, true))
            {
                return;
            }

            // One timestamp from the command answer is passed to all three sinks, so every test in
            // the batch shares it.
            DateTime testTime = FwConvert.ToDateTime(getAllData.Answer);

            Stopwatch timeOut;
            // Busy-waits until either the end message nulls _timeOut or 1000 ms pass without any
            // message restarting it. For example, messages arriving every 200 ms keep the loop
            // alive indefinitely; one silent second ends it with timeOut still set.
            do
            {
                timeOut = _timeOut;
            } while (timeOut != null && timeOut.ElapsedMilliseconds < 1000);

            // A non-null stopwatch here means the loop ended by the 1000 ms limit, not by the end
            // message.
            if (timeOut != null)
            {
                SendError(new TimeoutException("Datatransfer aborted, data not received. Try again."));
                return;
            }
            else
            {
                LogVerbose("DataTransferHandler.GetAllData() got DATATRANSFEREND in [ms]: ", getAllDataTiming.ElapsedMilliseconds.ToString());
            }

            // One feature-tracking call per received test, before the results are delivered.
            foreach (var test in _tympTests)
            {
                Dev.TrackFeature("SaTymp", test.ProbeToneFrequency.ToString(), test.ProbeType.ToString());
            }

            foreach (var test in _reflexTests)
            {
                Dev.TrackFeature("SaReflex", test.ReflexType.ToString());
            }
            
            foreach (var test in _etfpTests)
            {
                Dev.TrackFeature("SaETFP");
            }

            // All three sinks are called even when a list is empty, so each must have been set
            // through its Set method first.
            _tympDataSink.TympCurvesReceived(_tympTests, testTime);
            _reflexDataSink.ReflexCurvesReceived(_reflexTests, testTime);
            _etfpDataSink.ETFPCurvesReceived(_etfpTests, testTime);

            LogVerbose("DataTransferHandler.GetAllData() Done");
        }

        public void SetTympDataSink(ITympDataSink sink) { _tympDataSink = sink; }
        public void SetReflexDataSink(IReflexDataSink sink) { _reflexDataSink = sink; }
        public void SetETFPDataSink(IETFPDataSink sink) { _etfpDataSink = sink; }

        // Here the handler functions for asynchronous events from Device.
        // They will be called from the device in some device thread context, so we must
        // limit function content to things where we make sure there are not simultaneous
        // accesses to shared data, and we end with leaving the thread free for receiving
        // more messages as quick as possible.

        public void Handle_DATATRANSFEREND(string arg)
        {
            // Setting _timeOut to null is what ends the wait in GetAllData; the event is also
            // signalled for anything waiting on it.
            _dataTransferEndSignal.Set();
            _timeOut = null;
        }

        public void Handle_REFLEXTRANSFEREND(string arg)
        {
            // Datatransfer ended.
            // If timeout counter still isn't null it means that transfer itself stopped unexpectedly.
            // If data is transferred, Handle_DATATRANSFEREND is executed and timeOutWatch is set to null.
            _timeOut.Restart();
           
        }

        public void Handle_REFLEXTRANSFER(string arg)
        {
            // Fields are read by position. The reflex type is needed first because the ReflexTest
            // constructor takes it; the ear passed to the constructor is replaced two lines below.
            string[] REFLEXTRANSFERargs = FwStringParser.SplitQuoted(arg, true);
            ReflexType reflexType = FwConvertTypes.ToReflexType(REFLEXTRANSFERargs[21]);
            // Test ids are 1-based positions in _reflexTests, which Y-monitoring tests share, so
            // both kinds use one numbering sequence.
            ReflexTest reflexTest = new ReflexTest(_reflexTests.Count + 1, Ear.Left, reflexType);

            reflexTest.Ear = FwConvertTypes.ToEar(FwConvert.ToBool(REFLEXTRANSFERargs[0]));
            reflexTest.StimulusOutput = FwConvertTypes.ToStimulusOutput(FwConvert.ToBool(REFLEXTRANSFERargs[1]));
            reflexTest.StimulusType = FwConvertTypes.ToReflexSignalType(REFLEXTRANSFERargs[3]);
            reflexTest.StimulusLevel = FwConvert.ToDouble(REFLEXTRANSFERargs[4]);
            reflexTest.ProbeToneFrequency = FwConvert.ToInt(REFLEXTRANSFERargs[5]);
            // Pre, stimulus and post times arrive in milliseconds and are stored in seconds, e.g.
            // 200 becomes 0.2.
            reflexTest.PreTime = FwConvert.ToDouble(REFLEXTRANSFERargs[6]) / 1000d;
            reflexTest.StimTime = FwConvert.ToDouble(REFLEXTRANSFERargs[7]) / 1000d;
            reflexTest.PostTime = FwConvert.ToDouble(REFLEXTRANSFERargs[8]) / 1000d;
            // Stored on the handler, not the test, because the following REFLEXTRANSD messages
            // need it to compute point times.
            _reflexSampleInterval = FwConvert.ToInt(REFLEXTRANSFERargs[9]);
            reflexTest.Pressure = FwConvert.ToDouble(REFLEXTRANSFERargs[11]);
            reflexTest.Baseline = new Complex(FwConvert.ToDouble(REFLEXTRANSFERargs[14]), FwConvert.ToDouble(REFLEXTRANSFERargs[15]));
            reflexTest.Deflection = FwConvert.ToDouble(REFLEXTRANSFERargs[18]);
            reflexTest.ProbeType = FwConvertTypes.ToProbeType(REFLEXTRANSFERargs[22]);
            reflexTest.ThresholdStatus = FwConvertTypes.ToThresholdStatus_REFLEXTRANSFER(REFLEXTRANSFERargs[23]);
            double halfDeflTime = FwConvert.ToDouble(REFLEXTRANSFERargs[25]);
            // -1 means no half-deflection time and gives NaN. Otherwise milliseconds are converted
            // to seconds, rounded to 4 decimals, and PreTime is subtracted: 350 ms with PreTime
            // 0.2 s gives 0.35 - 0.2 = 0.15 s.
            reflexTest.HalfDeflectionTime = (halfDeflTime != -1) ? ((Math.Round(halfDeflTime * 0.001, 4)) - reflexTest.PreTime) : double.NaN;

            // Just informational stuff for upper layers
            reflexTest.DataLevel = _deviceDataLevel;
            reflexTest.DeviceName = _deviceString;
            reflexTest.SerialNo = _deviceSerialNo;

            // A no-response result overrides whatever deflection the device sent.
            if (reflexTest.ThresholdStatus == ThresholdStatus.NoResponse)
            {
                reflexTest.Deflection = double.NaN;
            }

            _reflexTests.Add(reflexTest);
            // Each parsed header keeps the transfer alive for another second.
            _timeOut.Restart();
        }

        public void Handle_REFLEXTRANSD(string arg)
        {
            string[] splitString = FwStringParser.SplitQuoted(arg, true);
            List<DeflectionTimePoint> deflections = new List<DeflectionTimePoint>();

            List<string> strList = splitString.ToList();

            // Numbering continues from the points already in the curve, so a curve split across
            // several messages gets continuous times. The first point is index 1, not 0. With 100
            // points already stored and a 1 ms interval, the next point gets index 101 and time
            // 0.101 s.
            int dataIndex = _reflexTests.Last().Curve.Count() + 1;

            // Values come in re/im pairs; a trailing unpaired value is skipped, e.g. with 5
            // fields, i takes 0 and 2 and the fifth field is not read.
            for (int i = 0; i < strList.Count - 1; i += 2)
            {
                double re = FwConvert.ToDouble(splitString[i]);
                double im = FwConvert.ToDouble(splitString[i + 1]);

                // The product is computed in integers, then divided by 1000.0 to give seconds,
                // rounded to 3 decimals.
                double timeInSec = Math.Round(((dataIndex * (_reflexSampleInterval)) / 1000.0), 3);

                // Each point carries the test's baseline, which the deflection point is built
                // against.
                deflections.Add(new DeflectionTimePoint(new AdmittanceTimePoint(timeInSec, new Complex(re, im), _reflexTests.Last().Baseline)));

                dataIndex++;
            }

            // Last() above requires a preceding REFLEXTRANSFER in this transfer; with an empty
            // list it throws InvalidOperationException.
            if (deflections.Count > 0)
            {
                _reflexTests.Last().AddPointsToCurve(deflections);
            }
            _timeOut.Restart();

        }

        public void Handle_TYMPTRANSFEREND(string arg)
        {
            _timeOut.Restart();
        }

        public void Handle_TYMPTRANSFER(string arg)
        {
            LogVerbose("DataTransferHandler.Handle_TYMPTRANSFER");

            string[] TYMPTRANSFERargs = FwStringParser.SplitQuoted(arg, true);

            TympTest tympo = new TympTest();
            tympo.DataLevel = _deviceDataLevel;
            tympo.DeviceName = _deviceString;
            tympo.SerialNo = _deviceSerialNo;

            // Added before parsing, so TestId below equals the test's 1-based position in
            // _tympTests.
            _tympTests.Add(tympo);

            // The first field flags a maximum plain tymp, which ignores the sweep speed sent by
            // the device.
            bool MaximumPlainTymp = FwConvert.ToBool(TYMPTRANSFERargs[0]);
            tympo.TestId = _tympTests.Count;
            tympo.Ear = FwConvertTypes.ToEar(FwConvert.ToBool(TYMPTRANSFERargs[2]));
            tympo.TympTypeUser = FwConvertTypes.ToTympType(TYMPTRANSFERargs[4]);


            int sweepSpeed = FwConvert.ToInt(TYMPTRANSFERargs[5]);
            if(!MaximumPlainTymp)
            {
                tympo.SweepSpeed = EnumUtil.ToSpeedEnum(sweepSpeed, true);
            }
            else
            {
                // For some reason MPTs Slow sweep speed needs to be set to Normal. 
                // Otherwise the curve will be rendered wrongly in UI. 
                // Zodiac PC application seems to correct this misbehavior somehow.
                tympo.SweepSpeed = TympSweepSpeed.Normal;
            }

            tympo.ProbeToneFrequency = FwConvert.ToInt(TYMPTRANSFERargs[9]);
            tympo.SweepDirection = FwConvertTypes.ToSweepDirection(FwConvert.ToBool(TYMPTRANSFERargs[11]));
            // The user-modified TPP is read only when the flag field is true; otherwise the
            // property keeps its default.
            if (FwConvert.ToBool(TYMPTRANSFERargs[14]))
            {
                tympo.TppModifiedByUser = FwConvert.ToDouble(TYMPTRANSFERargs[15]);
            }
            tympo.ProbeType = FwConvertTypes.ToProbeType(TYMPTRANSFERargs[16]);
            tympo.Included = true;
            tympo.HighSpeedWarning = FwConvert.ToBool(TYMPTRANSFERargs[17]);

            _timeOut.Restart();
        }

        public void Handle_TYMPTRANSD(string arg)
        {
            LogVerbose("DataTransferHandler.Handle_TYMPTRANSD to curve ", _tympTests.Count.ToString());

            string[] splitString = FwStringParser.SplitQuoted(arg,true);
            List<string> strList = splitString.ToList();

            // Values come in re, im, pressure triplets, and a trailing group of fewer than three
            // is skipped. Each point goes to the latest tymp test, so a TYMPTRANSFER must come
            // first.
            for (int i = 0; i < strList.Count - 2; i += 3)
            {
                double re = FwConvert.ToDouble(splitString[i]);
                double im = FwConvert.ToDouble(splitString[i + 1]);
                double pressure = FwConvert.ToDouble(splitString[i + 2]);
                
                AdmittancePressurePoint admit = new AdmittancePressurePoint(re, im, pressure);

                _tympTests.Last().AddPointsToCurve(new[] { admit });
               
            }

            _timeOut.Restart();
        }

        public void Handle_ETFPTRANSFEREND(string arg)
        {
            _timeOut.Restart();
        }

        public void Handle_ETFPTRANSFER(string arg)
        {
            // Resets the shared clock so this test's pressure curve starts at 0 s.
            _totalTime = 0;
            string[] ETFPTRANSFERargs = FwStringParser.SplitQuoted(arg, true);

            ETFPTest etfp = new ETFPTest(FwConvertTypes.ToEar((FwConvert.ToBool(ETFPTRANSFERargs[0]))));
            etfp.DataLevel = _deviceDataLevel;
            etfp.DeviceName = _deviceString;
            etfp.SerialNo = _deviceSerialNo;

            etfp.ProbeType = ProbeType.EarTip;
            etfp.SweepSpeed = FwConvert.ToInt(ETFPTRANSFERargs[4]);
            // Millisecond field converted to seconds, e.g. 100 becomes 0.1.
            _etfpSampeInterval = FwConvert.ToInt(ETFPTRANSFERargs[5]) * 0.001;
            _etfpTests.Add(etfp);

            // The list is computed after the test is added; the test object is the same one, so
            // the assignment still reaches the listed entry.
            etfp.TubeOpenings = GetTubeOpenings(ETFPTRANSFERargs);

            _timeOut.Restart();
        }

        /// <summary>
        /// Builds up to four openings from fields 8-11 paired with fields 12-15, each passed with a
        /// fixed constant (5, 10, 15, 20). Only openings that ValidateTubeOpening accepts are kept,
        /// in that order, so the list can hold zero to four entries.
        /// </summary>
        private List<ETFPTubeOpening> GetTubeOpenings(string[] args)
        {
            var openingList = new List<ETFPTubeOpening>();

            ETFPTubeOpening validatedTo;
            if (ETFPMeasurementHandler.ValidateTubeOpening(FwConvert.ToDouble(args[8]), 5, FwConvert.ToDouble(args[12]), 5, out validatedTo))
            {
                openingList.Add(validatedTo);
            }
            if (ETFPMeasurementHandler.ValidateTubeOpening(FwConvert.ToDouble(args[9]), 10, FwConvert.ToDouble(args[13]), 10, out validatedTo))
            {
                openingList.Add(validatedTo);
            }
            if (ETFPMeasurementHandler.ValidateTubeOpening(FwConvert.ToDouble(args[10]), 15, FwConvert.ToDouble(args[14]), 15, out validatedTo))
            {
                openingList.Add(validatedTo);
            }
            if (ETFPMeasurementHandler.ValidateTubeOpening(FwConvert.ToDouble(args[11]), 20, FwConvert.ToDouble(args[15]), 20, out validatedTo))
            {
                openingList.Add(validatedTo);
            }

            return openingList;
        }

        public void Handle_ETFPTRANSD(string arg)
        {
            string[] splitString = FwStringParser.SplitQuoted(arg,true);
            List<string> strList = splitString.ToList();

            // Each pair yields one pressure point at the current clock, which then advances by the
            // sample interval. With 0.1 s, points fall at 0, 0.1, 0.2 and so on, and the clock
            // carries across messages of the same test.
            for (int i = 0; i < strList.Count - 1; i += 2)
            { 
                double pressure = FwConvert.ToDouble(splitString[i]);
                PressureTimePoint validPressure = new PressureTimePoint(pressure, _totalTime);

                _etfpTests.Last().AddPointsToCurve(new[] { validPressure });
                string tympDirection = splitString[i + 1];
                _totalTime = _totalTime + _etfpSampeInterval;

            }

            _timeOut.Restart();
        }


        public void Handle_YRECORDTRANSFER(string arg)
        {
            // Resets the clock for the new Y-monitoring curve.
            _totalTime = 0;
            string[] YRECORDTRANSFERargs = FwStringParser.SplitQuoted(arg, true);

            Ear ear = FwConvertTypes.ToEar(FwConvert.ToBool(YRECORDTRANSFERargs[0]));
            // Y-monitoring results go into the reflex list, so they reach the reflex sink and
            // share its id sequence.
            ReflexTest yRecordTest = new ReflexTest(_reflexTests.Count + 1, ear, ReflexType.YMonitoring);

            yRecordTest.ProbeToneFrequency = FwConvert.ToInt(YRECORDTRANSFERargs[3]);
            // Millisecond field converted to seconds.
            _yMonitorSampleInterval = FwConvert.ToInt(YRECORDTRANSFERargs[4]) * 0.001;

            
            _reflexTests.Add(yRecordTest);

            _timeOut.Restart();
        }

        public void Handle_YRECORDERTRANSD(string arg)
        {
            string[] splitString = FwStringParser.SplitQuoted(arg,true);
            List<DeflectionTimePoint> points = new List<DeflectionTimePoint>();

            List<string> strList = splitString.ToList();

            // Ends up holding the baseline of the last group in the message, which is used below
            // when the test's own baseline is near zero.
            Complex baseline = 0;

            // Groups of five fields: this loop reads the second and third as admittance and the
            // fourth and fifth as baseline. A trailing incomplete group is skipped.
            for (int i = 0; i < strList.Count - 4; i += 5)
            {
                double re = FwConvert.ToDouble(splitString[i + 1]);
                double im = FwConvert.ToDouble(splitString[i + 2]);

                baseline = FwConvert.ToComplex(splitString[i + 3],splitString[i + 4]);
                
                points.Add(new DeflectionTimePoint(new AdmittanceTimePoint(Math.Round(_totalTime, 4), new Complex(re, im), baseline )));
                
                // At clock 0 the first sample is stored twice, at 0 and at one interval. With 0.05
                // s, the first group gives points at 0 and 0.05 and the next group at 0.1. Later
                // messages have a non-zero clock and add no duplicate.
                if (_totalTime == 0)
                {
                    _totalTime += _yMonitorSampleInterval;
                    points.Add(new DeflectionTimePoint(new AdmittanceTimePoint(Math.Round(_totalTime, 4), new Complex(re, im), baseline)));
                }

                _totalTime += _yMonitorSampleInterval; 
            }

            if(points.Count > 0)
            { 
                // The latest reflex-list entry, which must be the test created by the preceding
                // YRECORDTRANSFER.
                var lastMonitor = _reflexTests.Last();
                lastMonitor.AddPointsToCurve(points);

                if (lastMonitor.Baseline.Magnitude<0.0001) // Y-monitoring baseline[0] is 1e-6 but threshold correction uses the first admittance(0) as baseline.
                {
                    (lastMonitor as ReflexTest).Baseline = baseline; // We need to use use last value for baseline since threshold was created using this baseline, not the first one.
                }
            }
            _timeOut.Restart();
        }


        public void Handle_YRECORDERTRANSFEREND(string arg)
        {
            _timeOut.Restart();
        }
    }
}
