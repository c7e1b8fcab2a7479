/*
 * Maps integer pressures to array indices and back for a curve whose first sample sits at
 * StartPressure, with one index per pressure unit. It also sets up an extremum with its number,
 * its owning curve and an unset range. Its getters run the value or statistics calculation before
 * returning the stored result.
 */
namespace DerivedDataLib
{
    internal partial class TympCurveProperties
    {
        internal int IndexToPressure(int index)
        {
            return StartPressure + index;
        }

        internal int PressureToIndex(int p)
        {
            return p - StartPressure;
        }

        internal int PressureToNearestIndex(float p)
        {
            // Adds 0.5 and then lets the cast truncate. With StartPressure -400, a pressure of
            // -397.6 gives 2.9 and so index 2.
            return (int)((double)p - (float)StartPressure + 0.5);
        }
    }

    internal partial class Extremum
    {
        internal Extremum(int number, TympCurveProperties tcp)
        {
            Number = number;
            Curve = tcp;
            // -1 marks both ends as not yet set, so GetLength returns 0 until they are assigned.
            EndIndex = -1;
            StartIndex = -1;
            StatisticsCalculated = false;
            ValueCalculated = false;
        }

        internal float GetValue()
        {
            CalculateValue();
            return Value;
        }

        internal float GetArea()
        {
            CalculateStatistics();
            return Area;
        }

        internal int GetSampleCount()
        {
            CalculateStatistics();
            return SampleCount;
        }

        internal float GetHitRatio()
        {
            CalculateStatistics();
            return (float)HitCount / (float)SampleCount;
        }

        internal int GetHitCount()
        {
            CalculateStatistics();
            return HitCount;
        }

        internal int GetLength()
        {
            return EndIndex - StartIndex;
        }
    }
}
