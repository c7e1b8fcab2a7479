using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;

namespace IxbeVel.Hit.HitPresentation.DataFields
{
    /// <summary>
    /// The data field showing when a HIT test was measured.
    /// </summary>
    public interface IMeasurementDateTimeDataField : IDataFieldValue, IDependency
    {
    }
}
