/*
 * Fixes the generic model controller to reflex types, using DateTime as data id and a ReflexTest
 * list as data item, and adds a sequence flag.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using System;
using System.Collections.Generic;

namespace IxbeVel.Immittance.DataController.Interface.Reflex
{
    public interface IReflexController : IModelController<IReflexTest, ReflexId, IReflexReadModel, DateTime, List<ReflexTest>>, IGlobalSingletonDependency
    {
        void SetMeasurementInfo(bool isSequence);
    }
}
