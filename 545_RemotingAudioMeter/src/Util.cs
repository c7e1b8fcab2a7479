/*
 * A singleton helper that walks an exception and up to ten nested inner exceptions, passing each
 * indented text line to WrOut, and that finds the ZalriVio install directory from a registry
 * value. It reads that directory only once and caches it.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.IO;

namespace RemotingAudioMeter
{
	public class Util
	{
		static readonly Util instance = new Util();
		
		/// <summary>
		/// An explicit static constructor makes the field above initialize on first use of the type
		/// instead of at any earlier point the runtime picks.
		/// </summary>
		static Util ()
        {
        }
		private string zalriVioInstallDir = null;

		Util ()
		{
		}

		public static Util Instance
		{
			get
			{
				return instance;
			}
		}

		public void TraceException(Exception e)
		{
			TraceException (e, 0);
		}
		private void TraceException(Exception e, int number)
		{
			try
			{
				Assembly thisAssembly = Assembly.GetCallingAssembly();
				
				WrOut ((number > 0 ? "Inner" : string.Empty) + "Exception dump #" + number.ToString() + ": " + e.GetType().FullName + ": " + thisAssembly.GetName(), number);
				if (!string.IsNullOrEmpty(e.Message)) WrOut("Message: " + e.Message + ": " + thisAssembly.GetName(), number);
				if (!string.IsNullOrEmpty(e.Source)) WrOut("Source: " + e.Source + ": " + thisAssembly.GetName(), number);
				if (e.TargetSite != null) WrOut("TargetSite: " + e.TargetSite.Name + ": " + thisAssembly.GetName(), number);
				if (!string.IsNullOrEmpty(e.StackTrace)) WrOut("StackTrace: " + e.StackTrace + ": " + thisAssembly.GetName(), number);

				// The outer exception has number 0 and the inner ones 1 to 10, so the recursion
				// stops after ten levels; the equality test stops an exception that is its own
				// inner exception.
				if (e.InnerException != null && e != e.InnerException && number < 10)
				{
					TraceException (e.InnerException, ++number);
				}
			}
			catch
			{
			}		
		}
		private void WrOut(string text, int indent)
		{
			// Pads to indent*4 extra characters, so indent 2 puts 8 spaces before the text.
			string output = text.PadLeft(indent*4+text.Length);
		}

		public string ZalriVioInstallDir
		{
			get
			{
				if (zalriVioInstallDir == null)
				{
					string path;
					string valueName;
					string retval = "";

					path = @"HKEY_CLASSES_ROOT\OTO4OMS2.Document\protocol\StdFileEditing\server";
					// An empty value name reads the key's default value. If the key is missing,
					// GetValue returns null, GetDirectoryName returns null, and the cache stays
					// null, so the lookup repeats on the next call.
					valueName = (string)Registry.GetValue(path, "", retval);
					zalriVioInstallDir = Path.GetDirectoryName(valueName);
				}
				return zalriVioInstallDir;
			}
		}

	}
}
