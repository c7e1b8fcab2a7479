/*
 * Saves and loads probe calibration XML files, one per probe serial, in a fixed folder under
 * common application data. A load calls PostLoad after reading. If it fails, the exception is
 * logged and a placeholder from ProbeCalibrationData(true) is returned instead. A save creates the
 * folder if needed and calls PreSave before writing.
 */
using System;
using System.IO;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration
{
    public static class ProbeDataUtility
    {
        public static readonly string DataDirectory =
            Path.Combine(InstalledInfo.CommonApplicationData, "Jaltatec", "ZodiacOAE");

        public static ProbeCalibrationData LoadProbeDataUsingSerial(string probeserial)
        {
            var path = GetPathForProbeData(probeserial);
            var pd = LoadProbeCalibrationData(path);
            // Safety
            if (pd.Serial != probeserial)
            {
                Logging.Instance.WriteError("LoadProbeDataUsingSerial(" + probeserial + ") Wrong serialnumber in file");
                pd.Calibrated = false;
            }

            return pd;
        }

        public static ProbeCalibrationData LoadProbeCalibrationData(string path)
        {
            try
            {
                Logging.Instance.WriteVerbose("LoadProbeCalibrationData(" + path + ")");
                var pd = GenericXmlSerializer.XmlFileToObject<ProbeCalibrationData>(path);
                pd.PostLoad();
                return pd;
            }
            catch (Exception ex)
            {
                Logging.Instance.WriteError("LoadProbeCalibrationData(" + path + ") Exception: " +
                                            ex.Message);
                // The placeholder has NaN sensitivities and Calibrated set to false, so callers
                // always get an object back, never an exception.
                return new ProbeCalibrationData(true);
            }
        }

        public static string SaveProbeDataUsingSerial(ProbeCalibrationData pd)
        {
            var path = GetPathForProbeData(pd.Serial);
            // The folder is created on the first save; the file is then written as
            // ProbeData_<serial>.xml.
            if (!Directory.Exists(DataDirectory))
            {
                Directory.CreateDirectory(DataDirectory);
            }

            SaveProbeCalibrationData(pd, path);
            return path;
        }

        private static void SaveProbeCalibrationData(ProbeCalibrationData pd, string path)
        {
            pd.PreSave();
            GenericXmlSerializer.ObjectToXmlFile(pd, path);
        }

        public static string GetPathForProbeData(string probeserial)
        {
            // For example, serial A1 maps to ProbeData_A1.xml inside DataDirectory; the serial is
            // inserted into the name as given.
            var path = "ProbeData_" + probeserial + ".xml";
            return Path.Combine(DataDirectory, path);
        }
    }
}
