/*
 * Declares the requirements holder, a settable list of PmmTest entries marked with
 * ISingletonInScopeDependency.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface
{
    public interface IPmmDataRequirements : ISingletonInScopeDependency
    {
        List<PmmTest> RequiredTests { get; set; }
    }
}
