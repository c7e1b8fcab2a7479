/*
 * Extension and helper methods that move WPF flow content between forms: a TextRange to an RTF
 * string, a string to a readable stream, and copies of ranges, documents or blocks into other
 * FlowDocuments through an in-memory XamlPackage. The file also builds bold or custom-styled
 * header paragraphs, checks whether a document holds non-whitespace text, and applies a default
 * Arial 12 left-aligned format. Each copy helper serializes its source with TextRange.Save,
 * rewinds the buffer, and loads it into an empty target range with TextRange.Load.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Markup;

namespace NorsaVel.RtfUtility
{
    public static class Util
    {

        public static string TextRangeToRtfString(this TextRange textRange)
        {
            using (var memoryStream = new MemoryStream())
            {
                textRange.Save(memoryStream, DataFormats.Rtf); // save in RichTextBox internals 

                // Save leaves the position at the end of the written data; without rewinding to 0,
                // ReadToEnd would return an empty string.
                memoryStream.Position = 0;

                using (var reader = new StreamReader(memoryStream))
                {
                    return reader.ReadToEnd();                  // now get string from char format stream
                }
            }
        }

        /// <summary>
        /// Writes the string with StreamWriter's default UTF-8 encoding and returns the stream
        /// rewound to 0, ready to read, for example by TextRange.Load; the caller owns the returned
        /// stream.
        /// </summary>
        public static System.IO.Stream GenerateStreamFromString(this string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            // Flush moves the buffered characters into the memory stream; without it the stream
            // could still be empty when returned.
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Returns a range spanning a new FlowDocument filled with a copy of the source content, so
        /// edits to the copy leave the original untouched.
        /// </summary>
        public static TextRange CloneTextRange(this TextRange textRange)
        {
            FlowDocument doc = new FlowDocument();

            using (MemoryStream buffer = new MemoryStream())
            {
                // Content is loaded from where the package write began, after the XAML text.
                XamlWriter.Save(textRange, buffer);
                long packageStart = buffer.Position;
                textRange.Save(buffer, DataFormats.XamlPackage);
                buffer.Position = packageStart;
                // On a new document, ContentStart to ContentEnd is an empty range, and Load fills
                // it with the packaged content.
                TextRange r1 = new TextRange(doc.ContentStart, doc.ContentEnd);
                r1.Load(buffer, DataFormats.XamlPackage);
                return r1;
            }
        }

        /// <summary>
        /// Appends a copy of all content of from to the end of to and leaves from unchanged; if
        /// either argument is null, nothing happens.
        /// </summary>
        public static void AddDocument(FlowDocument from, FlowDocument to)
        {
            if (from != null && to != null)
            {
                TextRange r1 = new TextRange(from.ContentStart, from.ContentEnd);
                using (MemoryStream buffer = new MemoryStream())
                {
                    XamlWriter.Save(r1, buffer);
                    long packageStart = buffer.Position;
                    r1.Save(buffer, DataFormats.XamlPackage);
                    buffer.Position = packageStart;
                    // A zero-length range at the end of to makes Load insert after the existing
                    // content instead of replacing it.
                    TextRange r2 = new TextRange(to.ContentEnd, to.ContentEnd);
                    r2.Load(buffer, DataFormats.XamlPackage);
                }
            }
        }

        /// <summary>
        /// Copies a block's content into to: appendAtEnd true puts it after the existing content,
        /// false puts it before, so three calls with false leave the last block first.
        /// </summary>
        public static void AddBlock(Block  from, FlowDocument to , bool appendAtEnd = true)
        {
            if (from != null && to != null)
            {
                TextRange r1 = new TextRange(from.ContentStart, from.ContentEnd);
                using (MemoryStream buffer = new MemoryStream())
                {
                    XamlWriter.Save(r1, buffer);
                    long packageStart = buffer.Position;
                    r1.Save(buffer, DataFormats.XamlPackage);
                    buffer.Position = packageStart;
                    TextRange r2 = appendAtEnd ? new TextRange(to.ContentEnd, to.ContentEnd) : new TextRange(to.ContentStart, to.ContentStart);
                    r2.Load(buffer, DataFormats.XamlPackage);
                }
            }
        }

        /// <summary>
        /// Default header: Arial, size 12, black and bold, with the title as its single run; the
        /// caller adds the paragraph to a document.
        /// </summary>
        public static Paragraph CreateHeader(string headerTitle)
        {
            Paragraph par = new Paragraph()
            {
                FontFamily = new FontFamily("Arial"),
                FontSize = 12,
                Foreground = Brushes.Black,
                FontWeight = FontWeights.Bold,
                Inlines = { new Run(headerTitle) }
            };
            return par;
        }

        /// <summary>
        /// Same as the default header, but with every format value supplied by the caller.
        /// </summary>
        public static Paragraph CreateHeader(string headerTitle, FontFamily fontFamily, FontStyle fontStyle
            , FontWeight fontWeight, double fontSize, Brush brush)
        {
            Paragraph par = new Paragraph()
            {
                FontFamily = fontFamily,
                FontSize = fontSize,
                Foreground = brush,
                FontStyle = fontStyle,
                FontWeight = fontWeight,
                Inlines = { new Run(headerTitle) }
            };
            return par;
        }

        /// <summary>
        /// A document with only spaces, tabs or line breaks counts as empty and returns false; a
        /// null doc throws on the ContentStart access.
        /// </summary>
        public static bool DocumentContainsText(FlowDocument doc)
        {
            TextRange tr = new TextRange(doc.ContentStart, doc.ContentEnd);
            return !string.IsNullOrWhiteSpace(tr.Text);
        }

        /// <summary>
        /// Sets Arial 12 on all content and left alignment on the document; other formatting such
        /// as colour or weight is kept.
        /// </summary>
        public static void ApplyDefaultFontFormatting(FlowDocument document)
        {
            TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
            textRange.ApplyPropertyValue(TextElement.FontFamilyProperty, new FontFamily("Arial"));
            // The size is passed as the double 12.0 because FontSize is a double property.
            textRange.ApplyPropertyValue(TextElement.FontSizeProperty, 12.0);
            document.TextAlignment = TextAlignment.Left;
        }
    }
}
