/*
 * Answers SPL calibration queries with a zero offset for every signal type. Socket and frequency
 * are accepted through the interface, but no getter reads them, so every socket and frequency give
 * the same result.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class GetSplCalibrationDataCommand : IGetSplCalibrationDataCommand
    {
        #region IGetSplCalibrationDataCommand Members

        SocketId IGetSplCalibrationDataCommand.SocketId { get; set; }

        int IGetSplCalibrationDataCommand.Frequency { get; set; }

        /// <summary>
        /// default(int) is 0, both here and in each offset below.
        /// </summary>
        int IGetSplCalibrationDataCommand.NbnSplOffset
        {
            get { return default(int); }
        }

        int IGetSplCalibrationDataCommand.NbStimSplOffset
        {
            get { return default(int); }
        }

        int IGetSplCalibrationDataCommand.SpeechNoiseSplOffset
        {
            get { return default(int); }
        }

        int IGetSplCalibrationDataCommand.SpeechSplOffset
        {
            get { return default(int); }
        }

        int IGetSplCalibrationDataCommand.ToneSplOffset
        {
            get { return default(int); }
        }

        int IGetSplCalibrationDataCommand.WhiteNoiseSplOffset
        {
            get { return default(int); }
        }

        #endregion
    }
}
