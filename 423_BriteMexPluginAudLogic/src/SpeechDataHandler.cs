using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Singleton that stores speech points that are not scored through the speech player, such as
    /// the speech detection threshold (SDT) of the pediatric test: the point is taken at the
    /// audiometer's present speech levels and stored through the audiometer, which reports it back
    /// as a measurement data change.
    /// </summary>
    public class SpeechDataHandler
    {
        /// <summary>The level of a channel that presents nothing (the audio device's masked level).</summary>
        private const short Masked = -32767;

        private SpeechDataHandler()
        {
        }

        /// <summary>
        /// Stores an SDT point on the given stimulus channel.
        /// </summary>
        /// <param name="channel2">The speech stimulus is on channel 2 (else channel 1).</param>
        /// <param name="response">The child responded (status valid response, else no response).</param>
        /// <param name="modifyPoint">Replace the point at this level instead of storing a new one.</param>
        /// <param name="withOtherChannel">Keep the other channel's level (masking) with the point
        /// when that channel is on; else it is stored as masked.</param>
        public void StoreSdt(bool channel2, bool response, bool modifyPoint, bool withOtherChannel)
        {
            IAudioDevice audiometer = AudService.Instance.Audiometer;
            IMeasurementSettings measSettings;
            audiometer.GetMeasurementSettings(out measSettings);

            var measCond = new MeasCond(measSettings.MeasCond)
            {
                TestMode = AudiometerTestMode.Speech,
                SpeechMeasurementType = SpeechMeasurementType.SpeechDetectionThreshold
            };

            Channel stimulusChannel = channel2 ? Channel.Ch2 : Channel.Ch1;
            bool otherOn = withOtherChannel && measSettings.IsChannelOn(stimulusChannel == Channel.Ch1 ? Channel.Ch2 : Channel.Ch1);
            ISpeechPoint current = measSettings.SpeechPoint;

            var point = new SpeechPoint
            {
                Status = response ? TPointStatus.PresentedResponse : TPointStatus.PresentedNoResponse
            };
            if (channel2)
            {
                point.Intensity2 = current.Intensity2;
                point.Intensity1 = otherOn ? current.Intensity1 : Masked;
            }
            else
            {
                point.Intensity1 = current.Intensity1;
                point.Intensity2 = otherOn ? current.Intensity2 : Masked;
            }

            audiometer.StoreDataManual(modifyPoint ? DataModifyType.ModifyPoint : DataModifyType.StorePoint,
                                       measCond, measSettings.TonePoint, point, null, null, null);
        }

        #region Singelton

        private static readonly object dataLock = new object();
        private static SpeechDataHandler instance;
        public static SpeechDataHandler Instance
        {
            get
            {
                lock (dataLock)
                {
                    return instance ?? (instance = new SpeechDataHandler());
                }
            }
        }
        #endregion
    }
}
