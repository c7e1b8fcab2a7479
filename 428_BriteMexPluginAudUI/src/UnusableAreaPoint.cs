/*
 * ITonePoint that carries only a frequency and an intensity. The unusable-area code creates it for
 * replaced no-response points, for interpolated and end points, and for crossing points.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
  internal class UnusableAreaPoint : ITonePoint
  {
    /// <summary>
    /// Both values are set once here; the private setters keep them from changing afterwards.
    /// </summary>
    internal UnusableAreaPoint(short freq1, short intensity1)
    {
      Freq1 = freq1;
      Intensity1 = intensity1;
    }
    #region Implementation of ITonePoint

    public short Freq1 { get; private set; }

    public short Freq2
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    public short Intensity1 { get; private set; }

    /// <summary>
    /// Derived from Intensity1 through AudConverter's dB10 conversion, so it always follows the
    /// stored short level.
    /// </summary>
    public double Intensity1dB
    {
      get { return AudConverter.From_dB10_to_double(Intensity1); }
    }

    public short Intensity2
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    public short IntensitySecondary
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    public short MaskingThreshold
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    /// <summary>
    /// Both statuses read UndefinedPoint, which none of the status checks in UnusableArea reject,
    /// so these points are kept when curves are filtered or drawn.
    /// </summary>
    public TPointStatus Status
    {
      get { return TPointStatus.UndefinedPoint; }
    }

    public TPointStatus StatusSecondary
    {
      get { return TPointStatus.UndefinedPoint; }
    }

    public AmbientNoiseStatus AmbientNoiseStatus
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    public bool MaskingWarning
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    public bool IsUndefined
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    public int CompareTo(ITonePoint other)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion
  }
}
