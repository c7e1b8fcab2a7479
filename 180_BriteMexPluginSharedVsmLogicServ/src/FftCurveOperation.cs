/*
 * Operations that ChangeFftNotification.Invoke can apply to the stored FFT curves.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    internal enum FftCurveOperation
    {
        DeleteAllCurves = 0,
        SaveData = 1,
        DeleteCurve = 2,
        SetLegendText = 3,
    }
}
