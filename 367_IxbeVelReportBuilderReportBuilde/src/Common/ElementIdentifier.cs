/*
 * Classifies report elements by cloneable content. An element type counts when its definition
 * provider implements ICloneableContentDefinitionProvider, and a container or element counts when
 * its content casts to ICloneableContent.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent;

namespace IxbeVel.ReportBuilder.ReportBuilder.Common
{
    [RegisterType(typeof(IElementIdentifier))]
    public class ElementIdentifier : IElementIdentifier
    {
        private readonly IReportElementProvider _reportElementProvider;

        public ElementIdentifier(
            IReportElementProvider reportElementProvider)
        {
            _reportElementProvider = reportElementProvider;
        }

        /// <summary>
        /// Returns false for a null or empty type name and for a type the provider lookup cannot
        /// resolve, so only a resolved provider of the cloneable kind gives true.
        /// </summary>
        public bool IsCloneableContent(string elementType)
        {
            if (string.IsNullOrEmpty(elementType))
            {
                return false;
            }
            IReportElementDefinitionProvider definitionProvider;
            if (_reportElementProvider.TryGetReportElementProviderType(elementType, out definitionProvider))
            {
                if (definitionProvider as ICloneableContentDefinitionProvider != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsTailElement(IContainerElementViewModel container)
        {
            // True whenever the container's content is cloneable, whether or not it has a child;
            // null content gives false.
            return container.Content as ICloneableContent != null;
        }

        public bool IsTailElement(IReportElement content)
        {
            // A tail needs both a cloneable element and no Child; null or non-cloneable input
            // gives false.
            var cloneableContent = content as ICloneableContent;
            return (cloneableContent != null && cloneableContent.Child == null);
        }
    }
}
