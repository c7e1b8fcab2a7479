/*
 * Sends nothing; instead it assembles a measurement settings object from the condition and point
 * objects passed to its constructor, plus channel, test, state and word count values from
 * SharedMembers. The objects are held by reference, so each read of MeasurementSettings reflects
 * their current contents. The audiometer type is chosen by brand.
 */
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class GetMeasurementSettingsCommand : IteraCommand, IGetMeasurementSettingsCommand
    {
        internal SharedMembers sharedMembers;
        /// <summary>
        /// Held by reference. SetSpeechMeasurementTypeCommand changes a MeasCond in place, and
        /// those changes show up here only if both commands were given the same instance.
        /// </summary>
        internal MeasCond measCond;
        internal TonePoint tonePoint;
        internal SpeechPoint speechPoint;
        internal SisiPoint sisiPoint;
        internal DLIPoint dliPoint;
        internal MldPoint mldPoint;
        internal InterCom interCom;
        internal StreamingCond streamingCond;
        internal UserDefinedFrequencyRange userDefinedFrequencyRange;

        /// <summary>
        /// The constructor takes mldPoint last, but MeasurementSettings passes it right after
        /// dliPoint; keep both orders in mind when adding a parameter.
        /// </summary>
        internal GetMeasurementSettingsCommand(
                SharedMembers sharedMembers,
                MeasCond measCond,
                TonePoint tonePoint,
                SpeechPoint speechPoint,
                SisiPoint sisiPoint,
                DLIPoint dliPoint,
                InterCom interCom,
                StreamingCond streamingCond,
                UserDefinedFrequencyRange userDefinedFrequencyRange,
                MldPoint mldPoint)
        {
            this.sharedMembers = sharedMembers;
            this.measCond = measCond;
            this.tonePoint = tonePoint;
            this.speechPoint = speechPoint;
            this.sisiPoint = sisiPoint;
            this.dliPoint = dliPoint;
            this.interCom = interCom;
            this.streamingCond = streamingCond;
            this.userDefinedFrequencyRange = userDefinedFrequencyRange;
            this.mldPoint = mldPoint;
        }

        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return null;
        }

        #endregion

        public IMeasurementSettings MeasurementSettings
        {
            get
            {
                // Creates a new object on every read. Both word count arguments receive
                // sharedMembers.totalWordCount. The play mode, counter mode, list mode, flags,
                // resolution and numbers are fixed literals. Xeta devices map to
                // AudirackStandaloneXeta and all other brands map to AudirackStandalone.
                return new MeasurementSettings(
                    measCond,
                    tonePoint,
                    speechPoint,
                    sisiPoint,
                    dliPoint,
                    mldPoint,
                    interCom,
                    streamingCond,
                    userDefinedFrequencyRange,
                    false,
                    false,
                    WordListPlayMode.OnlyOnce,
                    WordCounterMode.Ascending,
                    WordListMode.Rehabilitation,
                    sharedMembers.totalWordCount,
                    sharedMembers.totalWordCount,
                    0,
                    sharedMembers.channel1On,
                    sharedMembers.channel2On,
                    sharedMembers.channel1Reverse,
                    sharedMembers.channel2Reverse,
                    sharedMembers.testId,
                    sharedMembers.measurementState,
                    sharedMembers.measurementPlayState,
                    -100,
                    1200,
                    -100,
                    1200,
                    900,
                    900,
                    10,
                    10,
                    10,
                    false,
                    false,
                    125,
                    12500,
                    FrequencyResolution.Standard,
                    sharedMembers.brand == Brands.Xeta ? Audiometers.AudirackStandaloneXeta : Audiometers.AudirackStandalone);
            }
        }
    }
}
