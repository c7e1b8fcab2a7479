/*
 * Declares a dependency-registered service that turns a Solnotia action record into a
 * TAudioSession, plus an abstract implementation whose only body returns a default value.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.Audiogram.Aud200_12XML;

namespace IxbeVel.Audiometry.ActionDeserializer.Interface
{
    public interface IAudiometryActionDeserializer : IDependency
    {
        TAudioSession Deserialize(ISolnotiaActionData action);
    }

    /// <summary>
    /// Excluded from coverage, it carries no parsing logic; its explicit Deserialize returns
    /// default(TAudioSession).
    /// </summary>
    [ExcludeFromCodeCoverage]
    abstract class IAudiometryActionDeserializerContract : IAudiometryActionDeserializer
    {
        TAudioSession IAudiometryActionDeserializer.Deserialize(ISolnotiaActionData action)
        {
            return default(TAudioSession);
        }
    }
}
