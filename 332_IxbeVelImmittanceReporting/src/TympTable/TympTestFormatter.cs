/*
 * Formats one tympanometry test's derived values as table cell strings, returning "-" for NaN
 * values or a None type. The numbers come from the test's OriginalDerivedValues, which are read
 * once at construction. The type prefers the user-set value over the derived one.
 */
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.Utility;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    [ExcludeFromCodeCoverage]
    internal sealed class TympTestFormatter
    {
        const string NoInfo = "-";

        private readonly ITympTest _test;
        private TympTestDerivedValues _derivedValues;

        internal TympTestFormatter(ITympTest test)
        {
            _test = test;
            _derivedValues = test.OriginalDerivedValues;
        }

        internal string GetTympType()
        {
            // A user-entered type overrides the derived type, even when the user type is None.
            TympType tympType = _test.TympTypeUser.HasValue ?
                _test.TympTypeUser.Value :
                _derivedValues.TympType;

            if (tympType == TympType.None)
            {
                return NoInfo;
            }
            else
            {
                return TympTypeFormatter.GetString(tympType);
            }
        }

        internal string GetTympanicWidth()
        {
            if (double.IsNaN(_derivedValues.Tw))
            {
                return NoInfo;
            }
            // F0 rounds to a whole number in the current culture, so 12.6 gives "13".
            return string.Format("{0:F0}", _derivedValues.Tw);

        }

        internal string GetStaticAdmittance()
        {
            if (double.IsNaN(_derivedValues.StaticAdmittance))
            {
                return NoInfo;
            }
            // F1 keeps one decimal in the current culture, so 0.46 gives "0.5".
            return string.Format("{0:F1}", _derivedValues.StaticAdmittance);
        }

        internal string GetTympanicPeakPressure()
        {
            if (double.IsNaN(_derivedValues.Tpp))
            {
                return NoInfo;
            }
            // Rounded like width: -12.6 gives "-13".
            return string.Format("{0:F0}", _derivedValues.Tpp);
        }

        internal string GetEarCanalVolume()
        {
            if (double.IsNaN(_derivedValues.ECV))
            {
                return NoInfo;
            }
            // Same one-decimal format as static admittance: 1.04 gives "1.0".
            return string.Format("{0:F1}", _derivedValues.ECV);
        }
    }
}
