/*
 * Declares a single Handle method that takes any IDomainCommand and returns nothing.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace ValdaVan.Modules.Common.EventProcessing.DomainModeling
{
    public interface IDomainCommandProcessorBase
    {
        void Handle(IDomainCommand cmd);
    }
}
