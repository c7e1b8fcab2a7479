/*
 * Collects device and transducer details from shared state into a dictionary of labelled strings
 * for display, and exposes firmware versions and the serial number. No device text is sent;
 * GetCommand returns null. DeviceInformation builds a new dictionary on each call. The keys are
 * localized resource strings, and the entries cover brand, versions, serial, self-test result and
 * then one line per known transducer, visited in sorted name order.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using BriteMex.Drivers;
    using BriteMex.Plugin.Aud;

    /// <summary>
    /// Command to get device info about transducer attached on a specified output socket.
    /// </summary>
    internal class GetDeviceInfoCommand : AlligatorCommand, IGetDeviceInfoCommand, IDeviceCommand
    {
        /// <summary>
        /// Returns null; every value this command offers is read from shared state.
        /// </summary>
        public override byte[] GetCommand()
        {
            return null;
        }

        public System.Collections.Generic.IDictionary<string, string> DeviceInformation
        {
            get
            {
                // Dictionary.Add throws on a duplicate or null key, so each resource label used
                // below must be distinct and present.
                var deviceInformation = new Dictionary<string, string>();

                deviceInformation.Add(Resources.Brand, TheAlligatorSharedMembers.dspDevice.brandStr);
                // The hardware version is left out when it is negative.
                if (TheAlligatorSharedMembers.HardwareVersion > -1)
                {
                    deviceInformation.Add(Resources.HardwareVersion, TheAlligatorSharedMembers.HardwareVersion.ToString());
                }

                deviceInformation.Add(Resources.USBControllerVersion,
                                      TheAlligatorSharedMembers.silabsDevice.ProgVer.ToString());
                deviceInformation.Add(Resources.DSPversion, TheAlligatorSharedMembers.dspDevice.version.ToString());
                // The invariant culture keeps the serial number free of culture-specific digit
                // formatting.
                deviceInformation.Add(Resources.SerialNumber,
                                      TheAlligatorSharedMembers.silabsDevice.SerialNo.ToString(CultureInfo.InvariantCulture));
                if (TheAlligatorSharedMembers.selfTestErrorCode == 0)
                {
                    deviceInformation.Add(Resources.DspSelftest, Resources.NoErrors);
                }
                else
                {
                    // The self-test code is shown as four upper-case hex digits; for example, code
                    // 26 gives "0x001A" after the localized error text.
                    deviceInformation.Add(
                        Resources.DspSelftest,
                        string.Format(Resources.Error + " 0x{0:X4}", TheAlligatorSharedMembers.selfTestErrorCode));
                }

                // This entry has an empty value and is added ahead of the per-transducer lines.
                deviceInformation.Add(Resources.CalibrationDetails, "");
                // The enum names are sorted as strings, so transducers are visited by name rather
                // than by numeric value.
                string[] names = Enum.GetNames(typeof(Transducers));
                Array.Sort(names);
                foreach (string transducerEnum in names)
                {
                    // The enum name itself is the resource key for the localized label.
                    string localizedTransducerName = Resources.ResourceManager.GetString(transducerEnum);
                    var transducerId = (Transducers)Enum.Parse(typeof(Transducers), transducerEnum);
                    // Transducers with no entry in the shared info table are skipped entirely.
                    if (
                        TheAlligatorSharedMembers.transducerInfo.ContainsKey(transducerId))
                    {
                        // A custom name equal to the portable-calibration text is shown as that
                        // text alone, with no date or details.
                        if (TheAlligatorSharedMembers.transducerInfo[transducerId].CustomName.CompareTo(
                            Resources.strPortableCalibration) == 0)
                        {
                            deviceInformation.Add(
                                localizedTransducerName,
                                Resources.strPortableCalibration);
                        }
                        else if (
                            TheAlligatorSharedMembers.transducerInfo[transducerId].CalibrationDate == DateTime.MinValue)
                        {
                            // A calibration date of DateTime.MinValue is reported as no transducer
                            // present.
                            deviceInformation.Add(localizedTransducerName, Resources.TransducerNotPresent);
                        }
                        else
                        {
                            TransducerInfo transducer = TheAlligatorSharedMembers.transducerInfo[transducerId];
                            string info = string.Empty;
                            // The details build up as "Date: d, Type: t, Angle: a degrees, Desc:
                            // x, SN: s, By: b". Each part after Date is added only when it applies
                            // or is not empty.
                            info += string.Format("Date: {0}", transducer.CalibrationDate.ToShortDateString());
                            string transducerName = TokenHandlersAlligator.TransducerName(transducer.Type);
                            if (!string.IsNullOrEmpty(transducerName))
                            {
                                info += string.Format(", Type: {0}", transducerName);
                            }

                            // The angle is added only for transducer ids from TransducerId0
                            // through TransducerId4 inclusive.
                            if (transducerId >= Transducers.TransducerId0 && transducerId <= Transducers.TransducerId4)
                            {
                                info += string.Format(", Angle: {0} degrees", EnumUtil.ToString(transducer.SpeakerAngle));
                            }

                            // The description comes from a separate shared table indexed by the
                            // transducer's number, and it is trimmed before use.
                            string customName = TheAlligatorSharedMembers.transducerCustomName[(int)transducerId];

                            if (!string.IsNullOrEmpty(customName))
                            {
                                info += string.Format(", Desc: {0}", customName.Trim());
                            }

                            if (!string.IsNullOrEmpty(transducer.SerialNumber))
                            {
                                info += string.Format(", SN: {0}", transducer.SerialNumber);
                            }

                            if (!string.IsNullOrEmpty(transducer.CalibratedBy))
                            {
                                info += string.Format(", By: {0}", transducer.CalibratedBy);
                            }

                            deviceInformation.Add(localizedTransducerName, info);
                        }
                    }
                }

                return deviceInformation;
            }
        }

        public Version DeviceVersion
        {
            get
            {
                return TheAlligatorSharedMembers.silabsDevice.ProgVer;
            }
        }

        public Version DiskVersion
        {
            get
            {
                return TheAlligatorSharedMembers.silabsDisk.ProgVer;
            }
        }

        public Version MinimumVersion
        {
            get
            {
                // The fixed string parses to Version 0.0.32, because leading zeros in each part
                // are ignored.
                return new Version("0.00.0032");
            }
        }

        public long SerialNumber
        {
            get
            {
                return TheAlligatorSharedMembers.silabsDevice.SerialNo;
            }
        }
    }
}
