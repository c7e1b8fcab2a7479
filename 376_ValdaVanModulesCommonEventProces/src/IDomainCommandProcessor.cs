using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>Takes every IDomainCommand sent through the messenger to the command model of its
    ///aggregate; resolved once at start so that it listens.</summary>
    public interface IDomainCommandProcessor : IGlobalSingletonDependency
    {
    }
}
