/*
 * Writes layout findings as tab-separated lines to a new file for each run, under the common
 * application data folder in a subfolder named by the current UI language's two-letter code.
 * Instance lazily creates one shared object. Its constructor opens the file and writes a header
 * block and a column row. ReportError then appends each item whose Id has not been seen before.
 * Every write goes through WriteLineAndFLush, which takes a lock and flushes after each line.
 * Dispose closes the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace NorsaVel.MeasureControls.Shared
{
    public class LogWriter : IDisposable
    {
        /// <summary>
        /// Path to store the log with
        /// </summary>
        static string jalvetroLogPath = String.Format(@"Northwind Hearing\log\UiCheck\{0}", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);

        /// <summary>
        /// Static initializers run in source order, so the relative path above must be declared
        /// before this field that combines it with the data folder.
        /// </summary>
        static readonly string DefaultLocalPrivatePath = System.IO.Path
            .Combine(System.Environment.GetFolderPath(System.Environment
            .SpecialFolder.CommonApplicationData), jalvetroLogPath);

        private const String delimiter = "\t";
        private StreamWriter streamWriter;
        private static LogWriter logWriter = null;
        private static object mutex = new object();

        /// <summary>
        /// Thread safe property returning the instance of the object.
        /// </summary>
        public static LogWriter Instance
        {
            get
            {
                // The lock keeps two threads that race on first access from each creating a
                // writer.
                lock (mutex)
                {
                    if (logWriter == null)
                    {
                        logWriter = new LogWriter();
                    }
                    return logWriter;
                }
            }
        }

        // Object for syncing sync calls
        private object sync = new object();
 
        // Dictionary with added log items
        private Dictionary<string, LogItem> logItems = new Dictionary<string, LogItem>(); 

        /// <summary>
        /// The file name joins the language code and the local time as
        /// day.month_hour.minutes.seconds, so each run gets its own file. The false argument below
        /// overwrites an existing file instead of appending to it.
        /// </summary>
        public LogWriter()
        {
            //Get the language
            String language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            // Create log file name
            String logFileName = String.Format("{0}_{1}_Impala.log", language, DateTime.Now.ToString("dd.MM_H.mm.ss"));

            // Create log path
            string LogPath = Path.Combine(DefaultLocalPrivatePath, logFileName);
            // If creating the folder or opening the file throws, streamWriter stays null, and
            // every later write is skipped by the null check in WriteLineAndFLush.
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(LogPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                }
                // Encoding.Unicode writes UTF-16 little-endian with a byte order mark.
                streamWriter = new StreamWriter(LogPath, false, Encoding.Unicode);
            }
            catch (Exception)
            {
            }
            WriteLineAndFLush("ZalriVio control layout logger");
            AssemblyName an = Assembly.GetEntryAssembly().GetName();
            WriteLineAndFLush(String.Format("Program{0}{1}", delimiter, an.Name));
            WriteLineAndFLush(String.Format("Version{0}{1}", delimiter, an.Version.ToString()));
            WriteLineAndFLush(String.Format("Language{0}{1}", delimiter, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            // The column order here must match the field order in WriteLogItem. The "++" marks the
            // width and height columns, which hold only positive overflow.
            WriteLineAndFLush("Id" + delimiter + "ControlName" + delimiter + "ControlType" + delimiter + "ParentControlName" + delimiter + "ParentControlType" + delimiter + "Text" + delimiter + "ErrorType" + delimiter + "Width" + "++" + delimiter + "Height" + "++" + delimiter + "OverlappingControlName" + delimiter + "OverlappingControlType");
        }

        /// <summary>
        /// Appends an item to the log file 
        /// </summary>
        private void WriteLogItem(LogItem item)
        {
            WriteLineAndFLush(item.Id + delimiter + item.ControlName + delimiter + item.ControlType + delimiter +
                item.UserControlName + delimiter + item.UserControlType + delimiter +
                RemoveNewlineAndTabs(item.ControlText) + delimiter + item.ErrorType + delimiter +
                GetOverflowString(item.OverflowWidth) + delimiter + GetOverflowString(item.OverflowHeight) + delimiter +
                item.OverlappingControlName + delimiter + item.OverlappingControlType);
        }

        /// <summary>
        /// Keeps control text on one line and in its own column: a line break or tab becomes a
        /// backslash followed by r, n or t.
        /// </summary>
        private string RemoveNewlineAndTabs(string s)
        {
            return s.Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }

        /// <summary>
        /// For example, 12.34 becomes "12.3" with one decimal, in the current culture's format.
        /// Zero or negative overflow leaves the column empty.
        /// </summary>
        private string GetOverflowString(double overflow)
        {
            if (overflow > 0.0)
            {
                return string.Format("{0:F1}", overflow);
            } else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Appends a string on a new line to the log file.
        /// </summary>
        private void WriteLineAndFLush(String text)
        {
            try
            {
                lock (sync)
                {
                    if (streamWriter != null && !string.IsNullOrEmpty(text))
                    {
                        streamWriter.WriteLine(text);
                        // Flushing each line means the file holds every reported line even if
                        // Dispose is never called.
                        streamWriter.Flush();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a LogItem to the Log and Dictionary if it 
        /// does not already exist, otherwise nothing happens.
        /// </summary>
        public void ReportError(LogItem item)
        {
            // The first item with a given Id wins. Later items with the same Id are not logged,
            // even if their text, overflow or overlapping control differ.
            if (!logItems.ContainsKey(item.Id))
            {
                logItems.Add(item.Id, item);
                WriteLogItem(item);
            }
        }

        public void Dispose()
        {
            // The check covers the case where the file never opened.
            if (streamWriter != null)
            {
                streamWriter.Close();
            }
        }
    }
}
