/*
 * Container for the list of required tests; the constructor starts RequiredTests empty, so it can
 * be enumerated without a null check.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
  [RegisterType(typeof (IPmmDataRequirements))]
  public class PmmDataRequirements : IPmmDataRequirements, ISingletonInScopeDependency
  {
    public PmmDataRequirements()
    {
      RequiredTests = new List<PmmTest>();
    }

    public List<PmmTest> RequiredTests { get; set; }
  }
}
