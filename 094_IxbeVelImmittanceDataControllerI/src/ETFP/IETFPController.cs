/*
 * Declares the ETFP test controller, keyed by ETFPId and DateTime with ETFPTest lists, registered
 * as a global singleton.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.ETFP;

namespace IxbeVel.Immittance.DataController.Interface.ETFP
{
    public interface IETFPController : IModelController<IETFPTest, ETFPId, IETFPReadModel, DateTime, List<ETFPTest>>, IGlobalSingletonDependency
    {
    }
}
