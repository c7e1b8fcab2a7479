namespace IxbeVel.Oae.ActionDeserializer.Interface
{
    using System.Diagnostics.Contracts;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Solnotia.SyraRix.Interface;
    using BriteMex.Data.Oae.SOae200_1XML;

    /// <summary>
    /// Contract interface definition for <see cref="ISeOaeActionDeserializer" />
    /// </summary>
    [ContractClassFor(typeof(ISeOaeActionDeserializer))]
    abstract class ISeOaeActionDeserializerContract : ISeOaeActionDeserializer
    {
        /// <summary>
        /// Public implementation; any contract conditions written here apply to every SeOae
        /// deserializer through the Code Contracts rewriter.
        /// </summary>
        public SOaeSession Deserialize(ISolnotiaActionData action)
        {
            // default only makes the abstract contract class compile; it defines no null-return
            // rule for implementers.
            return default(SOaeSession);
        }
    }

    /// <summary>
    /// Interface for <see cref="ISeOaeActionDeserializer" />.
    /// </summary>
    [ContractClass(typeof(ISeOaeActionDeserializerContract))]
    public interface ISeOaeActionDeserializer : IDependency
    {
        /// <summary>
        /// Deserialize a SEOAE session from the action data
        /// </summary>
        /// <param name="action">the action data</param>
        /// <returns>a deserialized SeOae session</returns>
        SOaeSession Deserialize(ISolnotiaActionData action);
    }
}
