/*
 * Command carrying one threshold verification request for a ReflexId: the stimulus output, the
 * signal type, the stimulus level and a ThresholdVerification value. The constructor sets all four
 * once, and afterwards they can only be read, because the setters are private.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public class ThresholdVerificationCommand : IxbeVel.Immittance.Interface.CommandBase<ReflexId>
    {
        public ThresholdVerificationCommand(
            TransactionId transactionId,
            ReflexId reflexId,
            StimulusOutput stimulusOutput,
            ReflexSignalType reflexSignalType,
            double stimulusLevel,
            ThresholdVerification thresholdVerification)
            : base(transactionId, reflexId)
        {
            StimulusOutput = stimulusOutput;
            ReflexSignalType = reflexSignalType;
            StimulusLevel = stimulusLevel;
            ThresholdVerification = thresholdVerification;
        }

        public StimulusOutput StimulusOutput { get; private set; }

        public ReflexSignalType ReflexSignalType { get; private set; }

        /// <summary>
        /// Taken as given, with no range check.
        /// </summary>
        public double StimulusLevel { get; private set; }

        public ThresholdVerification ThresholdVerification { get; private set; }
    }
}
