/*
 * Holds one parsed log event, formats it as text, and maps a column name to a getter for that
 * event's value. The public properties carry Description and Bindable attributes so a data-bound
 * view can show them. The static Func fields return each property boxed as object, so callers can
 * read any column through the same delegate type. GetFieldAccessorFromName turns a name string
 * into one of those delegates.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

namespace NorvoVex
{
    using System.Xml.Serialization;

    public class LogEntry
    {
        [System.ComponentModel.Description("Time")]
        [System.ComponentModel.Bindable(true)]
        public string Time { get; set; }

        [System.ComponentModel.Description("Thread")]
        [System.ComponentModel.Bindable(true)]
        public int Tid { get; set; }

        [System.ComponentModel.Description("Severity")]
        [System.ComponentModel.Bindable(true)]
        public string Severity { get; set; }

        [System.ComponentModel.Description("Indent")]
        [System.ComponentModel.Bindable(true)]
        public int Indent { get; set; }

        [System.ComponentModel.Description("Asm")]
        [System.ComponentModel.Bindable(true)]
        public string Asm { get; set; }

        [System.ComponentModel.Description("Process")]
        [System.ComponentModel.Bindable(true)]
        public string Process { get; set; }

        [System.ComponentModel.Description("Message")]
        [System.ComponentModel.Bindable(true)]
        public string Message { get; set; }


        /// <summary>
        /// Each delegate boxes its property value, so Tid and Indent come back as boxed int.
        /// </summary>
        public static Func<LogEntry, object> FuncTime = le => le.Time;
        public static Func<LogEntry, object> FuncTid = le => le.Tid;
        public static Func<LogEntry, object> FuncSeverity = le => le.Severity;
        public static Func<LogEntry, object> FuncIndent = le => le.Indent;
        public static Func<LogEntry, object> FuncAsm = le => le.Asm;
        public static Func<LogEntry, object> FuncProcess = le => le.Process;
        public static Func<LogEntry, object> FuncMessage = le => le.Message;


        /// <summary>
        /// Matches names case-sensitively against the property names, so "Tid" works but "Thread"
        /// or "time" throws. Every known name assigns its delegate before returning, and any other
        /// name throws instead of falling back to the Time getter.
        /// </summary>
        public static Func<LogEntry, object> GetFieldAccessorFromName(string fieldName)
        {
            Func<LogEntry, object> retVal = FuncTime;
            switch (fieldName)
            {
                case "Time":
                    retVal = FuncTime;
                    break;
                case "Tid":
                    retVal = FuncTid;
                    break;
                case "Severity":
                    retVal = FuncSeverity;
                    break;
                case "Indent":
                    retVal = FuncIndent;
                    break;
                case "Asm":
                    retVal = FuncAsm;
                    break;
                case "Process":
                    retVal = FuncProcess;
                    break;
                case "Message":
                    retVal = FuncMessage;
                    break;
                default:
                    throw new Exception("Unknown field");
            }
            return retVal;
        }

        /// <summary>
        /// Writes each field as Name="value" followed by a space, in declaration order. For
        /// example, Tid 7 and Indent 0 give Tid="7" Indent="0". Values are not escaped, so a quote
        /// inside Message appears unchanged in the output.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append(string.Format("Time=\"{0}\" ", this.Time));
            sb.Append(string.Format("Tid=\"{0}\" ", this.Tid));
            sb.Append(string.Format("Severity=\"{0}\" ", this.Severity));
            sb.Append(string.Format("Indent=\"{0}\" ", this.Indent));
            sb.Append(string.Format("Asm=\"{0}\" ", this.Asm));
            sb.Append(string.Format("Process=\"{0}\" ", this.Process));
            sb.Append(string.Format("Message=\"{0}\" ", this.Message));

            return sb.ToString();
        }
    }
}
