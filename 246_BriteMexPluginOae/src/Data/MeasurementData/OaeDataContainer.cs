/*
 * Serializable wrapper that pairs an untyped Content with its MeasurementId. The KnownType
 * attributes let the serializer send Content as CurveContainer<DpCurve>, DpCurve,
 * CurveContainer<TeSeOaeData> or TeSeOaeData.
 */
using System.Runtime.Serialization;

using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    [KnownType(typeof(CurveContainer<DpCurve>))]
    [KnownType(typeof(DpCurve))]
    [KnownType(typeof(CurveContainer<TeSeOaeData>))]
    [KnownType(typeof(TeSeOaeData))]
    public class OaeDataContainer
    {
        public OaeDataContainer()
        {}

        public OaeDataContainer(object content, MeasurementId measurementId)
        {
            Content = content;
            MeasurementId = measurementId;
        }

        public object Content { get; set; }
        public MeasurementId MeasurementId { get; set; }
    }
}
