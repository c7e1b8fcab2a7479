/*
 * Declares how a Solnotia action's data is turned into a VideoOtoscopy object, with an abstract
 * stub implementation excluded from coverage.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;

namespace IxbeVel.VideoOtoscopy.ActionDeserializer.Interface
{
    using VideoOtoscopy = BriteMex.Data.VideoOtoscopy_0_0XML.VideoOtoscopy;
    public interface IVideoOtoscopyActionDeserializer : IDependency
    {
        /// <summary>
        /// Suppresses analysis rule CA1720 for the identifier object.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
        VideoOtoscopy Deserialize(ISolnotiaActionData action);
    }

    [ExcludeFromCodeCoverage]
    internal abstract class IVideoOtoscopyActionDeserializerContract : IVideoOtoscopyActionDeserializer
    {
        #region IVideoOtoscopyActionDeserializer Members

        public VideoOtoscopy Deserialize(ISolnotiaActionData action)
        {
            // Ignores the argument and returns null for every input.
            return null;
        }

        #endregion
    }
}
