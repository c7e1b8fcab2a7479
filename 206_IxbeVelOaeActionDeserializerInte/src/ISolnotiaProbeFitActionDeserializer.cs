namespace IxbeVel.Oae.ActionDeserializer.Interface
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Solnotia.SyraRix.Interface;
    using BriteMex.Data.Oae.ProbeFit200_2XML;

    /// <summary>
    /// Contract interface definition for <see cref="ISolnotiaProbeFitActionDeserializer" />
    /// </summary>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(ISolnotiaProbeFitActionDeserializer))]
    abstract class GndProbeFitActionDeserializerContract : ISolnotiaProbeFitActionDeserializer
    {
        /// <summary>
        /// Public rather than explicit implementation, unlike the other deserializer contracts;
        /// conditions placed here still bind all ProbeFit deserializers through the Code Contracts
        /// rewriter.
        /// </summary>
        public ProbeFitSession Deserialize(ISolnotiaActionData action)
        {
            // default only lets the method compile; it states no rule that implementers may return
            // null.
            return default(ProbeFitSession);
        }
    }

    /// <summary>
    /// Interface for <see cref="ISolnotiaProbeFitActionDeserializer" />.
    /// </summary>
    [ContractClass(typeof(GndProbeFitActionDeserializerContract))]
    public interface ISolnotiaProbeFitActionDeserializer : IDependency
    {
        /// <summary>
        /// Deserialize a ProbeFit session from the action data
        /// </summary>
        /// <param name="action">the action data</param>
        /// <returns>a deserialized ProbeFit session</returns>
        ProbeFitSession Deserialize(ISolnotiaActionData action);
    }
}
