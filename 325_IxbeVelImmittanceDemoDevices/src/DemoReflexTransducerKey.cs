/*
 * Three internal enum keys, valued 0, 1 and 2 by declaration order.
 */
namespace IxbeVel.Immittance.DemoDevices
{
    internal enum DemoReflexTransducerKey
    {
        QuickCheckIpsi, 
        DiagnosticIpsi, 
        Contra
    }
}
