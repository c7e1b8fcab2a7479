/*
 * Plain mutable holder for speech requirements, registered as ISpeechDataRequirementsDto: the AC
 * and SF test lists with a met flag for each. Lists are stored as given, not copied.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    [RegisterType(typeof(ISpeechDataRequirementsDto))]
    public class SpeechDataRequirementsDto : ISpeechDataRequirementsDto, ICompositionDependency
    {
        public List<SpeechTestPoint> RequiredAcTests { get; set; }
        public bool AcRequirementsMet { get; set; }
        public List<SpeechTestPoint> RequiredSfTests { get; set; }
        public bool SfRequirementsMet { get; set; }
    }
}
