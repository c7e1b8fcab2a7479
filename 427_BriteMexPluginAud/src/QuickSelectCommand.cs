/*
 * Models a quick-select request as a base class carrying a ContinuousOn flag. A tone variant adds
 * a TSignalOutput, and a speech variant adds a speech measurement type and an ear.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public abstract class QuickSelectCommand
    {
        public bool ContinuousOn { get; set; }

        protected QuickSelectCommand()
        {
        }
    }
    
    public class QuickSelectCommandTone : QuickSelectCommand
    {
        private TSignalOutput signalOutput;
        public TSignalOutput SignalOutput
        {
            get { return signalOutput; }
            set { signalOutput = value; }
        }

        /// <summary>
        /// Sets the signal output and the flag together.
        /// </summary>
        public QuickSelectCommandTone(TSignalOutput signalOutput, bool continuousOn)
        {
            this.signalOutput = signalOutput;
            ContinuousOn = continuousOn;
        }
    }
    
    public class QuickSelectCommandSpeech : QuickSelectCommand
    {
        private SpeechMeasurementType speechMeasurementType;
        public SpeechMeasurementType SpeechMeasurementType
        {
            get
            {
                return speechMeasurementType;
            }
            set
            {
                speechMeasurementType = value;
            }
        }

        private EarStates ear;
        public EarStates Ear
        {
            get
            {
                return ear;
            }
            set
            {
                ear = value;
            }
        }

        /// <summary>
        /// ContinuousOn stays false with this constructor.
        /// </summary>
        public QuickSelectCommandSpeech(SpeechMeasurementType speechMeasurementType, EarStates ear)
        {
            this.speechMeasurementType = speechMeasurementType;
            this.ear = ear;
        }

        /// <summary>
        /// Sets only the flag; SpeechMeasurementType and Ear keep the default values of their types
        /// until they are assigned through the setters.
        /// </summary>
        public QuickSelectCommandSpeech(bool continuousOn)
        {
            ContinuousOn = continuousOn;
        }
    }
}
