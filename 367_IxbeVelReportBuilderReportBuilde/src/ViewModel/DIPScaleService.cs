/*
 * Gives the ratio of WPF's work area in device-independent units to the primary screen's working
 * area in pixels per axis, e.g. 1280/1920 ≈ 0.667 at 150% scaling.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Forms;

using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IDIPScaleService))]
    [ExcludeFromCodeCoverage]
    public class DIPScaleService : IDIPScaleService
    {
        public double ScaleX => SystemParameters.WorkArea.Width / Screen.PrimaryScreen.WorkingArea.Width;

        public double ScaleY => SystemParameters.WorkArea.Height / Screen.PrimaryScreen.WorkingArea.Height;
    }
}
