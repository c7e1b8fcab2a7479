/*
 * Keeps the current reflex decay view options, built from update events. Construction sets the
 * defaults: a deflection scale of -0.3 and an always-show flag of false for each decay frequency.
 * Each update overwrites only what it carries, and any update marks the model initialized from the
 * provider.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Decay
{
    /// <summary>
    /// Read model of the reflex decay view options (the decay screen); each option keeps its value
    /// until an update names it. The always-show flags come as the plug-in's array, 500 Hz then
    /// 1 kHz (the decay frequencies).
    /// </summary>
    public sealed class ReflexDecayViewOptionsQueryModel : IQueryModel<ReflexDecayViewOptionUpdatedEvent>, IQueryModel<IEvent<SettingsModelId>>, IReflexDecayViewOptions, IExpectsSettingsProvider
    {
        private static readonly ReflexSignalType[] DecayFrequencies = { ReflexSignalType.Frequency500, ReflexSignalType.Frequency1000 };

        public ReflexDecayViewOptionsQueryModel()
        {
            // The plug-in's default display scale.
            DeflectionScale = -0.3;
            AlwaysShowDecayFrequencies = new SortedList<ReflexSignalType, bool>();
            foreach (var frequency in DecayFrequencies)
            {
                AlwaysShowDecayFrequencies.Add(frequency, false);
            }
        }

        public SortedList<ReflexSignalType, bool> AlwaysShowDecayFrequencies { get; private set; }
        public double DeflectionScale { get; private set; }
        public bool InitializedFromProvider { get; private set; }

        public void Process(ReflexDecayViewOptionUpdatedEvent ev)
        {
            // A null scale in the event keeps the previous value.
            DeflectionScale = ev.GetDeflectionScale() ?? DeflectionScale;
            var alwaysShow = ev.GetAlwaysShowFreqencies();
            if (alwaysShow != null)
            {
                // The whole map is rebuilt and swapped in, so a reader holding the old map never
                // sees it change.
                var frequencies = new SortedList<ReflexSignalType, bool>();
                for (var i = 0; i < DecayFrequencies.Length; i++)
                {
                    // Flags map to DecayFrequencies by index; missing entries read as false and
                    // extra ones are ignored. Example: an array of just [true] gives Frequency500
                    // true and Frequency1000 false.
                    frequencies.Add(DecayFrequencies[i], i < alwaysShow.Length && alwaysShow[i]);
                }
                AlwaysShowDecayFrequencies = frequencies;
            }

            InitializedFromProvider = true;
        }

        /// <summary>
        /// Events other than the update change nothing here.
        /// </summary>
        public void Process(IEvent<SettingsModelId> ev)
        {
        }

        public void Reset()
        {
            throw new NotImplementedException("ReflexDecayViewOptionsQueryModel.Reset()");
        }
    }
}
