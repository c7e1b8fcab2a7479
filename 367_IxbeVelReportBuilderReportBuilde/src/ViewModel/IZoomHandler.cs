using Jalvetro.Framework.DI.Interface.Register;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Zoom of the report pages in the designer and the print preview.
    /// </summary>
    public interface IZoomHandler : IDependency
    {
        double ZoomScaleX { get; }
        double ZoomScaleY { get; }
        ICommand ZoomWithExpanderCommand { get; }
        ICommand ZoomSliderCommand { get; }
    }
}
