using IxbeVel.Immittance.Interface;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Reporting.YRecorder
{
    /// <summary>
    /// One Y recorder (monitoring) test in the report table: its curve graph, the ear shown, the
    /// admittance unit text and the test's duration (seconds, the last curve point's time).
    /// </summary>
    public class YRecorderTableItem : ViewModelBase
    {
        public YRecorderGraphVM Graph
        {
            get { return GetValue<YRecorderGraphVM>("Graph"); }
            set { SetValue("Graph", value); }
        }

        public Ear YRecorderEar
        {
            get { return GetValue<Ear>("YRecorderEar"); }
            set { SetValue("YRecorderEar", value); }
        }

        public string AdmittanceUnit
        {
            get { return GetValue<string>("AdmittanceUnit"); }
            set { SetValue("AdmittanceUnit", value); }
        }

        public double TestDuration
        {
            get { return GetValue<double>("TestDuration"); }
            set { SetValue("TestDuration", value); }
        }

        public bool IsHeaderVisible
        {
            get { return GetValue<bool>("IsHeaderVisible"); }
            set { SetValue("IsHeaderVisible", value); }
        }
    }

    /// <summary>
    /// The graph of one Y recorder test (deflection over time); the report sets its width.
    /// </summary>
    public class YRecorderGraphVM : XYGraphVMBase
    {
        public YRecorderGraphVM() : base("YRecorderGraphVM")
        {
        }

        public double Width
        {
            get { return GetValue<double>("Width"); }
            set { SetValue("Width", value); }
        }
    }
}
