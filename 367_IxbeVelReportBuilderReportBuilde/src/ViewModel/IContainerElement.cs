/*
 * Exposes the read-only geometry of an element placed in a container: its id, position, edges,
 * margin and rotation angle. It gives both the requested Width and Height and the rendered
 * ActualWidth and ActualHeight, which can differ.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IContainerElement
    {
        ReportElementId ElementId { get; }
        double X { get; }
        double Y { get; }
        double Top { get; }
        double Left { get; }
        double Right { get; }
        double Bottom { get; }
        double ActualWidth { get; }
        double ActualHeight { get; }
        double Width { get; }
        double Height { get; }
        System.Windows.Thickness Margin { get; }
        double Angle { get; }
    }
}
