/*
 * Immutable key of target ear, contra-stimulus flag and threshold-found flag, used to look up
 * symbol ids in ReflexThresholdSymbolProvider.
 */
using System.Collections.Generic;
using NorsaVel.Utilities;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ReflexThresholdSymbolProvider
{
    internal class SymbolConditions : EquatableObject<SymbolConditions>
    {
        internal SymbolConditions(Ear targetEar, bool contraStimulus, bool thresholdFound)
        {
            TargetEar = targetEar;
            ContraStimulus = contraStimulus;
            ThresholdFound = thresholdFound;
        }

        public Ear TargetEar { get; private set; }

        public bool ContraStimulus { get; private set; }

        public bool ThresholdFound { get; private set; }

        protected override bool Immutable
        {
            get { return true; }
        }

        /// <summary>
        /// GetSymbol builds a new key for every lookup, so it only finds a table entry if equality
        /// is based on the three values listed here.
        /// </summary>
        protected override IEnumerable<object> Reflect()
        {
            return new List<object>
                {
                    TargetEar,
                    ContraStimulus,
                    ThresholdFound
                };
        }
    }
}
