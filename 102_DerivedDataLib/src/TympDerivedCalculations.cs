/*
 * Derives tympanogram features from a sampled admittance curve and converts enum values to
 * interface types. The peak-based routines return without changing the data unless PeakStatus is
 * 1. Width looks outward from the peak index for the first samples below half the peak admittance.
 * Gradient compares the peak with the mean admittance 50 pressure units to either side.
 * InterpolateAdmittance expects its points in ascending pressure order, the order
 * CompareByPressure sorts into.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using DerivedDataLib;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

internal static class TympDerivedCalculations
{
    /// <summary>
    /// The ratio to max below which SlopeSign treats a slope as flat. With max 1, a slope of 0.001
    /// gives 0 and 0.003 gives 1.
    /// </summary>
    private const float SlopeTolerance = 0.002f;

    internal static TympType ToTympType(tympClassification_e type)
    {
        switch (type)
        {
            case tympClassification_e.Unknown:
                return TympType.Unknown;
            case tympClassification_e.A:
                return TympType.A;
            case tympClassification_e.As:
                return TympType.As;
            case tympClassification_e.Ad:
                return TympType.Ad;
            case tympClassification_e.B:
                return TympType.B;
            case tympClassification_e.C:
                return TympType.C;
            case tympClassification_e.D:
                return TympType.D;
            case tympClassification_e.E:
                return TympType.E;
            // Any value outside the listed cases maps to Unknown.
            default:
                return TympType.Unknown;
        }
    }

    internal static BaselineRef ToBaselineRef(BaselineReference baselineRef)
    {
        if (baselineRef == BaselineReference.Negative)
        {
            return BaselineRef.Negative;
        }
        // Every value other than Negative maps to Positive.
        return BaselineRef.Positive;
    }

    internal static bool IsBaselineCompensated(BaselineCompensation baselineComp)
    {
        return baselineComp == BaselineCompensation.On;
    }

    internal static int CompareByPressure(AdmittancePressurePoint a, AdmittancePressurePoint b)
    {
        return a.Pressure.CompareTo(b.Pressure);
    }

    internal static Complex InterpolateAdmittance(List<AdmittancePressurePoint> list, int pressure)
    {
        int count = list.Count;
        int upper = 0;
        for (int i = 0; i < count; i++)
        {
            AdmittancePressurePoint point = list[i];
            // A match on the truncated point pressure returns the stored admittance without
            // interpolating.
            if (pressure == (int)point.Pressure)
            {
                return point.Admittance;
            }
            if (pressure < point.Pressure)
            {
                upper = i;
                break;
            }
        }

        // Interpolates linearly between the point before and the first point above pressure, for
        // real and imaginary parts together. With points at 0 and 10 holding 1 and 3+2i, pressure
        // 4 gives 0.4·(2+2i) + 1 = 1.8+0.8i.
        AdmittancePressurePoint lowerPoint = list[upper - 1];
        AdmittancePressurePoint upperPoint = list[upper];
        Complex difference = Complex.Subtract(upperPoint.Admittance, lowerPoint.Admittance);
        Complex span = upperPoint.Pressure - lowerPoint.Pressure;
        Complex offset = pressure - lowerPoint.Pressure;
        return offset * difference / span + lowerPoint.Admittance;
    }

    internal static void CalculateTympWidth(TympCurveProperties tcp, ref TympDerivedData dv)
    {
        if (dv.PeakStatus != 1)
        {
            return;
        }

        int peakIndex = tcp.PressureToNearestIndex(dv.PeakPressure);
        float[] magnitude = tcp.Magnitude;
        float halfPeak = dv.PeakAdmittance * 0.5f;
        float left = float.NaN;
        float right = float.NaN;

        // Scans left from the peak. A crossing found at an index below 10 is left as NaN, and so
        // is a scan that reaches index 0 without finding one.
        for (int i = peakIndex; i > 0; i--)
        {
            if (magnitude[i] < halfPeak)
            {
                left = i < 10 ? float.NaN : tcp.PressureAtLevel(halfPeak, i);
                break;
            }
        }

        int count = tcp.Count;
        // Scans right from the peak. A crossing within the last 10 indices, or none before count −
        // 1, leaves the right edge as NaN.
        for (int i = peakIndex; i < count - 1; i++)
        {
            if (magnitude[i] < halfPeak)
            {
                right = i > count - 10 ? float.NaN : tcp.PressureAtLevel(halfPeak, i);
                break;
            }
        }

        dv.WidthLeftPressure = left;
        dv.WidthRightPressure = right;
        float width = right - left;
        dv.Width = width;
        // A NaN edge already makes the width NaN, and a width of zero or less is reported as NaN
        // too.
        if (width <= 0f)
        {
            dv.Width = float.NaN;
        }
    }

    internal static void CalculateGradient(TympCurveProperties tcp, ref TympDerivedData dv)
    {
        if (dv.PeakStatus != 1)
        {
            return;
        }

        // Gradient is the relative drop from the peak to the mean admittance 50 units either side.
        // A peak of 1.0 with neighbours 0.6 and 0.8 gives (1.0 − 0.7)/1.0 = 0.3.
        double below = tcp.AdmittanceAt(dv.PeakPressure - 50f);
        float average = (float)((tcp.AdmittanceAt(dv.PeakPressure + 50f) + below) * 0.5);
        float peak = dv.PeakAdmittance;
        dv.Gradient = (peak - average) / peak;
    }

    internal static bool IsMoreExtreme(float a, float b, peakType_e peakType)
    {
        // Minimum peaks compare with < and every other peak type with >, so equal values never
        // count as more extreme.
        if (peakType == peakType_e.Minimum)
        {
            return a < b;
        }
        return a > b;
    }

    internal static int SlopeSign(float a, float max)
    {
        double ratio = (double)a / max;
        if (ratio > SlopeTolerance)
        {
            return 1;
        }
        if (ratio < -SlopeTolerance)
        {
            return -1;
        }
        return 0;
    }

    internal static float LinearInterpolate(float x1, float x2, float y1, float y2, float x)
    {
        // Evaluates the line through (x1,y1) and (x2,y2) at x in double. With x1=0, x2=10, y1=2,
        // y2=4 and x=5 it gives 5·(−2)/(−10) + 2 = 3.
        return (float)(((double)x - x1) * ((double)y1 - y2) / ((double)x1 - x2) + y1);
    }
}
