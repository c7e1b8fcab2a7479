using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.Interface.Register;



namespace ValdaVan.Modules.Common.ConfigurationRepository.Interface
{
    /// <summary>
    /// A configuration model is an ICommandModel that contains a reference 
    /// to a configuration that it maintains.
    /// </summary>
    public interface IConfigurationModel<TCategory> : ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
                                                      ICompositionDependency
        where TCategory : ConfigurationCategory
    {
        /// <summary>
        /// The ID this model is keyed by, whose Category carries the settings category.
        /// </summary>
        ConfigurationModelId ModelId { get; }

        /// <summary>
        /// Typed with the same TCategory as the model, so a model cannot expose a configuration
        /// from another category.
        /// </summary>
        IConfiguration<TCategory> Configuration { get; }
    }



    /// <summary>
    /// All IConfigurationModels initialization structures
    /// are caught up in an asynchronous operation.
    /// InitializationCompletedCommand allows for this model
    /// to notify when its ready.
    /// </summary>
    public class InitializationCompletedCommand<TModelId> : IDomainCommand<TModelId>
        where TModelId : AggregateId
    {
        /// <summary>
        /// The command is immutable after construction: both values are set here and the setters
        /// are private.
        /// </summary>
        public InitializationCompletedCommand(TModelId modelId, TransactionId transactionId)
        {
            AggregateId = modelId;
            TransactionId = transactionId;
        }

        /// <summary>
        /// Holds the exact ID type of the model, which must derive from AggregateId.
        /// </summary>
        public TModelId AggregateId { get; private set; }
        public TransactionId TransactionId { get; private set; }
    }
}
