/*
 * Converts FFT-curve levels between HL and SPL by adding or subtracting a per-point reference
 * curve. The constructor builds that reference once from the reference table for the conversion
 * type. It maps the table onto a 21- or 161-point grid by logarithmic interpolation in frequency
 * and holds the first and last table levels flat outside the table's range. Calculate then shifts
 * each point by the reference level at the same index, and passes two marker values through
 * unchanged. CalculateCurve writes into a single result curve owned by the instance, so each call
 * overwrites the curve returned by the previous call.
 */
using System;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
    public class FftHlSplConversion
    {
		public FftHlSplConversion(HlSplConversionType conversionType)
			: this(conversionType, 161)
		{
		}

		FftCurve fftReferenceCurve = new FftCurve();

        public FftHlSplConversion(HlSplConversionType conversionType, int fftPoints)
        {
            // Field initializers have already set both curves to a default FftCurve, and only the
            // 21-point case replaces resultCurve. Any other size throws before the reference curve
            // is filled.
            if (fftPoints == 21)
            {
                fftReferenceCurve = new FftCurve21();
                resultCurve = new FftCurve21();
            }
            else if (fftPoints == 161)
            {
                fftReferenceCurve = new FftCurve();
            }
            else
            {
                throw new ArgumentException("The specified fftPoints is not supported by the HL - SPL conversion");
            }

            TonePoint[] referenceTable = AudiogramHlSplConversion.GetReferenceTable(conversionType);
            int k = 0;

            // extrapolate from first frequency lower than or equal first frequency in reference table
            while (k < fftReferenceCurve.Length && fftReferenceCurve.Frequency(k) < referenceTable[0].Frequency)
            {
                fftReferenceCurve[k] = referenceTable[0].Level;
                k++;
            }

            for (int i = 1; i < referenceTable.Length; i++)
            {
                TonePoint right = referenceTable[i];
                TonePoint left = referenceTable[i - 1];
                // This is the slope in level per decade of frequency. For example, from (1000 Hz,
                // 10) to (2000 Hz, 20) the slope is 10 / 0.301 = 33.2, so a grid point at 1500 Hz
                // gets (int)(0.176 * 33.2 + 10) = 15.
                double log2Rationsk = (right.Level - left.Level) / (System.Math.Log10((double)right.Frequency/left.Frequency));
                // interpolate (logarithmically)
                while (k < fftReferenceCurve.Length && fftReferenceCurve.Frequency(k) < right.Frequency)
                {
                    int interpolatedLevel = (int)(System.Math.Log10((double)fftReferenceCurve.Frequency(k) / left.Frequency) * log2Rationsk + left.Level);
                    fftReferenceCurve[k] = interpolatedLevel;
                    k++;
                }
            }

            // extrapolate to last frequency
            while (k < fftReferenceCurve.Length)
            {
                fftReferenceCurve[k] = referenceTable[referenceTable.Length - 1].Level;
                k++;
            }
        }

        public IFftCurve CalculateCurve(IFftCurve curve, GraphType from, GraphType to)
        {
            // The input curve itself is returned, not a copy.
            if (from == to)
            {
                return curve;
            }

            // calculate result
            Calculate(curve, resultCurve, from, to);
            return resultCurve;
        }
        FftCurve resultCurve = new FftCurve();

        public void Calculate(IFftCurve sourceCurve, FftCurve destinationCurve, GraphType from, GraphType to)
        {
            if ((from == GraphType.HL) && (to == GraphType.SPL))
            {
                // The loop runs over the destination's length and indexes the source and reference
                // curves with the same i, so both need at least that many points.
                for (int i = 0; i < destinationCurve.Length; i++)
                {
                    // int.MinValue and -32767 are copied through rather than offset, so these
                    // marker values survive the conversion.
                    if (sourceCurve[i].Level == int.MinValue)
                    {
                        destinationCurve[i] = int.MinValue;
                    }
                    else if (sourceCurve[i].Level == -32767)
                    {
                        destinationCurve[i] = -32767;
                    }
                    else
                    {
                        destinationCurve[i] = sourceCurve[i].Level + fftReferenceCurve[i];
                    }
                }
            }
            else if ((from == GraphType.SPL) && (to == GraphType.HL))
            {
                for (int i = 0; i < destinationCurve.Length; i++)
                {
                    if (sourceCurve[i].Level == int.MinValue)
                    {
                        destinationCurve[i] = int.MinValue;
                    }
                    else if (sourceCurve[i].Level == -32767)
                    {
                        destinationCurve[i] = -32767;
                    }
                    else
                    {
                        destinationCurve[i] = sourceCurve[i].Level - fftReferenceCurve[i];
                    }
                }
            }
            else
            {
                throw new ArgumentException("The Specified From - To combination is not supported by the HL - SPL conversion");
            }
        }
    }
}
