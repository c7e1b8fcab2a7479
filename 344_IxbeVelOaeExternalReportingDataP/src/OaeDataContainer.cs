/*
 * Holds one OAE result keyed by a DateTime id: a curve container, a probe-fit response, or both,
 * plus the action group used to pair them. The storage supplier builds measurement-only and
 * probe-fit-only instances as actions arrive, and combined instances from matched pairs.
 */
using System;
using NorsaVel.DataStorage.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

public class OaeDataContainer<TSourceDataType> : ISuppliedData<DateTime> where TSourceDataType : class, ICurve, new()
{
    /// <summary>
    /// Measurement-only form, where ProbefitContent stays null. As in every constructor,
    /// DateOfMeasurement is copied from dataId.
    /// </summary>
    public OaeDataContainer(
        CurveContainer<TSourceDataType> measurementContent,
        DateTime dataId,
        DateTime actionGroup)
    {
        MeasurementContent = measurementContent;
        DataId = dataId;
        DateOfMeasurement = dataId;
        ActionGroup = actionGroup;
    }

    /// <summary>
    /// Combined form. The supplier passes a null probefitContent when no probe-fit shares the
    /// action group.
    /// </summary>
    public OaeDataContainer(
        CurveContainer<TSourceDataType> measurementContent,
        MeatalResponseData probefitContent,
        DateTime dataId,
        DateTime actionGroup)
    {
        MeasurementContent = measurementContent;
        ProbefitContent = probefitContent;
        DataId = dataId;
        DateOfMeasurement = dataId;
        ActionGroup = actionGroup;
    }

    /// <summary>
    /// Probe-fit-only form, where MeasurementContent stays null.
    /// </summary>
    public OaeDataContainer(
        MeatalResponseData probefitContent,
        DateTime dataId,
        DateTime actionGroup)
    {
        ProbefitContent = probefitContent;
        DataId = dataId;
        DateOfMeasurement = dataId;
        ActionGroup = actionGroup;
    }

    public CurveContainer<TSourceDataType> MeasurementContent { get; private set; }
    public MeatalResponseData ProbefitContent { get; private set; }
    public ActionId ActionId { get; private set; }
    /// <summary>
    /// Key the supplier uses to replace an earlier entry that has the same timestamp.
    /// </summary>
    public DateTime DataId { get; private set; }
    public DateTime ActionGroup { get; private set; }
    public DateTime DateOfMeasurement { get; private set; }
}
