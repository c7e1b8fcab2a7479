/*
 * Turns a LogEntry into display text for one-way WPF bindings: a header line of labelled fields,
 * then the message on its own line.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace NorvoVex
{
    public class LogEntryStringConverter : IValueConverter
    {
        /// <summary>
        /// Values that are not a LogEntry, including null, give an empty string instead of an
        /// error. Indent is left out of the text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var logEntry = value as LogEntry;
            var builder = new StringBuilder();
            if (logEntry!=null)
            {
                builder.Append("Time:");
                builder.Append(logEntry.Time);
                builder.Append(" Thread: ");
                builder.Append(logEntry.Tid);
                builder.Append(" Severity: ");
                builder.Append(logEntry.Severity);
                builder.Append(" Asm: ");
                builder.Append(logEntry.Asm);
                builder.Append(" Process: ");
                builder.Append(logEntry.Process);
                builder.AppendLine();
                builder.Append(logEntry.Message);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Converting back is not supported, so bindings must stay one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
