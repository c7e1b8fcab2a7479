using Jalvetro.Framework.DI.Interface.Register;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Lays out an element or a container off screen at once, so that its size is known before it
    /// is shown (flow area, cloneable content and multipage elements measure their parts with it).
    /// </summary>
    public interface IRenderContainerElement : IDependency
    {
        Size RenderElement(IReportElement reportElement);
        Size RenderElement(IReportElement reportElement, double width, double height);
        void RenderElement(IContainerElementViewModel container);
    }
}
