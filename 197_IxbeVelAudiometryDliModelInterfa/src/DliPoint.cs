/*
 * Holds one point of a curve as an immutable value: frequency, intensity, masking intensity and
 * mod size.
 */
namespace IxbeVel.Audiometry.DliModel.Interface {
  public struct DliPoint {
    #region Properties
    public double Frequency { get; private set; }
    public double Intensity { get; private set; }
    public double MaskingIntensity { get; private set; }
    public double ModSize { get; private set; }
    #endregion

    #region Construction & Destruction
    /// <summary>
    /// The call to this() zeroes the struct first, which a struct constructor needs before it can
    /// assign its auto-properties.
    /// </summary>
    public DliPoint(double frequency, double intensity, double maskingIntensity, double modSize) : this() {
      Frequency = frequency;
      Intensity = intensity;
      MaskingIntensity = maskingIntensity;
      ModSize = modSize;
    }
    #endregion
  }
}
