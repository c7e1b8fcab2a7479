/*
 * Wraps CurveParser to turn one FftCurve's frequency and gain entries into TargetCurvePoint
 * values, dropping entries where either value is -32767.
 */
using BriteMex.Modules.FftCurve.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
  internal class TargetCurveParser : CurveParser<TargetCurvePoint>
  {
    public TargetCurveParser(Curve targetCurve) : base(targetCurve,
      (pointFreq, pointGain) => new TargetCurvePoint(pointFreq, pointGain))
    {
    }
  }

  internal class TargetCurvePoint : IBasePoint
  {
    public TargetCurvePoint(int frequency, int gainCb)
    {
      IsValid = !(frequency == -32767 || gainCb == -32767);
      // The early return leaves an invalid point with TargetFreq 0 and TargetValue 0.0;
      // CurveParser discards it anyway.
      if (!IsValid) return;

      TargetFreq = frequency;
      TargetValue = CommonParsers.ToDouble(gainCb);
    }

    public bool IsValid { get; }

    public int TargetFreq { get; private set; }

    public double TargetValue { get; private set; }
  }
}
