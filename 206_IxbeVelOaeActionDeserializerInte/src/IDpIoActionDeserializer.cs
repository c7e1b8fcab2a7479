namespace IxbeVel.Oae.ActionDeserializer.Interface
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Solnotia.SyraRix.Interface;
    using BriteMex.Data.Oae.DpIo200_2XML;

    /// <summary>
    /// Contract interface definition for <see cref="IDpIoActionDeserializer" />
    /// </summary>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(IDpIoActionDeserializer))]
    abstract class IDpIoActionDeserializerContract : IDpIoActionDeserializer
    {
        /// <summary>
        /// Explicit implementation keeps this contract method off the public surface; conditions
        /// written here bind every DpIo deserializer through the Code Contracts rewriter.
        /// </summary>
        DpIoSession IDpIoActionDeserializer.Deserialize(ISolnotiaActionData action)
        {
            // Placeholder return required by the compiler; it does not mean implementations may
            // return null.
            return default(DpIoSession);
        }
    }

    /// <summary>
    /// Interface for <see cref="IDpIoActionDeserializer" />.
    /// </summary>
    [ContractClass(typeof(IDpIoActionDeserializerContract))]
    public interface IDpIoActionDeserializer : IDependency
    {
        /// <summary>
        /// Deserialize a DpIo session from the action data
        /// </summary>
        /// <param name="action">the action data</param>
        /// <returns>a deserialized DpIo session</returns>
        DpIoSession Deserialize(ISolnotiaActionData action);
    }
}
