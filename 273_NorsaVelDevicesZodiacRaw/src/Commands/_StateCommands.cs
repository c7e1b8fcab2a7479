using System;

namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    /// <summary>
    /// Asks the state; the device answers "STATE n;" (0 idle, 3 firmware load, 4 calibrating, 6
    /// loader/auto start, 7 error or sleep, -1 error).
    /// </summary>
    public class ESTATE_Command : SimpleReplyCommand
    {
        public ESTATE_Command() : base("ESTATE", "STATE")
        {
        }

        public int State { get; private set; }

        public override void InterpretAnswer()
        {
            State = Answer.ToInt();
        }
    }

    /// <summary>
    /// Asks whether the device is run from the PC (black box): "BLACKBOX 0|1;".
    /// </summary>
    public class EBLACKBOX_Command : ArgsReplyCommand
    {
        public EBLACKBOX_Command() : base("EBLACKBOX", "BLACKBOX", 1)
        {
        }

        public bool Enabled { get; private set; }

        public override void InterpretArgs()
        {
            Enabled = Args[1].ToBool();
        }
    }

    public class BLACKBOX_Command : AckReplyCommand
    {
        public BLACKBOX_Command(bool enabled) : base("BLACKBOX", enabled.ToFwString())
        {
        }
    }

    public class ABORT_Command : AckReplyCommand
    {
        public ABORT_Command() : base("ABORT")
        {
        }
    }

    public class DISCONNECT_Command : AckReplyCommand
    {
        public DISCONNECT_Command() : base("DISCONNECT")
        {
        }
    }

    public class DATETIME_Command : AckReplyCommand
    {
        public DATETIME_Command(DateTime now) : base("DATETIME", now.ToFwDateString())
        {
        }
    }

    /// <summary>
    /// Makes length bytes from the DDR address come as BINDATA records.
    /// </summary>
    public class DOWNLOADDDR_Command : AckReplyCommand
    {
        public DOWNLOADDDR_Command(int length, string ddrAddress) : base("DOWNLOADDDR", length.ToFwHexString(), ddrAddress)
        {
        }
    }

    /// <summary>
    /// Puts the software capabilities (the encrypted licence) at DDR address 0.
    /// </summary>
    public class ESWCAPABILITIES_Command : AckReplyCommand
    {
        public ESWCAPABILITIES_Command() : base("ESWCAPABILITIES")
        {
        }
    }

    /// <summary>
    /// "FWCAPABILITIES "segment";", the instrument segment FWCAPABILITIES wrote.
    /// </summary>
    public class EFWCAPABILITIES_Command : ArgsReplyCommand
    {
        public EFWCAPABILITIES_Command() : base("EFWCAPABILITIES", "FWCAPABILITIES", 1)
        {
        }

        public string InstrumentSegment { get; private set; }

        public override void InterpretArgs()
        {
            InstrumentSegment = Args[1];
        }
    }

    /// <summary>
    /// "FWUPDATEMETHOD n;": 0 and 1 take the firmware upgrade as this program sends it.
    /// </summary>
    public class EFWUPDATEMETHOD_Command : ArgsReplyCommand
    {
        public EFWUPDATEMETHOD_Command() : base("EFWUPDATEMETHOD", "FWUPDATEMETHOD", 1)
        {
        }

        public int Method { get; private set; }

        public override void InterpretArgs()
        {
            Method = Args[1].ToInt();
        }
    }

    /// <summary>
    /// "CPUID revision year week lot;", the CPU's production data; CpuId is their 24-bit sum.
    /// </summary>
    public class ECPUID_Command : ArgsReplyCommand
    {
        public ECPUID_Command() : base("ECPUID", "CPUID", 4)
        {
        }

        public int CpuId { get; private set; }

        public override void InterpretArgs()
        {
            CpuId = ZodiacDeviceRaw.CpuIdInterpretedWithZalriVio480(Args[1], Args[2], Args[3], Args[4]);
        }

        /// <summary>
        /// The four values as 16 bytes, each little-endian.
        /// </summary>
        public static byte[] IntegersToByteArray(int cpuRevision, int year, int week, int lot)
        {
            var bytes = new byte[16];
            int i = 0;
            foreach (int value in new[] { cpuRevision, year, week, lot })
            {
                BitConverter.GetBytes(value).CopyTo(bytes, 4 * i++);
            }
            return bytes;
        }
    }

    /// <summary>
    /// "ERRLOG;" when no error is logged, else "ERRLOG "sourcefile" type line;".
    /// </summary>
    public class EERRLOG_Command : ArgsReplyCommand
    {
        public EERRLOG_Command() : base("EERRLOG", "ERRLOG", 0)
        {
        }

        public bool HasError { get; private set; }
        public string SourceFile { get; private set; }
        public string ErrorType { get; private set; }
        public string ErrorLine { get; private set; }

        public override void InterpretArgs()
        {
            HasError = Args.Length > 3;
            if (HasError)
            {
                SourceFile = Args[1];
                ErrorType = Args[2];
                ErrorLine = Args[3];
            }
        }
    }

    /// <summary>
    /// "CALIBPASSWORD $base64;", the 32 bytes CALIBPASSWORD wrote (UTF-8, zero padded).
    /// </summary>
    public class ECALIBPASSWORD_Command : ArgsReplyCommand
    {
        public ECALIBPASSWORD_Command() : base("ECALIBPASSWORD", "CALIBPASSWORD", 1)
        {
        }

        public string Password { get; private set; }

        public override void InterpretArgs()
        {
            Password = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(Args[1].TrimStart('$'))).TrimEnd('\0');
        }
    }
}
