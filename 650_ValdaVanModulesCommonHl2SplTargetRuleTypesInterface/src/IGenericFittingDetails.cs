using System;

namespace ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface
{
    /// <summary>
    /// The fitting details of a target rule, in the target-rule types the HL to SPL conversion takes.
    /// </summary>
    public interface IGenericFittingDetails
    {
        Transducer Transducer { get; }

        Coupler Coupler { get; }

        Earpiece Earpiece { get; }

        ReugOrientation ReugOrientation { get; }

        DateTime BirthDate { get; }
    }
}
