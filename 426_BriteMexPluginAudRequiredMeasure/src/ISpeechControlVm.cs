/*
 * Control view model contract that loads speech requirements through Populate and hands them back
 * through GetRequirements, as Ac and Sf test lists, each with a met flag.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    public interface ISpeechControlVm : ISingletonInScopeDependency {
        void Populate (ISpeechDataRequirementsDto requirements);
        ISpeechDataRequirementsDto GetRequirements ();
    }

    public interface ISpeechDataRequirementsDto : ICompositionDependency {
        List<SpeechTestPoint> RequiredAcTests { get; set; }
        bool AcRequirementsMet { get; set; }
        List<SpeechTestPoint> RequiredSfTests { get; set; }
        bool SfRequirementsMet { get; set; }
    }
}
