/*
 * Describes one reflex measurement run as an array of stimulus-output and signal-type pairs to
 * measure, a starting level, an optional TurnItUp flag and a monitoring flag. The second
 * constructor builds a follow-up description from an earlier one. It drops the pairs already
 * finished, keeps the earlier first level and clears the monitoring flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DemoDevices
{
    internal struct ReflexMeasurementDescription
    {
        internal readonly bool IsMonitoring;

        private readonly Tuple<StimulusOutput, ReflexSignalType>[] _combos;
        private readonly double _firstLevel;

        internal readonly bool? TurnItUp;

        internal ReflexMeasurementDescription(Tuple<StimulusOutput, ReflexSignalType>[] combos, double firstLevel, bool? turnItUp = null, bool isMonitoring = false)
        {
            _combos = combos;
            _firstLevel = firstLevel;
            TurnItUp = turnItUp;
            IsMonitoring = isMonitoring;
        }

        /// <summary>
        /// FirstLevel comes from the earlier description, but IsMonitoring is always false here,
        /// even when the source was a monitoring description.
        /// </summary>
        internal ReflexMeasurementDescription(ReflexMeasurementDescription description, List<Tuple<StimulusOutput, ReflexSignalType>> finishedCombos, bool? turnItUp = null)
        {
            _combos = description.GetCombosWithout(finishedCombos);
            _firstLevel = description.FirstLevel;
            TurnItUp = turnItUp;
            IsMonitoring = false;
        }

        /// <summary>
        /// A single StimulusOutput.Ipsi and OnlyToneTest pair starting at level 90, with no
        /// TurnItUp value and monitoring set.
        /// </summary>
        internal static ReflexMeasurementDescription GetDescriptionForMonitoring()
        {
            var toAdd = new Tuple<StimulusOutput, ReflexSignalType>(StimulusOutput.Ipsi, ReflexSignalType.OnlyToneTest);
            return new ReflexMeasurementDescription
                (new[] { toAdd }, 90, null, true);
        }

        internal Tuple<StimulusOutput, ReflexSignalType>[] Combos { get { return _combos; } }

        internal double FirstLevel { get { return _firstLevel; } }

        /// <summary>
        /// List.Contains uses Tuple's value equality, so a pair matches by its two enum values
        /// rather than by reference. The remaining pairs keep their order.
        /// </summary>
        internal Tuple<StimulusOutput, ReflexSignalType>[] GetCombosWithout(List<Tuple<StimulusOutput, ReflexSignalType>> combos)
        {
            return Combos
                .Where(tup => !combos.Contains(tup))
                .ToArray();
        }
    }
}
