/*
 * Specialises CurveParser to build DynamicCurvePoint lists from low and high FftCurve data, with
 * or without a peak curve; the two-curve form leaves Peak as NaN through the default peak
 * argument.
 */
using BriteMex.Modules.FftCurve.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
  internal class DynamicCurveParser : CurveParser<DynamicCurvePoint>
  {
    public DynamicCurveParser(Curve low, Curve high, Curve peak)
      : base(low, high, peak, (pointFreq, pointLow, pointHight, pointPeak) => new DynamicCurvePoint(pointFreq, pointLow, pointHight, pointPeak))
    {
    }
    
    public DynamicCurveParser(Curve low, Curve high)
      : base(low, high, (pointFreq, pointLow, pointHight) => new DynamicCurvePoint(pointFreq, pointLow, pointHight))
    {
    }
  }

  internal class DynamicCurvePoint : IBasePoint
  {
    public DynamicCurvePoint(int frequency, int percentileLow, int percentileHigh, int peakValue = -32767)
    {
      // Validity ignores the peak, so a point with a -32767 peak is still kept and its Peak is
      // NaN. Fields are filled even for invalid points; for example, percentileLow -32767 gives
      // Low -3276.7 before CurveParser drops the point.
      IsValid = !(frequency == -32767 || percentileLow == -32767 || percentileHigh == -32767);
      Frequency = frequency;
      Low = CommonParsers.ToDouble(percentileLow);
      High = CommonParsers.ToDouble(percentileHigh);
      Peak = peakValue != -32767 ? CommonParsers.ToDouble(peakValue) : double.NaN;
    }

    public int Frequency { get; private set; }

    public double High { get; private set; }

    public double Low { get; private set; }

    public double Peak { get; private set; }
    public bool IsValid { get; private set; }
  }
}
