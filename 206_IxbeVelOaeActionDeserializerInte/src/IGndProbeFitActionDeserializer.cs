namespace IxbeVel.Oae.ActionDeserializer.Interface
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using DI.Interface.Register;
    using Gnd.GndXml.Interface;
    using Suite.Data.Oae.ProbeFit200_2XML;

    /// <summary>
    /// Contract interface definition for <see cref="IGndProbeFitActionDeserializer" />
    /// </summary>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(IGndProbeFitActionDeserializer))]
    abstract class GndProbeFitActionDeserializerContract : IGndProbeFitActionDeserializer
    {
        /// <summary>
        /// Public rather than explicit implementation, unlike the other deserializer contracts;
        /// conditions placed here still bind all ProbeFit deserializers through the Code Contracts
        /// rewriter.
        /// </summary>
        public ProbeFitSession Deserialize(IGndActionData action)
        {
            // default only lets the method compile; it states no rule that implementers may return
            // null.
            return default(ProbeFitSession);
        }
    }

    /// <summary>
    /// Interface for <see cref="IGndProbeFitActionDeserializer" />.
    /// </summary>
    [ContractClass(typeof(GndProbeFitActionDeserializerContract))]
    public interface IGndProbeFitActionDeserializer : IDependency
    {
        /// <summary>
        /// Deserialize a ProbeFit session from the action data
        /// </summary>
        /// <param name="action">the action data</param>
        /// <returns>a deserialized ProbeFit session</returns>
        ProbeFitSession Deserialize(IGndActionData action);
    }
}
