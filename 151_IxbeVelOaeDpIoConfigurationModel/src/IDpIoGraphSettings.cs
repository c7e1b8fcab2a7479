/*
 * Minimum and maximum bounds for the graph's output and input scales.
 */
namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
  public interface IDpIoGraphSettings
  {
    double OutputScaleMaximum { get; }
    double OutputScaleMinimum { get; }
    double InputScaleMaximum { get; }
    double InputScaleMinimum { get; }
  }
}
