/*
 * Field values a report can show for immittance; measurement time is the only member.
 */
namespace IxbeVel.Immittance.Reporting.FieldValues
{
    public enum ImmittanceFieldValue
    {
        ImmittanceMeasurementTime = 0
    }
}
