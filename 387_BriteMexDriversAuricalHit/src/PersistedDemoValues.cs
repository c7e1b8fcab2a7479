/*
 * Keeps demo calibration, firmware and battery settings as XML in AuricalHitDemo.xml, beside the
 * executing assembly. Loading falls back to a new default instance when the file is missing or
 * cannot be read or parsed. Saving overwrites the file and discards any error.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace BriteMex.Drivers.AuricalHit {

    public class PersistedDemoValues {

        private static string _inifilePath;
        /// <summary>
        /// Resolved on first use and cached for the rest of the process.
        /// </summary>
        private static string inifilePath {
            get {
                if (_inifilePath == null) {
                    _inifilePath = (Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AuricalHitDemo.xml"));
                }
                return _inifilePath;
            }
        }

        /// <summary>
        /// DTD processing is prohibited and no resolver is set, so a document with a DTD fails to
        /// load and external references are not resolved. Any exception is swallowed and defaults
        /// are returned.
        /// </summary>
        public static PersistedDemoValues LoadPersistetDemoValues() {
            if (System.IO.File.Exists(inifilePath)) {
                try {
                    XmlSerializer ser = new XmlSerializer(typeof(PersistedDemoValues));
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (TextReader reader = new StreamReader(inifilePath))
                    using (XmlReader xmlReader = XmlReader.Create(reader, settings)) {
                        return (PersistedDemoValues)ser.Deserialize(xmlReader);
                    }
                } catch {
                }
            }
            return new PersistedDemoValues ();
        }

        /// <summary>
        /// FileMode.Create truncates an existing file. Failures are ignored, so the caller cannot
        /// tell whether the save succeeded.
        /// </summary>
        public static void SavePersistetDemoValues(PersistedDemoValues dv) {
            try {
                XmlSerializer ser = new XmlSerializer(typeof(PersistedDemoValues));
                using (Stream writer = new FileStream(inifilePath, FileMode.Create, FileAccess.Write, FileShare.None)) {
                    ser.Serialize(writer, dv);
                }
            } catch {
            }
        }


        /// <summary>
        /// XmlSerializer runs this constructor before applying the file's elements, so values
        /// missing from the XML keep these defaults; both dates get the current time.
        /// </summary>
        public PersistedDemoValues ()
        {
            DateOfRefMicCalibration = DateTime.Now;
            DateOfCouplerMicCalibration = DateTime.Now;
            IdentityOfRefMicCalibTechnician = "AB";
            IdentityOfCouplerMicCalibTechnician = "AB";
            CouplerMicSerialNumber = 0;
            ReferenceMicSerialNumber = 0;
            CalibrationLevelOfCouplerMic = 31.1;

            FirmwareInterfaceVersion = "0.0.1";
            FirmwareVersion = "1.0.0";

            BatterySimulator = Battery.ZA312;
        }

        public DateTime DateOfRefMicCalibration { get; set; }
        public DateTime DateOfCouplerMicCalibration { get; set; }
        public string IdentityOfRefMicCalibTechnician { get; set; }
        public string IdentityOfCouplerMicCalibTechnician { get; set; }
        public long CouplerMicSerialNumber { get; set; }
        public long ReferenceMicSerialNumber { get; set; }
        public double CalibrationLevelOfCouplerMic { get; set; }
        public string FirmwareInterfaceVersion { get; set; }
        public string FirmwareVersion { get; set; }

        public Battery BatterySimulator { get; set; }


    }
}
