namespace IxbeVel.Oae.ActionDeserializer.Interface
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Solnotia.SyraRix.Interface;
    using BriteMex.Data.Oae.DpGram200_2XML;

    /// <summary>
    /// Contract interface definition for <see cref="IDpGramActionDeserializer" />
    /// </summary>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(IDpGramActionDeserializer))]
    abstract class IDpGramActionDeserializerContract : IDpGramActionDeserializer
    {
        /// <summary>
        /// Explicit implementation so the contract class adds no public member; any
        /// Contract.Requires or Ensures placed here is applied by the Code Contracts rewriter to
        /// every implementer of the interface.
        /// </summary>
        DpGramSession IDpGramActionDeserializer.Deserialize(ISolnotiaActionData action)
        {
            // The body is never executed as real logic; default only satisfies the compiler and
            // says nothing about what implementers return.
            return default(DpGramSession);
        }
    }

    /// <summary>
    /// Interface for <see cref="IDpGramActionDeserializer" />.
    /// </summary>
    [ContractClass(typeof(IDpGramActionDeserializerContract))]
    public interface IDpGramActionDeserializer : IDependency
    {
        /// <summary>
        /// Deserialize a DpGram session from the action data
        /// </summary>
        /// <param name="action">the action data</param>
        /// <returns>a deserialized DpGram session</returns>
        DpGramSession Deserialize(ISolnotiaActionData action);
    }
}
