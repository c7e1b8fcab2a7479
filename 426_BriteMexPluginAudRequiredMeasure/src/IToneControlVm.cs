/*
 * Tone counterpart of the speech contract: Populate loads and GetRequirements returns a DTO with
 * frequency lists and met flags for Ac, Bc, Mcl and Ucl, the same four groups ToneDataRequirements
 * holds.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    public interface IToneControlVm : ISingletonInScopeDependency {
        void Populate (IToneDataRequirementsDto requirements);
        IToneDataRequirementsDto GetRequirements ();
    }

    public interface IToneDataRequirementsDto : ICompositionDependency {
        List<FrequencyPoint> RequiredAcFrequencies { get; set; }
        bool AcRequirementsMet { get; set; }
        List<FrequencyPoint> RequiredBcFrequencies { get; set; }
        bool BcRequirementsMet { get; set; }
        List<FrequencyPoint> RequiredMclFrequencies { get; set; }
        bool MclRequirementsMet { get; set; }
        List<FrequencyPoint> RequiredUclFrequencies { get; set; }
        bool UclRequirementsMet { get; set; }
    }
}
