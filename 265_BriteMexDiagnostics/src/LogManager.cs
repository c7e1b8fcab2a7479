using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BriteMex.Diagnostics
{
  public static class LogManager
  {
    // Contains Log name (value) for each process name (key) not named mainLog.
    static Dictionary<string, string> logDictionary = new Dictionary<string, string>
    {
      {"BriteMex.Plugin.Oae.Data.ServiceContainer", "ZalriVio_OAE_Data_Service_Log.OTOlog"},
      {"BriteMex.Plugin.Oae.Logic.ServiceContainer", "ZalriVio_OAE_Logic_Service_Log.OTOlog"},
      {"OTOdocs", "OTOdocs_Log.OTOlog"},
      {"ProcessInvocation86", "ZalriVio_NUnit_Log.OTOlog"}
    };
    // The log to be usid by processes (and their child processes) not named by logDictionary.
    static string mainLog = "ZalriVio_Main_Log.OTOlog";
    static readonly string resetTriggerFileExtension = ".Reset";

    // Enumerable of all managed log names.
    public static List<string> LogNames
    { get
      {
        List<string> return_ = logDictionary.Values.ToList();
        // The main log always comes first, followed by the dictionary logs in enumeration order; a
        // new list is built on each call.
        return_.Insert(0, mainLog);
        return return_;
      }
    }

    public static string DefaultZipFileName { get { return "ZalriVio Log.Zip" ; } }
    public static string DefaultLogExtension { get { return ".OTOlog"; } }

    // Log User wants processes named by key to log in logs named by value.
    public static Dictionary<string, string> LogDictionary { get { return logDictionary; } }
    
    // Truncates (resets) all managed Logs.
    public static void TruncateLogs(string logPath)
    {
      foreach (string logName in LogNames)
      {
        TruncateLog(Path.Combine(logPath, logName));
      }
    }

    // Returns the log name given a process name.
    public static string ResolveLogName(string processName)
    {
      string logName;
      // Any process not listed, including one differing only in case, falls back to the main log.
      return logDictionary.TryGetValue(processName, out logName) ? logName : mainLog;
    }

    // Truncates (resets) a managed Log named logFileName;
    public static void TruncateLog(string logFileName)
    {
      // A reset is only requested here: a marker file named after the log plus ".Reset" is left
      // for the writer to find through TruncateRequested; the log itself is untouched.
      string triggerFileName = logFileName + resetTriggerFileExtension;
      // An existing marker already stands for a pending request, so asking twice leaves one
      // marker.
      if (!File.Exists(triggerFileName))
      {
        try { File.Create(triggerFileName).Dispose(); } catch { } // Assume a Log exception occurred
      }
    }

    // Checks and, if it's been requested, consumes a log Reset event.
    public static bool TruncateRequested(string name)
    {
      // Reports true whenever the marker exists, even if the delete fails, so a marker that cannot
      // be deleted makes every later check report a request again.
      string triggerFileName = name + resetTriggerFileExtension;
      if (File.Exists(triggerFileName))
      {
        try { File.Delete(triggerFileName); } catch { } // Assume being or ready to be "deleted"
        return true;
      }
      return false;
    }
  }
}
