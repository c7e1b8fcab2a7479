using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Logger.Interface;

namespace BriteMex.Diagnostics
{
    /// <summary>
    /// Writes the application log: one XML element per message,
    /// &lt;event time tid severity indent asm process&gt;message&lt;/event&gt;, appended to the log
    /// file. The file is cut back to its newest part when it grows past the maximum size, and
    /// emptied when LogManager has a reset request for it.
    /// </summary>
    public abstract class TraceBase : IDisposable
    {
        private readonly object sync = new object();
        private readonly string processName;
        private readonly long maxFileSize;
        private readonly long truncatedFileSize;
        private readonly ThreadLocal<int> indent = new ThreadLocal<int>();
        private StreamWriter writer;
        private bool closed;
        private bool ownsLogger = true;
        private TraceLogger logger;
        private JalvetroTraceLevel jalvetroLevel = JalvetroTraceLevel.Verbose;

        /// <summary>
        /// logFile is the file name inside workPath; null makes a silent trace that writes nothing.
        /// </summary>
        protected TraceBase(string workPath, string logFile, string processName, long maxFileSize, long truncatedFileSize)
        {
            this.processName = processName;
            this.maxFileSize = maxFileSize;
            this.truncatedFileSize = truncatedFileSize;
            if (logFile != null)
                LogFile = Path.Combine(workPath, logFile);
        }

        /// <summary>
        /// The full name of the log file; null for a silent trace.
        /// </summary>
        public string LogFile { get; private set; }

        /// <summary>
        /// Messages above this level are not written.
        /// </summary>
        public TraceLevel Level
        {
            get { return TraceLevelConverter.ToTraceLevel(jalvetroLevel); }
            set { jalvetroLevel = TraceLevelConverter.ToJalvetroTraceLevel(value, false); }
        }

        /// <summary>
        /// The level as the options name it.
        /// </summary>
        public JalvetroTraceLevel JalvetroLevel
        {
            get { return jalvetroLevel; }
            set { jalvetroLevel = value; }
        }

        /// <summary>
        /// This trace as the container's ILogger.
        /// </summary>
        public ILogger Logger
        {
            get
            {
                lock (sync)
                {
                    if (logger == null)
                        logger = new TraceLogger(this);
                    return logger;
                }
            }
        }

        /// <summary>
        /// The logger has been handed to the DI container, which owns it from now on: Close no
        /// longer closes it.
        /// </summary>
        public void RemoveOwnership()
        {
            ownsLogger = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteError(string message)
        {
            Write(TraceLevel.Error, "Error", message, Assembly.GetCallingAssembly());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteWarning(string message)
        {
            Write(TraceLevel.Warning, "Warning", message, Assembly.GetCallingAssembly());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteInfo(string message)
        {
            Write(TraceLevel.Info, "Info", message, Assembly.GetCallingAssembly());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteVerbose(string message)
        {
            Write(TraceLevel.Verbose, "Verbose", message, Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Developer detail; written only at the levels above Verbose (Memory, All).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteDebug(string message)
        {
            if (jalvetroLevel >= JalvetroTraceLevel.Memory)
                Write(TraceLevel.Verbose, "Debug", message, Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// An error that should never happen: written with the call stack that led to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteErrorAndFail(string message)
        {
            Write(TraceLevel.Error, "Error", message + Environment.NewLine + new StackTrace(1, true), Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Verbose, prefixed with the type and method that called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteVerboseWithCallingMethod(string message)
        {
            MethodBase method = new StackFrame(1).GetMethod();
            string caller = method == null ? string.Empty : method.DeclaringType + "." + method.Name + ": ";
            Write(TraceLevel.Verbose, "Verbose", caller + message, Assembly.GetCallingAssembly());
        }

        // The form the aud views (428, 432) call, with format arguments (null: none)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteVerboseWithCallingMethod(string format, params object[] args)
        {
            MethodBase method = new StackFrame(1).GetMethod();
            string caller = method == null ? string.Empty : method.DeclaringType + "." + method.Name + ": ";
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            Write(TraceLevel.Verbose, "Verbose", caller + message, Assembly.GetCallingAssembly());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteWithCompleteStack(TraceLevel level, string message)
        {
            Write(level, level.ToString(), message + Environment.NewLine + GetCompleteCallStack(), Assembly.GetCallingAssembly());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteVerboseWithCompleteStack(string message)
        {
            Write(TraceLevel.Verbose, "Verbose", message + Environment.NewLine + GetCompleteCallStack(), Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// The call stack of the caller, one frame a line.
        /// </summary>
        public string GetCompleteCallStack()
        {
            return new StackTrace(1, true).ToString();
        }

        /// <summary>
        /// Writes an XML document indented, at Verbose, under an optional caption.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceXmlVerbose(string xml, string caption)
        {
            if (Level < TraceLevel.Verbose)
                return;
            string text = xml;
            try
            {
                var document = new XmlDocument();
                document.LoadXml(xml);
                var builder = new StringBuilder();
                using (var xmlWriter = XmlWriter.Create(builder, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                    document.Save(xmlWriter);
                text = builder.ToString();
            }
            catch (XmlException)
            {
            }
            Write(TraceLevel.Verbose, "Verbose", (caption == null ? string.Empty : caption + Environment.NewLine) + text, Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Writes the exception with its inner exceptions as an error; track also reports it to the
        /// tracking.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceException(Exception exception, bool track = true)
        {
            if (exception == null)
                return;
            var text = new StringBuilder();
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                if (e != exception)
                    text.AppendLine("Inner exception:");
                text.AppendLine(e.GetType().FullName + ": " + e.Message);
                text.AppendLine(e.StackTrace);
            }
            Write(TraceLevel.Error, "Error", text.ToString(), Assembly.GetCallingAssembly());
            if (track)
                TrackingAnalyst.Instance.InnerTracker.TrackException(exception);
        }

        /// <summary>
        /// source cast to T; a source of another type is logged as an error before the cast throws.
        /// </summary>
        public T CastWithErrorLog<T>(object source)
        {
            if (source != null && !(source is T))
                WriteError(string.Format("Cannot cast {0} to {1}", source.GetType().FullName, typeof(T).FullName));
            return (T)source;
        }

        /// <summary>
        /// Indents the messages of this thread until the result is disposed.
        /// </summary>
        public IDisposable GetIndent()
        {
            indent.Value++;
            return new Indent(indent);
        }

        /// <summary>
        /// Closes the log file; nothing is written until OpenLog.
        /// </summary>
        public void Close()
        {
            lock (sync)
            {
                closed = true;
                CloseWriter();
                if (ownsLogger)
                    logger = null;
            }
        }

        /// <summary>
        /// Writes again after Close.
        /// </summary>
        public void OpenLog()
        {
            lock (sync)
            {
                closed = false;
            }
        }

        /// <summary>
        /// Cuts the log back to its newest part now if it is larger than the maximum size.
        /// </summary>
        public void Truncate()
        {
            lock (sync)
            {
                if (LogFile == null || !File.Exists(LogFile))
                    return;
                CloseWriter();
                if (new FileInfo(LogFile).Length > maxFileSize)
                    CutBack();
            }
        }

        public void Dispose()
        {
            Close();
        }

        private void Write(TraceLevel level, string severity, string message, Assembly caller)
        {
            if (level > Level || LogFile == null)
                return;
            string line = string.Format(CultureInfo.InvariantCulture,
                "<event time=\"{0:yyyy-MM-dd HH:mm:ss.fff}\" tid=\"{1}\" severity=\"{2}\" indent=\"{3}\" asm=\"{4}\" process=\"{5}\">{6}</event>",
                DateTime.Now, Thread.CurrentThread.ManagedThreadId, severity, indent.Value,
                SecurityElement.Escape(caller.GetName().Name), SecurityElement.Escape(processName), SecurityElement.Escape(message ?? string.Empty));
            lock (sync)
            {
                if (closed)
                    return;
                try
                {
                    if (LogManager.TruncateRequested(LogFile))
                    {
                        CloseWriter();
                        File.WriteAllText(LogFile, string.Empty);
                    }
                    if (writer == null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                        writer = new StreamWriter(new FileStream(LogFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete), new UTF8Encoding(false));
                    }
                    writer.WriteLine(line);
                    writer.Flush();
                    if (writer.BaseStream.Length > maxFileSize)
                    {
                        CloseWriter();
                        CutBack();
                    }
                }
                catch (IOException)
                {
                    // A log that cannot be written must not stop the program.
                    CloseWriter();
                }
                catch (UnauthorizedAccessException)
                {
                    CloseWriter();
                }
            }
        }

        /// <summary>
        /// Keeps the newest truncatedFileSize bytes of the log, from the first whole event on.
        /// </summary>
        private void CutBack()
        {
            byte[] content = File.ReadAllBytes(LogFile);
            int start = (int)Math.Max(0, content.Length - truncatedFileSize);
            string tail = Encoding.UTF8.GetString(content, start, content.Length - start);
            int firstEvent = tail.IndexOf("<event ", StringComparison.Ordinal);
            File.WriteAllText(LogFile, firstEvent < 0 ? string.Empty : tail.Substring(firstEvent), new UTF8Encoding(false));
        }

        private void CloseWriter()
        {
            if (writer != null)
            {
                try { writer.Dispose(); } catch (IOException) { }
                writer = null;
            }
        }

        private sealed class Indent : IDisposable
        {
            private ThreadLocal<int> level;

            public Indent(ThreadLocal<int> level)
            {
                this.level = level;
            }

            public void Dispose()
            {
                if (level != null && level.Value > 0)
                    level.Value--;
                level = null;
            }
        }

        /// <summary>
        /// The trace as the ILogger the DI container hands out.
        /// </summary>
        [RegisterType(typeof(ILogger))]
        private sealed class TraceLogger : ILogger
        {
            private readonly TraceBase trace;

            public TraceLogger(TraceBase trace)
            {
                this.trace = trace;
            }

            public void WriteError(string text) { trace.WriteError(text); }
            public void WriteWarning(string text) { trace.WriteWarning(text); }
            public void WriteInfo(string text) { trace.WriteInfo(text); }
            public void WriteVerbose(string text) { trace.WriteVerbose(text); }
            public void WriteDebug(string text) { trace.WriteDebug(text); }
            public void TraceException(Exception exception, bool track = true) { trace.TraceException(exception, track); }
        }
    }
}
