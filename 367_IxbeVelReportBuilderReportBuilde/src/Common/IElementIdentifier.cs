/*
 * Declares checks for whether an element type names cloneable content and whether a container or
 * report element is a tail element.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Common
{
    public interface IElementIdentifier : IGlobalSingletonDependency
    {
        bool IsCloneableContent(string elementType);
        bool IsTailElement(IContainerElementViewModel container);
        bool IsTailElement(IReportElement content);
    }
}
