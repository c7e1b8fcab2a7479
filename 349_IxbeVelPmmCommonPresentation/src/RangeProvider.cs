/*
 * Supplies fixed lists of axis ranges for HL, SPL and gain plots, and picks the narrowest listed
 * range that contains a given span of data. The three lists are built once in the constructor, and
 * every call returns those same list instances. Each list opens with a Range(true, 0, 0) entry.
 * The selection logic skips any entry whose IsAutomatic is true, so that entry only appears among
 * the options offered.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    [RegisterType(typeof(IRangeProvider))]
    public class RangeProvider : IRangeProvider, IGlobalSingletonDependency
    {
        private readonly List<Range> _hlRangeData;
        private readonly List<Range> _splRangeData;
        private readonly List<Range> _gainRangeData;  

        public RangeProvider()
        {
            _hlRangeData = new List<Range>
                {
                    new Range(true, 0, 0), 
                    new Range(-20, 70),
                    new Range(-10, 80),
                    new Range(-10, 120),
                    new Range(0, 90),
                    new Range(10, 100),
                };

            _splRangeData = new List<Range>
                {
                    new Range(true, 0, 0),
                    new Range(0, 90),
                    new Range(10, 100),
                    new Range(20, 110),
                    new Range(30, 120),
                    new Range(40, 130),
                    new Range(50, 140),
                    new Range(60, 150),
                    new Range(0, 140),
                };

            _gainRangeData = new List<Range>
                {
                    new Range(true, 0, 0),
                    new Range(-30, 60),
                    new Range(-20, 70),
                    new Range(-10, 80),
                    new Range(0, 90),
                };
        }

        /// <summary>
        /// Returns the internal list for the type, or null for a RangeType value other than HL, SPL
        /// or GAIN.
        /// </summary>
        public IEnumerable<Range> GetRangeOptionsByRangeType(RangeType rangeType)
        {
            switch (rangeType)
            {
                case RangeType.HL:
                    return _hlRangeData;
                case RangeType.SPL:
                    return _splRangeData;
                case RangeType.GAIN:
                    return _gainRangeData;
            }
            return null;
        }

        /// <summary>
        /// Null for an unknown range type. Otherwise the result is a non-automatic range from that
        /// type's list, even when no listed range contains the data.
        /// </summary>
        public Range GetAutomaticRange(int lower, int higher, RangeType rangeType)
        {
            switch (rangeType)
            {
                case RangeType.HL:
                    return FindAutomaticRange(_hlRangeData, lower, higher);
                case RangeType.SPL:
                    return FindAutomaticRange(_splRangeData, lower, higher);
                case RangeType.GAIN:
                    return FindAutomaticRange(_gainRangeData, lower, higher);
            }
            return null;
        }

        private Range FindAutomaticRange(IEnumerable<Range> ranges, int lower, int higher)
        {
            Range minimumRangeForData = null;
            // A candidate must contain both ends of the data span. For example, HL data from -5 to
            // 75 keeps (-10, 80) with width 90 and (-10, 120) with width 130, and rejects (-20,
            // 70) and (0, 90). (-10, 80) wins. The order of lower and higher is not checked.
            var candidatRanges = ranges.Where(range => range.LowerBound <= lower
                                                       && range.UpperBound >= higher
                                                       && range.IsAutomatic == false);


            var minimumRangeWidth = int.MaxValue;
            foreach (var candidatRange in candidatRanges)
            {
                var rangeWidth = candidatRange.UpperBound - candidatRange.LowerBound;
                // The strict comparison keeps the earlier range in list order when two candidates
                // have equal width.
                if (rangeWidth < minimumRangeWidth)
                {
                    minimumRangeWidth = rangeWidth;
                    minimumRangeForData = candidatRange;
                }
            }

            // No range covers the data, for example HL data starting at -30. The first
            // non-automatic entry, (-20, 70) for HL, is returned even though it does not contain
            // the data. First throws only if a list has no non-automatic entry, and each list here
            // has one.
            if (minimumRangeForData == null)
            {
                return ranges.First(x => x.IsAutomatic == false);
            }

            return minimumRangeForData;
        }
    }
}
