/*
 * Checks whether a transducer calibration set matches the sockets of a connected audiometer, then
 * writes that calibration into the device. The constructor runs the check once and stores it in
 * PreUploadCheck; StartUpload then runs Upload on a background task. Upload switches the device
 * into calibration mode, writes each socket through UploadTransducerCalibration, leaves
 * calibration mode and reconnects, reporting progress through the caller's callback. Device error
 * and connection events set two flags that the per-frequency write loop checks, so a failure
 * mid-upload ends it through the catch block with an Error status.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer
{
    // the calibration data's signal, not the plug-in's
    using Signal = BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal.Signal;

    public class OtoCalUploader
    {
        /// <summary>
        /// Device that receives every command; its AlligatorSharedMembers arrays are read by socket
        /// id for the check and the frequency limits.
        /// </summary>
        private readonly AlligatorDevice _device;
        private readonly CalibratedTransducerSet _data;
        /// <summary>
        /// Socket position used only when the calibration set is for bone conduction.
        /// </summary>
        private readonly Position _bonePos;
        /// <summary>
        /// Chooses the reconnect path after upload: through AudService with detection switched off,
        /// or a plain disconnect and connect.
        /// </summary>
        private readonly bool _zalrivio;

        private readonly Audiometers _audiometer;

        /// <summary>
        /// Set by the ConnectedChanged handler and read only inside the frequency loop of
        /// UploadTransducerCalibration.
        /// </summary>
        private bool _disconnected;
        private bool _error;

        /// <summary>
        /// GetAudiometer throws ArgumentException for an unsupported device type, so construction
        /// fails before any check runs.
        /// </summary>
        public OtoCalUploader(AlligatorDevice device, CalibratedTransducerSet data, Position bonePos, bool zalrivio)
        {
            _device = device;
            _data = data;
            _bonePos = bonePos;
            _zalrivio = zalrivio;
            _audiometer = GetAudiometer(device);

            // Evaluated once from the device state at construction; later socket changes are not
            // reflected until a new uploader is made.
            PreUploadCheck = EvaluateConditions();
        }

        public PreUploadCheck PreUploadCheck { get; private set; }

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned, so a socket that is both
        /// uncalibrated and mismatched reports only Error_SocketNotCalibrated.
        /// </summary>
        private PreUploadCheck EvaluateConditions()
        {
            // Calibration sets marked for evaluation are rejected only in release builds; the
            // match is case-insensitive through ToLower.
            if (ReleaseInfo.ReleaseVersion)
            {
                if (_data.ApplicationId.ToLower().Contains("for evaluation only"))
                {
                    return new PreUploadCheck(PreUploadCheck.Result.Error_CreatedWithEvalCalibSw);
                }
            }

            // Only the first transducer of the set decides the type and coupler for both sides.
            var transducerType = _data.Transducers[0].Transducer;
            var calibrationCoupler = _data.Transducers[0].CalibrationCoupler;
            if (transducerType != TransducerCategory.Bone)
            {
                // Air conduction needs both the right and left sockets; each one indexes the
                // shared coupler, type and valid arrays.
                var a = Conversions.GetSocketId(_device, transducerType, Position.Right);
                var b = Conversions.GetSocketId(_device, transducerType, Position.Left);
                var coupler = Conversions.ToCalibrationCoupler(_device.AlligatorSharedMembers.couplerType[(int)a]);
                var couplerB = Conversions.ToCalibrationCoupler(_device.AlligatorSharedMembers.couplerType[(int)b]);
                var transducer = Conversions.ToTransducerCategory(_device.AlligatorSharedMembers.transducerType[(int)a]);
                var transducerB = Conversions.ToTransducerCategory(_device.AlligatorSharedMembers.transducerType[(int)b]);
                var transducerCalibValid = _device.AlligatorSharedMembers.transducerCalibValid[(int)a];
                var transducerBCalibValid = _device.AlligatorSharedMembers.transducerCalibValid[(int)b];
                if (!transducerCalibValid || !transducerBCalibValid)
                {
                    return new PreUploadCheck(transducer, transducerType, coupler, calibrationCoupler,
                                              PreUploadCheck.Result.Error_SocketNotCalibrated);
                }

                // Left and right must agree with each other before either is compared with the
                // calibration data.
                if (coupler != couplerB)
                {
                    return new PreUploadCheck(transducer, transducerType, coupler, calibrationCoupler,
                        PreUploadCheck.Result.Error_LRCouplersAreDifferent);
                }

                if (transducer != transducerB)
                {
                    return new PreUploadCheck(transducer, transducerType, coupler, calibrationCoupler,
                                              PreUploadCheck.Result.Error_LRTransducersAreDifferent);
                }

                // Coupler and transducer found on the device must equal those recorded in the
                // calibration set.
                if (coupler != calibrationCoupler)
                {
                    return new PreUploadCheck(transducer, transducerType, coupler, calibrationCoupler,
                        PreUploadCheck.Result.Error_OldNewCouplerMismatch);
                }

                if (transducer != transducerType)
                {
                    return new PreUploadCheck(transducer, transducerType, coupler, calibrationCoupler,
                                              PreUploadCheck.Result.Error_OldNewTransducerMismatch);
                }

                return new PreUploadCheck(transducer, transducerType, coupler, calibrationCoupler, PreUploadCheck.Result.Ok);
            }
            else
            {
                // Bone uses the single socket at _bonePos and checks only its calibration-valid
                // flag; the result carries no transducer or coupler details.
                var a = Conversions.GetSocketId(_device, transducerType, _bonePos);
                var transducer = Conversions.ToTransducerCategory(_device.AlligatorSharedMembers.transducerType[(int)a]);
                var transducerCalibValid = _device.AlligatorSharedMembers.transducerCalibValid[(int)a];
                if (!transducerCalibValid)
                {
                    return new PreUploadCheck(PreUploadCheck.Result.Error_SocketNotCalibrated);
                }

                return new PreUploadCheck(PreUploadCheck.Result.Ok);
            }
        }

        /// <summary>
        /// Returns at once; Upload runs on a thread-pool thread, so the status callback is invoked
        /// off the caller's thread and must marshal UI work itself.
        /// </summary>
        public void StartUpload(Action<UploadStatus, double> status)
        {
            var task = new Task(() =>
                                    {
                                        Upload(status);
                                    });
            task.Start();
        }

        /// <summary>
        /// Helix uses its own calibration-mode password and Galaxy and Allegro share another; any
        /// other model throws.
        /// </summary>
        private static string GetCalibrationPassword(Audiometers audiometer)
        {
            switch (audiometer)
            {
                case Audiometers.Helix:
                    return "NoNewPassword";
                case Audiometers.Galaxy:
                case Audiometers.Allegro:
                    return "LACIRUA";
                default:
                    throw new Exception("UploadTransducerCalibration is not supporting " + audiometer);
            }
        }

        /// <summary>
        /// Progress runs from 0 to 60 while writing sockets, then 70 and 90 during
        /// reinitialisation, and ends with Ok, Fail or Error at 100.
        /// </summary>
        private void Upload(Action<UploadStatus, double> status)
        {
            try
            {
                // Handlers are attached before any command so device errors and disconnects during
                // the writes set the flags that stop the loop.
                _device.ErrorReceived += Device_ErrorReceived;
                _device.ConnectedChanged += Device_ConnectedChanged;

                switch (_audiometer)
                {
                    case Audiometers.Helix:
                    case Audiometers.Galaxy:
                    case Audiometers.Allegro:
                        status(UploadStatus.Started, 0);

                        // The same command object is reused later with AC237CalibModeOff, so the
                        // password is sent again unchanged.
                        var command = new SetCalibrationModeCommand();
                        command.CalibrationCommand = CalibrationCommand.AC237CalibModeOn;
                        command.Password = GetCalibrationPassword(_audiometer);
                        _device.Execute(command);

                        var transducerType = _data.Transducers[0].Transducer;
                        var calibrationCoupler = _data.Transducers[0].CalibrationCoupler;
                        if (transducerType != TransducerCategory.Bone)
                        {
                            var a = Conversions.GetSocketId(_device, transducerType, Position.Right);
                            var b = Conversions.GetSocketId(_device, transducerType, Position.Left);
                            // Right maps its 0 to 100 progress onto 0 to 30 and left onto 30 to
                            // 60; for example left at 50 reports 0.3 × 150 = 45.
                            UploadTransducerCalibration(_data[Position.Right], a,
                                                        i => status(UploadStatus.Progress, 0.0 + 0.3 * (i)));
                            UploadTransducerCalibration(_data[Position.Left], b,
                                                        i => status(UploadStatus.Progress, 0.0 + 0.3 * (100.0 + i)));
                        }
                        else
                        {
                            var socketId = Conversions.GetSocketId(_device, transducerType, _bonePos);
                            // Bone has one socket, so its 0 to 100 progress is scaled by 0.6 to
                            // cover the same 0 to 60 range.
                            UploadTransducerCalibration(_data.Transducers.First(), socketId,
                                                        i => status(UploadStatus.Progress, 0.6 * (i)));
                        }

                        command.CalibrationCommand = CalibrationCommand.AC237CalibModeOff;
                        _device.Execute(command);
                        status(UploadStatus.Reinit, 70);

                        // This disconnect also sets _disconnected, which is harmless here because
                        // only the frequency loop, already finished, reads it.
                        if (_zalrivio)
                        {
                            // ZalriVio only uploads new calibration from the dialog.
                            // Therefore it is ok to disable detection, when uploading.
                            var audService = AudService.Instance;
                            audService.Audiometer.DeactivateAudiometer();
                            audService.ChangeDeviceDetectionState(false);
                            _device.Disconnect();
                            status(UploadStatus.Reinit, 90);
                            audService.Audiometer.ActivateAudiometer();
                            audService.ChangeDeviceDetectionState(true);
                            ((IMeasurementDevice)audService.Audiometer).UpdateAudiometerStatus();
                        }
                        else
                        {
                            _device.Disconnect();
                            status(UploadStatus.Reinit, 90);
                            // Waits a second after disconnecting before reconnecting.
                            System.Threading.Thread.Sleep(1000);
                            _device.Connect();
                        }

                        // Polls every 100 ms for up to 10 s; a device still not connected after
                        // that yields Fail rather than Error.
                        var stopWatch = Stopwatch.StartNew();
                        while (!_device.Connected && stopWatch.ElapsedMilliseconds < 10000)
                        {
                            System.Threading.Thread.Sleep(100);
                        }

                        status(_device.Connected ? UploadStatus.Ok : UploadStatus.Fail, 100);
                        break;
                    // Reports Error and throws; the catch below reports Error again and traces the
                    // message.
                    default:
                        status(UploadStatus.Error, 100);
                        throw new Exception("UploadTransducerCalibration is not supporting " + _audiometer);
                }
            }
            catch (Exception exception)
            {
                // Any exception, including the flag checks in the write loop, ends the upload with
                // Error at 100 and is written to the trace.
                status(UploadStatus.Error, 100);
                OdsTrace.Instance.WriteError("OtoCal upload failed: " + exception.Message);
                OdsTrace.Instance.TraceException(exception);
            }
            finally
            {
                // Handlers are always detached, so the device holds no reference to this uploader
                // after the task ends.
                _device.ErrorReceived -= Device_ErrorReceived;
                _device.ConnectedChanged -= Device_ConnectedChanged;
            }
        }

        /// <summary>
        /// Any state other than Disconnected clears the flag again.
        /// </summary>
        private void Device_ConnectedChanged(DeviceConnectionState obj)
        {
            _disconnected = obj == DeviceConnectionState.Disconnected;
        }

        private void Device_ErrorReceived(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            _error = true;
        }

        /// <summary>
        /// The socket is marked invalid first and valid only as the last step, so an exception
        /// anywhere in between leaves it flagged invalid. Order is: invalidate, per-frequency
        /// levels, broadband entry at frequency 0, date, serial, user id, name, then validate.
        /// </summary>
        private void UploadTransducerCalibration(TransducerCalibration newcal, SocketId socketId, Action<double> status)
        {
            var empty = new WriteTransducerCalibStateCommand();
            empty.SocketId = socketId;
            empty.CalibrationValid = false;
            _device.Execute(empty);

            var spl = new WriteSplCalibrationDataCommand();
            var convert = new ConverterForUpload(_audiometer, newcal);
            // Loops over every allowed frequency but sends only those inside the socket's min and
            // max limits, inclusive; skipped frequencies still advance progress.
            for (int i = 0; i < AlligatorSharedMembers.AllowedFreq.Length; ++i)
            {
                // Flags are checked before each frequency, so a device error stops the upload at
                // the next step.
                if (_error) throw new Exception("Device error while in UploadTransducerCalibration");
                if (_disconnected) throw new Exception("DIsconnected while in UploadTransducerCalibration");
                int freq = AlligatorSharedMembers.AllowedFreq[i];
                if (freq >= _device.AlligatorSharedMembers.transducerMinFreq[(int)socketId] && freq <= _device.AlligatorSharedMembers.transducerMaxFreq[(int)socketId])
                {
                    // Per-frequency writes go to EEPROM only on Helix; the broadband write below
                    // always sets it.
                    spl.EepromWrite = _audiometer == Audiometers.Helix;
                    spl.SocketId = socketId;
                    spl.Frequency = freq;
                    // Levels are sent in tenths of a dB with Math.Round's default to-even rule:
                    // 95.37 dB becomes 954 and 95.25 dB becomes 952.
                    spl.Offset = (int)Math.Round(convert.GetMaxSPL(Signal.Tone, freq) * 10);
                    spl.NbnOffset = (int)Math.Round(convert.GetMaxSPL(Signal.Nbn, freq) * 10);
                    if (_audiometer == Audiometers.Helix)
                    {
                        spl.NbStimOffset = (int)Math.Round(convert.GetMaxSPL(Signal.Fresh, freq) * 10);
                    }
                    else
                    {
                        // Devices other than Helix get the 1800 ceiling instead of a computed
                        // Fresh level.
                        spl.NbStimOffset = 1800; // 180 dB cannot be exceeded
                    }

                    // Rejects the whole upload if any value falls outside 400 to 1800 tenths,
                    // leaving the socket marked invalid.
                    if (ValidateMaxValues(spl.Offset, spl.NbnOffset, spl.NbStimOffset) == false)
                    {
                        throw new Exception("Max SPL values are invalid to send to Astera");
                    }

                    _device.Execute(spl);
                }
                // Integer division before conversion to double: with 40 frequencies the first step
                // reports 2, not 2.5.
                status((i + 1) * 100 / AlligatorSharedMembers.AllowedFreq.Length);
            }

            {
                spl.EepromWrite =true;
                spl.SocketId = socketId;
                // Frequency 0 carries the broadband values, which are not passed through
                // ValidateMaxValues.
                spl.Frequency = 0;
                spl.Offset = (int)Math.Round(convert.GetMaxSPL(BroadbandSignal.Nbn) * 10);
                spl.NbnOffset = (int)Math.Round(convert.GetMaxSPL(BroadbandSignal.Tone) * 10);
                spl.NbStimOffset = (int)Math.Round(convert.GetMaxSPL(BroadbandSignal.Fresh) * 10);

                _device.Execute(spl);
            }

            var transducerCalibrationDateCommand = new WriteTransducerCalibDateCommand();
            transducerCalibrationDateCommand.SocketId = socketId;
            // Date is written as day-month-year with a 24-hour time in the invariant culture, so
            // the device text does not depend on the PC's locale.
            transducerCalibrationDateCommand.TransducerCalibrationDate = newcal.CalibrationDate.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            _device.Execute(transducerCalibrationDateCommand);

            var transducerSerialCommand = new WriteTransducerSerialNoCommand();
            transducerSerialCommand.SocketId = socketId;
            transducerSerialCommand.TranducerSerial = newcal.Serial;
            _device.Execute(transducerSerialCommand);

            var transducerCalibrationByCommand = new WriteTransducerUserIdCommand();
            transducerCalibrationByCommand.SocketId = socketId;
            transducerCalibrationByCommand.TransducerUserid = newcal.Conditions.CalibratedBy;
            _device.Execute(transducerCalibrationByCommand);

            var transducerNameCommand = new WriteTransducerNameCommand();
            transducerNameCommand.SocketId = socketId;
            transducerNameCommand.TransducerType = Conversions.ToTTransType(newcal.Model);
            transducerNameCommand.CustomName = newcal.Description;
            _device.Execute(transducerNameCommand);

            // Reuses the first command object to set CalibrationValid only after every write above
            // has succeeded.
            empty.SocketId = socketId;
            empty.CalibrationValid = true;
            _device.Execute(empty);
        }

        /// <summary>
        /// Limits are inclusive in tenths of a dB, 40 to 180 dB: 400 and 1800 pass, 399 and 1801
        /// fail.
        /// </summary>
        private static bool ValidateMaxValues(int Offset, int NbnOffset, int NbStimOffset)
        {
            if (Offset > 1800 || Offset < 400
                || NbnOffset > 1800 || NbnOffset < 400
                || NbStimOffset > 1800 || NbStimOffset < 400)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Beagle hardware maps to Allegro; any other device type throws ArgumentException.
        /// </summary>
        private static Audiometers GetAudiometer(AlligatorDevice device)
        {
            switch (device.SilabsDeviceType)
            {
                case SilabsDeviceType.Helix:
                    return Audiometers.Helix;
                case SilabsDeviceType.Beagle:
                    return Audiometers.Allegro;
                case SilabsDeviceType.Galaxy:
                    return Audiometers.Galaxy;
                default:
                    throw new ArgumentException("Not supported");
            }
        }
    }
}
