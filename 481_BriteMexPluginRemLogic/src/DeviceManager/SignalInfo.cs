using BriteMex.Modules.FftCurve.Interface;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// The reference signal of one ear as the stimulus gives it (the service interface fills it
    /// from the button's sound): its long-term average spectrum and its 1 % and 70 % percentile
    /// curves, in cB. The device manager takes the gain of a measurement against Ltass and
    /// stores the percentiles as the reference peak and falling-peak curves. Until it is filled
    /// every curve is a 161-point curve with no content.
    /// </summary>
    public class SignalInfo
    {
        private const int NoContent = -32767;

        public Curve Ltass { get; set; } = new Curve(CurveTypes.Resolution.R161, NoContent);

        public Curve Percentile_01 { get; set; } = new Curve(CurveTypes.Resolution.R161, NoContent);

        public Curve Percentile_70 { get; set; } = new Curve(CurveTypes.Resolution.R161, NoContent);
    }
}
