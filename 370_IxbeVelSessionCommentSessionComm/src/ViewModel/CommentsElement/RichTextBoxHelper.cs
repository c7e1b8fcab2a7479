/*
 * Attached properties that let a WPF RichTextBox bind to an RTF string, a list of comment tags and
 * a header. A change to the RTF text or to the tag list rebuilds the box's FlowDocument. The
 * rebuilt document holds a header block, then the general comment if its tag is listed, then each
 * listed tag's comment under its own heading when it contains text. Only a change to the RTF text
 * attaches a handler that saves edits back as RTF, which the two-way binding then carries to the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Media;
using NorsaVel.RtfSplitter;
using NorsaVel.RtfUtility;
using Util = NorsaVel.RtfUtility.Util;

namespace IxbeVel.SessionComment.SessionCommentPresentation.ViewModel.CommentsElement
{
    /// <summary>
    /// Custom properties for bounding to RTF strings in a RichTextBox
    /// </summary>
    [SuppressMessage("ReSharper", "StyleCop.SA1600")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [ExcludeFromCodeCoverage]
    public class RichTextBoxHelper : DependencyObject
    {
        /// <summary>
        /// Binds two-way by default so that RTF written back by the change handler reaches the
        /// bound source. The measure flags make the box and its parent re-measure whenever the text
        /// changes.
        /// </summary>
        public static readonly DependencyProperty DocumentRTFTextProperty =
            DependencyProperty.RegisterAttached(
                "DocumentRTFText",
                typeof(string),
                typeof(RichTextBoxHelper),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    PropertyChangedCallback = RichTextBoxHelper.OnDocumentRTFTextChanged,
                    AffectsMeasure = true,
                    AffectsParentMeasure = true
                });

        /// <summary>
        /// Because WPF raises a change only when the value changes, mutating the same list in place
        /// (as GetCommentTypes does) triggers no rebuild; a new list must be assigned.
        /// </summary>
        public static readonly DependencyProperty CommentTypesProperty =
            DependencyProperty.RegisterAttached(
                "CommentTypes",
                typeof(List<string>),
                typeof(RichTextBoxHelper),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    PropertyChangedCallback = RichTextBoxHelper.OnCommentTypesChanged
                });

        /// <summary>
        /// Has no change callback, so a new header only appears at the next rebuild caused by the
        /// text or the tag list.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached(
            "Header",
            typeof(string),
            typeof(RichTextBoxHelper));

        public static string GetDocumentRTFText(DependencyObject obj)
        {
            return (string)obj.GetValue(RichTextBoxHelper.DocumentRTFTextProperty);
        }

        public static void SetDocumentRTFText(DependencyObject obj, string value)
        {
            obj.SetValue(RichTextBoxHelper.DocumentRTFTextProperty, value);
        }

        public static void OnDocumentRTFTextChanged(
            DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            // Passes true so that the rebuilt document gets a write-back handler.
            UpdateRichTextBoxAppearance(obj, true);
        }

        private static void UpdateRichTextBoxAppearance(DependencyObject obj, bool addEventHandler = false)
        {
            // Throws InvalidCastException if the property is attached to anything other than a
            // RichTextBox.
            RichTextBox richTextBox = (RichTextBox)obj;
            string rtfText = RichTextBoxHelper.GetDocumentRTFText(richTextBox);
            if (string.IsNullOrEmpty(rtfText))
            {
                // Null or empty text is replaced by a minimal RTF document declaring one font, so
                // the splitter always receives RTF markup.
                rtfText = @"{\rtf {\fonttbl {\f0 Times New Roman;}} \f0}";
            }

            var commentTypes = GetCommentTypes(richTextBox);
            string header = GetHeader(richTextBox);
            // A header of "Notes" becomes "Notes:\n"; a null or empty header is passed on
            // unchanged.
            if (String.IsNullOrEmpty(header) == false)
            {
                header = header + ":\n";
            }

            var doc = GetFlowDocument(header, rtfText, commentTypes);
            richTextBox.Document = doc;

            TextRange textRange = new TextRange(doc.ContentStart, doc.ContentEnd);
            textRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Transparent));

            // Rebuilds caused by a tag-list change return here without attaching a write-back
            // handler.
            if (addEventHandler == false)
            {
                return;
            }

            // The handler captures doc. When the saved RTF differs from the stored text, setting
            // it calls OnDocumentRTFTextChanged, which installs a new document and a new handler.
            // The check below then makes this older handler ignore later changes.
            textRange.Changed += (obj2, e2) =>
            {
                if (richTextBox.Document == doc)
                {
                    using (var rtfMemoryStream = new MemoryStream())
                    {
                        using (var rtfStreamWriter = new StreamWriter(rtfMemoryStream))
                        {
                            // Paragraph and Section are not supported by TextRange
                            // Shows InvalidOperationException Message='Range content is invalid.' Source='System.Windows.Documents'
                            textRange.Save(rtfMemoryStream, DataFormats.Rtf);
                            // Decodes the whole saved stream as UTF-8 and stores it as the new RTF
                            // text.
                            RichTextBoxHelper.SetDocumentRTFText(richTextBox, System.Text.Encoding.UTF8.GetString(rtfMemoryStream.ToArray()));
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Splits the RTF by plugin tag and assembles the parts into one Arial 12 document.
        /// </summary>
        private static FlowDocument GetFlowDocument(string header, string rtfText, IEnumerable<string> tagsToShowIfThereIsContent)
        {
            RtfSplitter splitter = new RtfSplitter();
            splitter.Initialize(rtfText);
            FlowDocumentToRtfConverter documentConverter = new FlowDocumentToRtfConverter();

            FlowDocument outputDocument = new FlowDocument();
            outputDocument.FontFamily = new FontFamily("Arial");
            outputDocument.FontSize = 12;

            // The header block comes first, in Arial 10, normal weight and black.
            Util.AddBlock(Util.CreateHeader(header, new FontFamily("Arial"), System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, 10, Brushes.Black), outputDocument, true);

            // The general comment is added only when its tag is listed and its converted document
            // contains text.
            if (tagsToShowIfThereIsContent.Contains(PluginTagManager.GenCommentTag))
            {
                string generalRtf = splitter.GetGeneralComment();
                FlowDocument generalFlowDocument = (FlowDocument)documentConverter.Convert(generalRtf, typeof(FlowDocument), null, null);
                if (Util.DocumentContainsText(generalFlowDocument))
                {
                    Util.AddDocument(generalFlowDocument, outputDocument);
                }
            }

            // Each listed tag is looked up in the splitter. A tag whose comment has no text adds
            // nothing, not even its heading.
            foreach (var tagToShow in tagsToShowIfThereIsContent)
            {
                string toolSpecificComment = splitter.GetCommentForPlugin(tagToShow);
                FlowDocument toolSpecificFlowDocument = (FlowDocument)documentConverter.Convert(toolSpecificComment, typeof(FlowDocument), null, null);
                if (Util.DocumentContainsText(toolSpecificFlowDocument))
                {
                    Util.AddBlock(Util.CreateHeader(PluginTagManager.TagToPrettyString(tagToShow) + ":\n"), outputDocument, true);
                    Util.AddDocument(toolSpecificFlowDocument, outputDocument);
                }
            }

            return outputDocument;
        }

        /// <summary>
        /// A null value gives a new empty list, which is not stored on the object. If the
        /// immittance tag is present and "Imm2" is not, "Imm2" is appended to the stored list
        /// itself. For example, a list holding only the immittance tag grows to two entries on the
        /// first call, and later calls add nothing more.
        /// </summary>
        public static List<string> GetCommentTypes(DependencyObject obj)
        {
            var tempResult = (List<string>)obj.GetValue(RichTextBoxHelper.CommentTypesProperty);
            if (tempResult == null)
            {
                return new List<string>();
            }

            bool contains2 = tempResult.Contains(PluginTagManager.ImmittanceCommentTag);
            bool contains3 = tempResult.Contains("Imm2");
            if (contains2 && !contains3)
            {
                tempResult.Add("Imm2");
            }

            return tempResult;
        }

        /// <summary>
        /// Sets the comments types that should be visible (filter others out).
        /// </summary>
        /// <param name="obj">The target object</param>
        /// <param name="value">List of string comment types</param>
        public static void SetCommentTypes(DependencyObject obj, List<string> value)
        {
            obj.SetValue(RichTextBoxHelper.CommentTypesProperty, value);
        }

        private static void OnCommentTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UpdateRichTextBoxAppearance(d);
        }

        public static void SetHeader(DependencyObject obj, string value)
        {
            obj.SetValue(RichTextBoxHelper.HeaderProperty, value);
        }

        public static string GetHeader(DependencyObject obj)
        {
            return (string)obj.GetValue(RichTextBoxHelper.HeaderProperty);
        }
    }
}
