using System;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// The tone audiogram a Pmm test refers to, found by the audiogram's date.
    /// </summary>
    public interface IReferencedAudiogramSupplier : IGlobalSingletonDependency
    {
        Tone GetReferencedAudiogram(DateTime? audiogramDataId);

        ToneId GetReferencedModelId(DateTime? audiogramDataId);
    }

    /// <summary>
    /// The tinnitus test of the session a Pmm test refers to.
    /// </summary>
    public interface ITinnitusSupplier : IGlobalSingletonDependency
    {
        TinnitusTest GetTinnitus(DateTime? referenceAudiogramIdentifier);
    }
}
