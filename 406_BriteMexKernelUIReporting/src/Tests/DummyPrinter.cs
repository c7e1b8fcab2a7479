/*
 * Helpers that manage Windows printers through WMI for printing tests. DummyPrinterBasic reads the
 * installed printers once, finds the default printer or the one on the dummy port, and can add
 * that port through winspool and create a printer on it. DummyPrinter builds on this.
 * SetupDummyPrinter remembers the current default printer, then either creates the dummy printer
 * or makes an existing one the default. TearDownDummyPrinter puts the remembered default back and
 * can delete the dummy printer. Setup must run before teardown.
 */
using System;
using System.Management;
using ROOT.CIMV2;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BriteMex.Kernel.UI.Reporting.Tests
{
	class DummyPrinterBasic
	{
		/// <summary>
		/// Filled once in the constructor, so printers created later are not seen by the Find
		/// methods or SetDefaultPrinter.
		/// </summary>
		private Printer.PrinterCollection col;
		private const string DummyPort = "nul";
		/// <summary>
		/// Distinct bit flags, so adding them gives the same result as OR-ing them.
		/// </summary>
		public const int PORT_TYPE_WRITE = 1, PORT_TYPE_READ = 2, PORT_TYPE_REDIRECTED = 4, PORT_TYPE_NET_ATTACHED = 8;

		/// <summary>
		/// Layout passed to AddPortEx as a level-2 port description.
		/// </summary>
		public struct PORT_INFO_2 {
				public string pPortName;
				public string pMonitorName;
				public string pDescription;
				public Int32 fPortType;
				public Int32 Reserved;

		}

		/// <summary>
		/// Returns zero on failure; SetLastError lets the caller read the Win32 error code
		/// afterwards.
		/// </summary>
		[DllImport("winspool.drv", EntryPoint = "AddPortExA", ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public static extern int AddPortEx(string pName, int pLevel, ref PORT_INFO_2 buffer, string pMonitorName);

		public DummyPrinterBasic() {
			col = Printer.GetInstances();
		}
		public Printer FindDefaultPrinter() {
			foreach (Printer p in col) {
				if (p.Default == true) {
					return p;
				}
			}
			return null;
		}
		/// <summary>
		/// Needs a default printer to exist, because FindDefaultPrinter returns null when none is
		/// marked default.
		/// </summary>
		public String FindDefaultPrinterName() {
			return FindDefaultPrinter().Name;
		}

		public Printer FindDummyPrinter() {
			foreach (Printer p in col) {
				if (p.PortName == DummyPort) {
					return p;
				}
			}
			return null;
		}
		/// <summary>
		/// Needs a printer on the dummy port to already be in the collection read at construction.
		/// </summary>
		public String FindDummyPrinterName() {
			return FindDummyPrinter().Name;
		}

		/// <summary>
		/// Adds the port first so the new printer has a port to bind to.
		/// </summary>
		public Printer CreatePrinter(String name) {
			CreatePort(DummyPort);
			Printer p = Printer.CreateInstance();
			p.LateBoundObject["DeviceID"] = name;
			p.LateBoundObject["DriverName"] = "HP LaserJet 4050 Series PCL6";
			p.LateBoundObject["PortName"] = DummyPort;
			p.LateBoundObject["Shared"] = false;
			p.LateBoundObject["Default"] = true;
			
			PutOptions options = new PutOptions();
			// UpdateOrCreate makes the commit create a new WMI printer instance or overwrite one
			// with the same DeviceID.
			options.Type = PutType.UpdateOrCreate;
			p.CommitObject(options);

			p.SetDefaultPrinter();
			p.Comment = "Dummy printer used for unit test. Can be deleted";

			return p;
		}

		public void CreatePort(String name) {
			PORT_INFO_2 pi;
			pi = new PORT_INFO_2();
			pi.pPortName = DummyPort;
			pi.pMonitorName = "Local Port";
			// WRITE + READ gives 3, a port that can be both written and read.
			pi.fPortType = PORT_TYPE_WRITE + PORT_TYPE_READ;
			// A zero return is a failure, and it is rethrown with the recorded Win32 error code.
			if (AddPortEx(null, 1, ref pi, "Local Port") == 0) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
		}
		public void SetDefaultPrinter(String newDefaultPrinter) {
			Printer defaultPrinter = null;

			// A null or empty name, or a name not found in the collection, leaves the default
			// printer unchanged.
			if (!String.IsNullOrEmpty(newDefaultPrinter)) {
				foreach (Printer p in col) {
					if (newDefaultPrinter == p.Name) {
						defaultPrinter = p;
						break;
					}
				}
				if (defaultPrinter != null) {
					defaultPrinter.SetDefaultPrinter();
				}
			}
		}
		public void DeletePrinter(String dummyName) {
			Printer printer = new Printer(dummyName);
			if (printer != null) {
				printer.Delete();
			}
		}
	}
	class DummyPrinter : DummyPrinterBasic {
		private Printer oldDefaultPrinter, dummyPrinter;
		private String dummyPrinterName = "Dummy1";


		public void SetupDummyPrinter() {
			// Recorded before anything changes so teardown can restore it. If there is no default
			// printer it stays null, and teardown then cannot restore it.
			oldDefaultPrinter = FindDefaultPrinter();
			if ((dummyPrinter = FindDummyPrinter()) == null) {
				dummyPrinter = CreatePrinter(dummyPrinterName);
			} else {
				dummyPrinter.SetDefaultPrinter();
			}
		}

		/// <summary>
		/// Relies on SetupDummyPrinter having set both fields.
		/// </summary>
		public void TearDownDummyPrinter(bool deleteDummyPrinter) {
			oldDefaultPrinter.SetDefaultPrinter();
			if (deleteDummyPrinter) {
				dummyPrinter.Delete();
			}
		}
		public void TearDownDummyPrinter() {
			TearDownDummyPrinter(false);
		}
	}
}
