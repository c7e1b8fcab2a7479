/*
 * Names three transducer keys, implicitly numbered 0, 1 and 2 in declared order.
 */
namespace IxbeVel.Immittance.Zodiac.Handlers
{
    internal enum ReflexTransducerKey
    {
        QuickCheckIpsi,
        DiagnosticIpsi,
        Contra
    }
}
