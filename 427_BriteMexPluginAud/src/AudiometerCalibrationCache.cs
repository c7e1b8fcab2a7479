using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// The calibration values read from one audiometer (type and serial number), kept with the
    /// configuration so that they need not be read from the device again while its calibration
    /// dates are unchanged.
    /// </summary>
    public class AudiometerCalibrationCache
    {
        public AudiometerCalibrationCache()
        {
            Calibrations = new List<SocketCalibration>();
        }

        public Audiometers Audiometer { get; set; }

        public long SerialNumber { get; set; }

        public List<SocketCalibration> Calibrations { get; set; }

        public void Clear()
        {
            Calibrations.Clear();
        }

        /// <summary>The entry of the socket, added when there is none.</summary>
        public SocketCalibration GetOrCreate(int socketIndex)
        {
            var calibration = Calibrations.Find(c => c.SocketIndex == socketIndex);
            if (calibration == null)
            {
                calibration = new SocketCalibration { SocketIndex = socketIndex };
                Calibrations.Add(calibration);
            }
            return calibration;
        }
    }

    /// <summary>
    /// The calibration of the transducer on one socket, with the date the device gave for it.
    /// </summary>
    public class SocketCalibration
    {
        public int SocketIndex { get; set; }

        public string CalibDate { get; set; }

        public TTransType Type { get; set; }

        public int SpeechNoiseSplOffset { get; set; }

        public int SpeechSplOffset { get; set; }

        public int SpeechHlOffset { get; set; }

        public int WhiteNoiseSplOffset { get; set; }

        /// <summary>Per frequency index of the audiometer's allowed frequencies.</summary>
        public int[] ToneHlOffset { get; set; }

        public int[] ToneSplOffset { get; set; }
    }
}
