using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PdfToImageElement
{
    /// <summary>
    /// View model of the PDF page image element; disposed when its container is removed.
    /// </summary>
    public interface IPdfElementViewModel : IReportElement, IDependency, IDisposable
    {
    }
}
