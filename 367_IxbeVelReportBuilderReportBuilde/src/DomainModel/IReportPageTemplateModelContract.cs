/*
 * Implements IReportPageTemplateModel explicitly with fixed values: Id, Elements and GetElement
 * yield null, and Width, Height and the four margins yield 0. Being abstract, the class cannot be
 * instantiated by itself, and each member is reachable only through the interface.
 */
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    internal abstract class IReportPageTemplateModelContract : IReportPageTemplateModel
    {
        ReportPageId IReportPageTemplateModel.Id
        {
            get { return null; }
        }

        ReadOnlyCollection<IReportElementModel> IReportPageTemplateModel.Elements
        {
            // The result is null, not an empty collection, so enumerating it through this type
            // throws NullReferenceException.
            get { return null; }
        }

        double IReportPageTemplateModel.Width
        {
            get { return 0; }
        }

        double IReportPageTemplateModel.Height
        {
            get { return 0; }
        }

        double IReportPageTemplateModel.MarginLeft
        {
            get { return 0; }
        }

        double IReportPageTemplateModel.MarginRight
        {
            get { return 0; }
        }

        double IReportPageTemplateModel.MarginBottom
        {
            get { return 0; }
        }

        double IReportPageTemplateModel.MarginTop
        {
            get { return 0; }
        }

        IReportElementModel IReportPageTemplateModel.GetElement(ReportElementId elementId)
        {
            // Returns null for any id, including ids of elements that exist, rather than throwing.
            return null;
        }
    }
}
