/*
 * Fixes the generic model controller to tymp types, using DateTime as data id and a TympTest list
 * as data item, and adds a sequence flag.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using System;
using System.Collections.Generic;

namespace IxbeVel.Immittance.DataController.Interface.Tymp
{
    public interface ITympController : IModelController<ITympTest, TympId, ITympReadModel, DateTime, List<TympTest>>, IGlobalSingletonDependency
    {
        void SetMeasurementInfo(bool isSequence);
    }
}
