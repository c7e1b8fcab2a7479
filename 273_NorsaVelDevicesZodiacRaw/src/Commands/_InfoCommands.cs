using System;

namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    /// <summary>
    /// What Connect asks as soon as the port is open: the firmware version. (The read-back
    /// commands below repeat in their replies the fields their setting commands write.)
    /// </summary>
    public class ConnectCommands
    {
        public ConnectCommands()
        {
            EVER = new EVER_Command();
            List = new ICommand[] { EVER };
        }

        public EVER_Command EVER { get; private set; }

        public ICommand[] List { get; private set; }
    }

    /// <summary>
    /// "CAPABILITIES "serialnumber" keyboard;".
    /// </summary>
    public class ECAPABILITIES_Command : ArgsReplyCommand
    {
        public ECAPABILITIES_Command() : base("ECAPABILITIES", "CAPABILITIES", 2)
        {
        }

        public string SerialNumber { get; private set; }
        public string Keyboard { get; private set; }

        public override void InterpretArgs()
        {
            SerialNumber = Args[1];
            Keyboard = Args[2];
        }
    }

    /// <summary>
    /// "MAINUNITCAPABILITIES instrumenttype;".
    /// </summary>
    public class EMAINUNITCAPABILITIES : ArgsReplyCommand
    {
        public EMAINUNITCAPABILITIES() : base("EMAINUNITCAPABILITIES", "MAINUNITCAPABILITIES", 1)
        {
        }

        public int InstrumentType { get; private set; }

        public override void InterpretArgs()
        {
            InstrumentType = Args[1].ToInt();
        }
    }

    /// <summary>
    /// "MAINID productiondate;".
    /// </summary>
    public class EMAINID_Command : ArgsReplyCommand
    {
        public EMAINID_Command() : base("EMAINID", "MAINID", 1)
        {
        }

        public DateTime ProductionDate { get; private set; }

        public override void InterpretArgs()
        {
            ProductionDate = FwConvert.ToDateTime(Args[1]);
        }
    }

    /// <summary>
    /// "MAINUNITHWPRESSURECAL p1..p5 adc1..adc5 "operator" date;", as MAINUNITHWPRESSURECAL writes it.
    /// </summary>
    public class EMAINUNITHWPRESSURECAL_Command : ArgsReplyCommand
    {
        public EMAINUNITHWPRESSURECAL_Command() : base("EMAINUNITHWPRESSURECAL", "MAINUNITHWPRESSURECAL", 12)
        {
        }

        public string OperatorId { get; private set; }
        public DateTime Date { get; private set; }

        public override void InterpretArgs()
        {
            OperatorId = Args[11];
            Date = FwConvert.ToDateTime(Args[12]);
        }
    }

    /// <summary>
    /// "MAINUNITHWADCCAL adc1 adc2;", the pressure ADC readings of the two probe ports at 0 daPa.
    /// </summary>
    public class EMAINUNITHWADCCAL_Command : ArgsReplyCommand
    {
        public EMAINUNITHWADCCAL_Command() : base("EMAINUNITHWADCCAL", "MAINUNITHWADCCAL", 2)
        {
        }

        public double ADC1 { get; private set; }
        public double ADC2 { get; private set; }

        public override void InterpretArgs()
        {
            ADC1 = Args[1].ToDouble();
            ADC2 = Args[2].ToDouble();
        }
    }

    /// <summary>
    /// "CONNECTEDPROBES probetype connected port contraconnected;".
    /// </summary>
    public class ECONNECTEDPROBES_Command : ArgsReplyCommand
    {
        public ECONNECTEDPROBES_Command(int probeType) : base(new[] { "ECONNECTEDPROBES", probeType.ToString() }, "CONNECTEDPROBES", 4)
        {
        }

        public bool Connected { get; private set; }
        public int Port { get; private set; }
        public bool ContraConnected { get; private set; }

        public override void InterpretArgs()
        {
            Connected = Args[2].ToBool();
            Port = Args[3].ToInt();
            ContraConnected = Args[4].ToBool();
        }
    }

    /// <summary>
    /// "PROBEID probetype "serialnumber" productiondate hardwareversion contraphonetype;"
    /// (probe type 2 is the contra phone).
    /// </summary>
    public class EPROBEID_Command : ArgsReplyCommand
    {
        public EPROBEID_Command(int probeType) : base(new[] { "EPROBEID", probeType.ToString() }, "PROBEID", 5)
        {
        }

        public string SerialNumber { get; private set; }
        public DateTime ProductionDate { get; private set; }
        public int HardwareVersion { get; private set; }
        public int ContraPhoneType { get; private set; }

        public override void InterpretArgs()
        {
            SerialNumber = Args[2];
            ProductionDate = FwConvert.ToDateTime(Args[3]);
            HardwareVersion = Args[4].ToInt();
            ContraPhoneType = Args[5].ToInt();
        }
    }

    /// <summary>
    /// "PROBECALIB probetype "operator" date;", as PROBEINFO writes it.
    /// </summary>
    public class EPROBECALIB_Command : ArgsReplyCommand
    {
        public EPROBECALIB_Command(int probeType) : base(new[] { "EPROBECALIB", probeType.ToString() }, "PROBECALIB", 3)
        {
        }

        public string Operator { get; private set; }
        public DateTime Date { get; private set; }

        public override void InterpretArgs()
        {
            Operator = Args[2];
            Date = FwConvert.ToDateTime(Args[3]);
        }
    }

    /// <summary>
    /// "PROBECALNORM probetype standard;", as PROBECALNORM writes it.
    /// </summary>
    public class EPROBECALNORM_Command : ArgsReplyCommand
    {
        public EPROBECALNORM_Command(int probeType) : base(new[] { "EPROBECALNORM", probeType.ToString() }, "PROBECALNORM", 2)
        {
        }

        public int Standard { get; private set; }

        public override void InterpretArgs()
        {
            Standard = Args[2].ToInt();
        }
    }

    /// <summary>
    /// "ADMITTANCECALDATE probetype date;", as ADMITTANCECALDATE writes it.
    /// </summary>
    public class EADMITTANCECALDATE_Command : ArgsReplyCommand
    {
        public EADMITTANCECALDATE_Command(int probeType) : base(new[] { "EADMITTANCECALDATE", probeType.ToString() }, "ADMITTANCECALDATE", 2)
        {
        }

        public DateTime Date { get; private set; }

        public override void InterpretArgs()
        {
            Date = FwConvert.ToDateTime(Args[2]);
        }
    }
}
