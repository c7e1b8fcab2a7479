/*
 * Exposes the OdsTrace logger to COM clients through the ILog interface. A client calls
 * Construction first, which stores a message prefix and opens an OdsTrace indentation scope. It
 * then calls WriteLog for each message, and Destruction last, which closes that scope and logs the
 * closing name. The LogLevel property reads and writes the OdsTrace level by plain numeric cast,
 * so values pass through unchanged.
 */
using System;
using System.Runtime.InteropServices;


namespace BriteMex.Diagnostics
{
    /// <summary>
    /// Provides facilities for legacy applications and their code to write 
    /// messages to an application log that can be logged to a file. JalvetroTrace 
    /// also provides a collection of utilities for performance-efficient
    /// logging.
    /// </summary>
    [Guid("5CC50DE7-F8A5-4dc2-89B9-34F84459FBEE")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(BriteMex.Diagnostics.ILog))]
    [Obsolete("This is only for legacy ActiveX components, use OdsTrace instead.", false)]
    public class LegacyTrace : ILog
    {
        public LegacyTrace()
        {
        }


        #region ILog Members

        public void Construction(string className, string sourceFileName, string dateOfCompilation)
        {
            m_className = className;
            // The stored prefix is changed, but the info line below still logs the name as passed;
            // for example "Foo *" is stored as "Foo: ".
            m_className = m_className.Replace(" *", ": ");

            Diagnostics.OdsTrace.Instance.WriteInfo(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1} {2}", className, sourceFileName, dateOfCompilation));
            // Destruction disposes this scope, so Construction must run before Destruction.
            m_indent = OdsTrace.Instance.GetIndent();
            
        }

        public void Destruction()
        {
            m_indent.Dispose();
            Diagnostics.OdsTrace.Instance.WriteInfo(string.Format(System.Globalization.CultureInfo.CurrentCulture, "~{0}", m_className));
            
        }

        [CLSCompliant(false)]
        public void WriteLog(uint logLevel, string logMessage)
        {
            // The prefix is joined with no separator, so a stored "Foo: " gives "Foo: message".
            string msg = this.m_className + logMessage;

            switch ((BriteMex.Diagnostics.ELogLevel)logLevel)
            {
                // Both error and fatal go to WriteError, and debug goes to WriteVerbose; a level
                // outside these five cases writes nothing.
                case BriteMex.Diagnostics.ELogLevel.llError:
                    Diagnostics.OdsTrace.Instance.WriteError(msg);
                    break;

                case BriteMex.Diagnostics.ELogLevel.llFatal:
                    Diagnostics.OdsTrace.Instance.WriteError(msg);
                    break;

                case BriteMex.Diagnostics.ELogLevel.llWarn:
                    Diagnostics.OdsTrace.Instance.WriteWarning(msg);
                    break;

                case BriteMex.Diagnostics.ELogLevel.llInfo:
                    Diagnostics.OdsTrace.Instance.WriteInfo(msg);
                    break;

                case BriteMex.Diagnostics.ELogLevel.llDebug:
                    Diagnostics.OdsTrace.Instance.WriteVerbose(msg);
                    break;

            }
        }

        [CLSCompliant(false)]
        public uint LogLevel
        {
            get
            {
                return (uint)Diagnostics.OdsTrace.Instance.Level;
            }

            set
            {
                Diagnostics.OdsTrace.Instance.Level = (System.Diagnostics.TraceLevel)value;
            }
        }

        #endregion

        #region Private members

        private string m_className;

        private IDisposable m_indent;

        #endregion

        private static string[] strLevel = new string[6] { "Off", "Fatal", "Error", "Warn", "Info", "Debug" };

    }
}
