/*
 * Process-wide trace singleton built on TraceBase, whose log goes to a fixed folder under the
 * common application data directory. The log file name comes from LogManager, based on the process
 * name, unless CustomLogFile is set before Instance is first used. CreateSilentInstance instead
 * creates the trace with no log file name.
 */
using System;
using System.IO;

using Microsoft.Win32;
using System.Security.Principal;
using System.Windows.Forms;
using System.Diagnostics;


namespace BriteMex.Diagnostics
{
   public sealed class OdsTrace : TraceBase
   {
      /// <summary>
      /// Resolved once, when the type initializes, from the current process name.
      /// </summary>
      private static readonly string logFile = GetLogFile();

      private static OdsTrace trace;

      private static string GetLogFile()
      {
         var proccess = Process.GetCurrentProcess();

         return LogManager.ResolveLogName(proccess.ProcessName);
      }

      private static readonly string jalvetroLogPath = Path.Combine("Jaltatec", "log");
      private static readonly string PathPrefix =
              Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      /// <summary>
      /// Depends on the two fields above, which initialize first because they are declared earlier.
      /// </summary>
      private static readonly string DefaultLocalPrivatePath = Path.Combine(PathPrefix, jalvetroLogPath);

      private static string customLogFile = null;
      /// <summary>
      /// Read only when Instance first creates the trace; changing it afterwards does not affect
      /// the existing instance.
      /// </summary>
      public static string CustomLogFile
      {
         get { return customLogFile; }
         set { customLogFile = value; }
      }
      public static string LogFileName
      {
         get
         {
            return Instance.LogFile;
         }
      }
      public static string LogFileFolder
      {
         // Directory of the active log file; reading it creates the instance if none exists yet.
         get { return Path.GetDirectoryName(LogFileName); }
      }

      /// <summary>
      /// Private, so instances come only from Instance or CreateSilentInstance. Passes the process
      /// name and the two size values to the base.
      /// </summary>
      private OdsTrace(string workPath, string logFile)
          : base(
              workPath,
              logFile,
              Process.GetCurrentProcess().ProcessName,
              4000000/*4MB*/,
              2000000/*2MB*/)
      {
      }

      public static bool CreateSilentInstance()
      {
         // Returns false and keeps the existing trace when one already exists; otherwise the
         // silent trace is created with a null log file name.
         if (trace != null)
            return false;

         trace = new OdsTrace(DefaultLocalPrivatePath, null);
         return true;
      }

      private static object mutex = new object();

      public static OdsTrace Instance
      {
         get
         {
            // The lock makes the first creation happen once even when several threads ask at the
            // same time; a blank custom name falls back to the resolved default.
            lock (mutex)
            {
               if (trace == null)
               {
                  trace = new OdsTrace(
                                   DefaultLocalPrivatePath,
                                   string.IsNullOrWhiteSpace(customLogFile) ? logFile : customLogFile);
               }

            }
            return trace;
         }
      }
   }
}
