/*
 * Holds the reflex threshold screen's display options, built from update events. The constructor
 * sets every always-show flag to false and sets a default deflection scale. Each update event then
 * replaces only the options it carries. The flags are kept in a sorted list keyed by signal type.
 * The event's positional bool array is mapped onto that list through the fixed signal order below.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Threshold
{
    /// <summary>
    /// Read model of the reflex threshold view options (the threshold screen); each option keeps
    /// its value until an update names it. The always-show flags come as the plug-in's array:
    /// 500 Hz, 1, 2, 4 kHz, BBN, LBN, HBN.
    /// </summary>
    public sealed class ReflexThresholdViewOptionsQueryModel : IQueryModel<ReflexThresholdViewOptionUpdatedEvent>, IQueryModel<IEvent<SettingsModelId>>, IReflexThresholdViewOptions, IExpectsSettingsProvider
    {
        /// <summary>
        /// Index i of an event's always-show array belongs to the signal at index i here, so
        /// changing this order changes which flag each signal gets.
        /// </summary>
        private static readonly ReflexSignalType[] ThresholdFrequencies =
        {
            ReflexSignalType.Freq500Hz, ReflexSignalType.Freq1kHz, ReflexSignalType.Freq2kHz, ReflexSignalType.Freq4kHz,
            ReflexSignalType.BBN, ReflexSignalType.LBN, ReflexSignalType.HBN
        };

        public ReflexThresholdViewOptionsQueryModel()
        {
            // The plug-in's default display scale.
            DeflectionScale = -0.15;
            // Every signal gets an entry from the start, so lookups by any of the seven signal
            // types succeed before any event arrives.
            AlwaysShowThresholdFrequencies = new SortedList<ReflexSignalType, bool>();
            foreach (var frequency in ThresholdFrequencies)
            {
                AlwaysShowThresholdFrequencies.Add(frequency, false);
            }
        }

        public SortedList<ReflexSignalType, bool> AlwaysShowThresholdFrequencies { get; private set; }
        public double DeflectionScale { get; private set; }
        public bool InitializedFromProvider { get; private set; }

        public void Process(ReflexThresholdViewOptionUpdatedEvent ev)
        {
            // A null deflection scale in the event means "not named", so the current value is
            // kept.
            DeflectionScale = ev.GetDeflectionScale() ?? DeflectionScale;
            var alwaysShow = ev.GetAlwaysShowFreqencies();
            if (alwaysShow != null)
            {
                // A fresh list is built and swapped in. Missing array entries read as false, and
                // extra entries are ignored. For example, [true, false] gives 500 Hz true and 1
                // kHz through HBN false.
                var frequencies = new SortedList<ReflexSignalType, bool>();
                for (var i = 0; i < ThresholdFrequencies.Length; i++)
                {
                    frequencies.Add(ThresholdFrequencies[i], i < alwaysShow.Length && alwaysShow[i]);
                }
                AlwaysShowThresholdFrequencies = frequencies;
            }

            // Set by any update event, even one that names no option.
            InitializedFromProvider = true;
        }

        /// <summary>
        /// Other settings events for this model change nothing here.
        /// </summary>
        public void Process(IEvent<SettingsModelId> ev)
        {
        }

        public void Reset()
        {
            throw new NotImplementedException("ReflexThresholdViewOptionsQueryModel.Reset()");
        }
    }
}
