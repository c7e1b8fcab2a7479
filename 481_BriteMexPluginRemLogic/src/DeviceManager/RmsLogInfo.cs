using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// The details of one RMS check of the RECD probe stimulus, kept while the samples come in
    /// and written to the trace only when the check recorded them (LogDetailsIfRecorded): the ear,
    /// the frequency index range, the expected level and the recorded points of the calculation
    /// and of the cache.
    /// </summary>
    internal class RmsLogInfo
    {
        private readonly Ear ear;
        private readonly int indexStartFrequency;
        private readonly int indexStopFrequency;
        private readonly double probePresentLevel_dB;
        private readonly string dataRmsPointsCalculation;
        private readonly string dataRmsPointsCache;

        public RmsLogInfo(Ear ear, int indexStartFrequency, int indexStopFrequency, double probePresentLevel_dB,
            string dataRmsPointsCalculation, string dataRmsPointsCache)
        {
            this.ear = ear;
            this.indexStartFrequency = indexStartFrequency;
            this.indexStopFrequency = indexStopFrequency;
            this.probePresentLevel_dB = probePresentLevel_dB;
            this.dataRmsPointsCalculation = dataRmsPointsCalculation;
            this.dataRmsPointsCache = dataRmsPointsCache;
        }

        public void Log()
        {
            OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus. {ear}: indexes {indexStartFrequency}-{indexStopFrequency}, level {probePresentLevel_dB} dB");
            OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus. {ear}: calculation {dataRmsPointsCalculation ?? "-"}");
            OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus. {ear}: cache {dataRmsPointsCache ?? "-"}");
        }
    }
}
