/*
 * Carries the four tone frequency sets and their requirements-met flags between callers and
 * ToneControlVm: GetRequirements fills it, and Populate reads it.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    /// <summary>
    /// This is returned from the IToneControlVm.
    /// </summary>
    [RegisterType(typeof(IToneDataRequirementsDto))]
    public class ToneDataRequirementsDto : IToneDataRequirementsDto, ICompositionDependency
    {
        /// <summary>
        /// Any list may be null, and Populate then keeps its current set and flag for that kind
        /// instead of clearing them.
        /// </summary>
        public List<FrequencyPoint> RequiredAcFrequencies { get; set; }
        public bool AcRequirementsMet { get; set; }
        public List<FrequencyPoint> RequiredBcFrequencies { get; set; }
        public bool BcRequirementsMet { get; set; }
        public List<FrequencyPoint> RequiredMclFrequencies { get; set; }
        public bool MclRequirementsMet { get; set; }
        public List<FrequencyPoint> RequiredUclFrequencies { get; set; }
        public bool UclRequirementsMet { get; set; }
    }
}
