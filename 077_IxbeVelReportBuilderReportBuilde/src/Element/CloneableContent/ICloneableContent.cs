/*
 * Report element that raises ContentChanged, exposes a Child of the same kind, and computes a
 * rendered size from a saved width and height.
 */
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent
{
    public interface ICloneableContent :
    IReportElement
    {
        event ContentChangedEventHandler ContentChanged;

        ICloneableContent Child { get; }

        Size RenderSize(double savedWidth, double savedHeight);
    }
}
