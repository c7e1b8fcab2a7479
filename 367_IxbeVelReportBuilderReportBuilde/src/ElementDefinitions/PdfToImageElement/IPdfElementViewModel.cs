using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PdfToImageElement
{
    /// <summary>
    /// View model of the PDF element, a multipage element with one child per PDF page image;
    /// disposed when its container is removed.
    /// </summary>
    public interface IPdfElementViewModel : IMultipageReportElement, IDependency, IDisposable
    {
    }
}
