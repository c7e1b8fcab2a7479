using System;
using System.Collections.Generic;
using BriteMex.Data.Impedance100;
using TReflexTest = BriteMex.Data.Impedance100_2_XPort.TReflexTest;

namespace BriteMex.Plugin.Immittance.UI.PrintObjects
{
    /// <summary>The Noah code of a value not available, as the records hold it.</summary>
    internal static class NoahCodes
    {
        internal const short NA_COD_NOT_AVAIL = BriteMex.Data.Common.Consts.UndefInt16;
    }

    /// <summary>Reflex tests of one ear, as the decay print gathers them.</summary>
    internal class ReflexTestCollection : List<TReflexTest>
    {
        /// <summary>Drops the tests that hold no signal level.</summary>
        internal void FilterSignalLevelItems()
        {
            RemoveAll(delegate(TReflexTest t) { return t.ImpMeasCond.SignalLevel == NoahCodes.NA_COD_NOT_AVAIL; });
        }
    }

    /// <summary>Volumes of the stored complex compliances.</summary>
    internal static class GraphCalc
    {
        internal static double ComplexVolumeInMicro(TCompliance compliance)
        {
            return ComplexVolumeInMicro(compliance.ComplVal, compliance.ComplUnit);
        }

        /// <summary>
        /// The magnitude of the complex value in micro units (µl, µmho), negative when a part is; a part not
        /// available counts as 0.
        /// </summary>
        internal static double ComplexVolumeInMicro(TComplVal value, TComplUnit unit)
        {
            double re = InMicro(value.ArgCompl1, unit.ArgUnit1);
            double im = InMicro(value.ArgCompl2, unit.ArgUnit2);
            double magnitude = Math.Sqrt(re * re + im * im);
            return (re < 0 || im < 0) ? -magnitude : magnitude;
        }

        private static double InMicro(short value, TUnit unit)
        {
            if (value == NoahCodes.NA_COD_NOT_AVAIL)
            {
                return 0;
            }
            switch (unit)
            {
                case TUnit.CubicCentiMetre_100:
                case TUnit.MilliLitre_100:
                case TUnit.Milli_mho:
                    return value * 10.0;
                case TUnit.MicroLitre:
                case TUnit.Micro_mho:
                    return value;
                default:
                    return value * 1000.0;
            }
        }
    }
}
