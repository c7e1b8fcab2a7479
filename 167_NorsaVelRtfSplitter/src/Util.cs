/*
 * Builds Arial 12-point paragraphs that hold a tag marker as a single run; the start-tag version
 * puts a line break before the text, and the end-tag version does not.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace NorsaVel.RtfSplitter
{
    public class Util
    {
        public static Paragraph CreateStartTag(string tag)
        {
            return new Paragraph()
            {
                FontFamily = new FontFamily("Arial"),
                FontSize = 12,
                Inlines =
                {
                    new LineBreak(),
                    new Run(tag)
                }
            };
        }

        /// <summary>
        /// Same formatting as CreateStartTag, but holds only the tag text.
        /// </summary>
        public static Paragraph CreateEndTag(string tag)
        {
            return new Paragraph()
            {
                FontFamily = new FontFamily("Arial"),
                FontSize = 12,
                Inlines =
                {
                    new Run(tag)
                }
            };
        }
    }
}
