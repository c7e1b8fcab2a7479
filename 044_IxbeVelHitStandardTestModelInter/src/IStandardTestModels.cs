using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.StandardTestModel.Interface
{
    /// <summary>
    /// Read side of one ear's HIT standard test set; the properties read the current data set.
    /// </summary>
    public interface IStandardTestReadModel<TModelId> : IReadModel<TModelId, DateTime, StandardTestSet>
        where TModelId : AggregateId
    {
        AttackReleaseMeasurement AttackReleaseMeasurement { get; }
        Battery Battery { get; }
        CouplerType CouplerType { get; }
        CurrentComptionMeasurement CurrentComptionMeasurement { get; }
        int DirectionalityAdaptationTime { get; }
        DistortionMeasurement DistortionMeasurement { get; }
        double EquivalentInputNoise { get; }
        HearingInstrumentData HearingInstrumentData { get; }
        string HitBoxCouplerMicSerialNumber { get; }
        string HitBoxSerialNumber { get; }
        IEnumerable<StandardSweepMeasurement> MeasurementCurves { get; }
        double ReferenceTestGain { get; }
        MeasurementPoint TeleCoilMasl { get; }
        TestStandard TestStandard { get; }
    }

    /// <summary>
    /// Command side of one ear's HIT standard test set.
    /// </summary>
    public interface IStandardTestCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IStandardTestReadModel<TModelId>, StandardTestSet>
        where TModelId : AggregateId
    {
    }

    /// <summary>
    /// The standard test sets of one ear, one read and command model per set.
    /// </summary>
    public interface IStandardTestRepository<TModelId> : IModelRepository<TModelId, DateTime, IStandardTestCmdModel<TModelId>, IStandardTestReadModel<TModelId>>, IGlobalSingletonDependency
        where TModelId : AggregateId
    {
    }
}
