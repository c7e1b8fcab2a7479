/*
 * Event raised when a reflex curve starts, holding the aggregate id, the test base data and the
 * measurement conditions.
 */
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public sealed class ReflexCurveInitiatedEvent
    {
        public ReflexCurveInitiatedEvent(AggregateId id, TestBaseData basedata, IReflexMeasCond reflexMeasCond)
        {
            Id = id;
            BaseData = basedata;
            ReflexMeasCond = reflexMeasCond;
        }

        public TestBaseData BaseData { get; private set; }
        public AggregateId Id { get; private set; }
        public IReflexMeasCond ReflexMeasCond { get; private set; }

        /// <summary>
        /// Ear and ReflexType read through to BaseData and ReflexMeasCond on each access, so a null
        /// passed at construction surfaces as a NullReferenceException here.
        /// </summary>
        public Ear Ear
        {
            get { return BaseData.Ear; }
        }

        public ReflexType ReflexType
        {
            get { return ReflexMeasCond.ReflexType; }
        }
    }
}
