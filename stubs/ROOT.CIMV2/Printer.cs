// Stand-in for the strongly typed WMI class ROOT.CIMV2.Printer: Win32_Printer instances through System.Management.
namespace ROOT.CIMV2
{
    using System.Collections;
    using System.Management;

    public class Printer
    {
        private const string ClassName = "Win32_Printer";
        private static readonly ManagementScope Scope = new ManagementScope(@"root\CIMV2");

        private Printer(ManagementObject managementObject)
        {
            LateBoundObject = managementObject;
        }

        /// <summary>The printer with the given DeviceID.</summary>
        public Printer(string deviceID)
            : this(new ManagementObject(Scope, new ManagementPath(ClassName + ".DeviceID=\"" + deviceID.Replace("\\", "\\\\") + "\""), null))
        {
        }

        public ManagementBaseObject LateBoundObject { get; private set; }

        public string Name
        {
            get { return (string)LateBoundObject["Name"]; }
        }

        public string PortName
        {
            get { return (string)LateBoundObject["PortName"]; }
        }

        public bool Default
        {
            get { return (bool)(LateBoundObject["Default"] ?? false); }
        }

        public string Comment
        {
            get { return (string)LateBoundObject["Comment"]; }
            // Always writes the instance back with Put, whereas the generated WMI class does so
            // only while its AutoCommit is on; this stub has no AutoCommit.
            set
            {
                LateBoundObject["Comment"] = value;
                ((ManagementObject)LateBoundObject).Put();
            }
        }

        public static PrinterCollection GetInstances()
        {
            return new PrinterCollection(new ManagementClass(Scope, new ManagementPath(ClassName), null).GetInstances());
        }

        public static Printer CreateInstance()
        {
            return new Printer(new ManagementClass(Scope, new ManagementPath(ClassName), null).CreateInstance());
        }

        public void CommitObject(PutOptions options)
        {
            ((ManagementObject)LateBoundObject).Put(options);
        }

        public uint SetDefaultPrinter()
        {
            return (uint)((ManagementObject)LateBoundObject).InvokeMethod("SetDefaultPrinter", null);
        }

        public void Delete()
        {
            ((ManagementObject)LateBoundObject).Delete();
        }

        public class PrinterCollection : IEnumerable
        {
            private readonly ManagementObjectCollection objects;

            internal PrinterCollection(ManagementObjectCollection objects)
            {
                this.objects = objects;
            }

            public IEnumerator GetEnumerator()
            {
                foreach (ManagementObject managementObject in objects)
                    yield return new Printer(managementObject);
            }
        }
    }
}
