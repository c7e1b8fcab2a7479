/*
 * Writes and reads PersistedCalibrationData as an XML file in the temp folder. Every exception is
 * swallowed, so Restore reports failure only through its return value and Store reports nothing.
 */
using System.IO;

using NorsaVel.GenericXmlSerializer;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    public static class CalibrationDataPersister
    {
        private static string _file;
        private static string File
        {
            // The path is combined on first use and cached for all later calls.
            get { return _file ?? (_file = Path.Combine(Path.GetTempPath(), "CYROTIAZodiac.CalibrationData")); }
        }

        /// <summary>
        /// Returns false with data null when the file is missing or when reading or deserializing
        /// it throws. It returns true only after a successful read.
        /// </summary>
        public static bool Restore(out PersistedCalibrationData data)
        {
            data = null;
            try
            {
                if (System.IO.File.Exists(File))
                {
                    data = GenericXmlSerializer.XmlFileToObject<PersistedCalibrationData>(File);
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Any write failure is ignored, and the caller cannot tell that nothing was stored.
        /// </summary>
        public static void Store(PersistedCalibrationData data)
        {
            try
            {
                GenericXmlSerializer.ObjectToXmlFile<PersistedCalibrationData>(data, File);
            }
            catch { }
        }
    }
}
