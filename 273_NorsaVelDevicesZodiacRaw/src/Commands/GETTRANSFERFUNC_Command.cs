/*
 * Reads six reply arguments and pairs them into three complex values through FwConvert.ToComplex:
 * entries 1 and 2 give Probe, 3 and 4 give System, and 5 and 6 give Admittance.
 */
using System.Numerics;

namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class GETTRANSFERFUNC_Command : ArgsReplyCommand
    {
        public GETTRANSFERFUNC_Command()
            : base("GETTRANSFERFUNC", "GETTRANSFERFUNC", 6, 2000)
        {
        }

        public Complex Probe { get; private set; }
        public Complex System { get; private set; }
        public Complex Admittance { get; private set; }

        public override void InterpretArgs()
        {
            Probe = FwConvert.ToComplex(Args[1], Args[2]);
            System = FwConvert.ToComplex(Args[3], Args[4]);
            Admittance = FwConvert.ToComplex(Args[5], Args[6]);
        }
    }
}
