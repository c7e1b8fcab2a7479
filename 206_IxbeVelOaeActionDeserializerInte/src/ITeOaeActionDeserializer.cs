namespace IxbeVel.Oae.ActionDeserializer.Interface
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Solnotia.SyraRix.Interface;
    using BriteMex.Data.Oae.TeOae200_2XML;

    /// <summary>
    /// Contract interface definition for <see cref="ITeOaeActionDeserializer" />
    /// </summary>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(ITeOaeActionDeserializer))]
    abstract class ITeOaeActionDeserializerContract : ITeOaeActionDeserializer
    {
        /// <summary>
        /// Explicit implementation hides this contract member from the public surface while
        /// conditions placed here still bind all TeOae deserializers.
        /// </summary>
        TeOaeSession ITeOaeActionDeserializer.Deserialize(ISolnotiaActionData action)
        {
            // Placeholder return to satisfy the compiler; it says nothing about implementers
            // returning null.
            return default(TeOaeSession);
        }
    }

    /// <summary>
    /// Interface for <see cref="ITeOaeActionDeserializer" />.
    /// </summary>
    [ContractClass(typeof(ITeOaeActionDeserializerContract))]
    public interface ITeOaeActionDeserializer : IDependency
    {
        /// <summary>
        /// Deserialize a TeOae session from the action data
        /// </summary>
        /// <param name="action">the action data</param>
        /// <returns>a deserialized TeOae session</returns>
        TeOaeSession Deserialize(ISolnotiaActionData action);
    }
}
