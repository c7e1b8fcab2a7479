/*
 * Keeps a WPF RichTextBox and an attached RTF string property in step in both directions. An
 * outside change to the property converts the text into a new FlowDocument, installs it in the box
 * with a transparent background and hooks a Changed handler to the document's whole range. Edits
 * in the box then save that range as RTF and write it back into the property, while a static flag
 * stops that write from rebuilding the document. The dialog view itself only loads its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using NorsaVel.RtfUtility;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement
{
    [ExcludeFromCodeCoverage]
    public class RichTextBoxHelper : DependencyObject
    {
        /// <summary>
        /// Two-way by default so a binding carries edits made in the box back to its source; each
        /// change also triggers a new layout measure of the box and its parent.
        /// </summary>
        public static readonly DependencyProperty DocumentRTFTextProperty =
            DependencyProperty.RegisterAttached("DocumentRTFText", typeof (string), typeof (RichTextBoxHelper),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true,
                    PropertyChangedCallback = OnDocumentRTFTextChanged,
                    AffectsMeasure = true,
                    AffectsParentMeasure = true
                });

        /// <summary>
        /// Static, so shared by every RichTextBox using the property; true only while a Changed
        /// handler writes the box's own content back.
        /// </summary>
        private static bool _writingFromDocument;

        public static string GetDocumentRTFText(DependencyObject obj)
        {
            var value = obj.GetValue(DocumentRTFTextProperty);
            return (string) value;
        }

        public static void SetDocumentRTFText(DependencyObject obj, string value)
        {
            obj.SetValue(DocumentRTFTextProperty, value);
        }

        public static void OnDocumentRTFTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (_writingFromDocument)
                return;
            UpdateRichTextBoxAppearance(obj, true);
        }

        private static void UpdateRichTextBoxAppearance(DependencyObject obj, bool addEventHandler = false)
        {
            var richTextBox = (RichTextBox) obj;
            var value = GetDocumentRTFText(richTextBox);
            // Null or empty text is swapped for a minimal one-font RTF document so the converter
            // always gets RTF input.
            if (string.IsNullOrEmpty(value))
            {
                value = @"{\rtf {\fonttbl {\f0 Times New Roman;}} \f0}";
            }

            FlowDocument doc = GetFlowDocument(value);
            richTextBox.Document = doc;

            // use a TextRange around the whole document to update the formatting properties
            var range = new TextRange(doc.ContentStart, doc.ContentEnd);
            range.ApplyPropertyValue(System.Windows.Documents.TextElement.BackgroundProperty, new SolidColorBrush(Colors.Transparent));
            if (!addEventHandler)
                return;

            range.Changed += (obj2, e2) =>
            {
                // Each rebuild adds a handler to a new document's range; handlers of documents
                // that have since been replaced stay attached but stop here.
                if ((object) richTextBox.Document != (object) doc)
                {
                    return;
                }

                using (var stream = new System.IO.MemoryStream())
                {
                    // Saving as RTF and writing it back calls OnDocumentRTFTextChanged again,
                    // which leaves the current document in place while this write is running.
                    range.Save(stream, DataFormats.Rtf);
                    stream.Position = 0;
                    using (var reader = new System.IO.StreamReader(stream))
                    {
                        _writingFromDocument = true;
                        try
                        {
                            SetDocumentRTFText(richTextBox, reader.ReadToEnd());
                        }
                        finally
                        {
                            // Reset in finally so an exception from the setter cannot leave later
                            // outside changes ignored.
                            _writingFromDocument = false;
                        }
                    }
                }
            };
        }

        private static FlowDocument GetFlowDocument(string rtfText)
        {
            var converter = new FlowDocumentToRtfConverter();
            return (FlowDocument) converter.Convert(rtfText, typeof (FlowDocument), null, null);
        }
    }

    public partial class RtfEditorDialogView : UserControl
    {
        public RtfEditorDialogView()
        {
            InitializeComponent();
        }
    }
}
