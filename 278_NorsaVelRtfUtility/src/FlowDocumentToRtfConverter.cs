using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;

namespace NorsaVel.RtfUtility
{
    /// <summary>
    /// Converts RTF text (comments, report text elements) to a FlowDocument and back. Empty or
    /// null text gives an empty document; a null document gives an empty string.
    /// </summary>
    public class FlowDocumentToRtfConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var document = new FlowDocument();
            var rtf = value as string;
            if (!string.IsNullOrEmpty(rtf))
            {
                var range = new TextRange(document.ContentStart, document.ContentEnd);
                using (var stream = new MemoryStream(Encoding.ASCII.GetBytes(rtf)))
                {
                    range.Load(stream, DataFormats.Rtf);
                }
            }
            return document;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var document = value as FlowDocument;
            if (document == null)
            {
                return string.Empty;
            }
            var range = new TextRange(document.ContentStart, document.ContentEnd);
            using (var stream = new MemoryStream())
            {
                range.Save(stream, DataFormats.Rtf);
                return Encoding.ASCII.GetString(stream.ToArray());
            }
        }
    }
}
