/*
 * Loads an RTF string into a WPF FlowDocument and treats text wrapped in bracketed markers such as
 * [Name]...[/Name] as separate sections. Initialize must run first. It strips \line control words
 * near each start marker in the raw RTF and then loads the result, and the other public methods
 * read the loaded document through _completeDocument. Section lookups walk the document's context
 * positions one run at a time and match markers by plain string search on each run's text.
 * SetPrivateComment edits the shared document in place, while GetGeneralComment strips tagged
 * sections out of a range taken from it and returns what is left as RTF.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NorsaVel.RtfUtility;

namespace NorsaVel.RtfSplitter
{
    public class RtfSplitter
    {
        /// <summary>
        /// Raw RTF after Initialize has removed the line breaks; GetGeneralComment tests it for
        /// tagged sections and returns it as is when it finds none.
        /// </summary>
        string _rtfString;
        /// <summary>
        /// Range over the whole flowDocument; it stays null until Initialize gets a non-blank
        /// string, and every lookup method dereferences it.
        /// </summary>
        TextRange _completeDocument;
        /// <summary>
        /// The single document that Initialize loads into, so edits made by SetPrivateComment are
        /// still there for later calls.
        /// </summary>
        FlowDocument flowDocument = new FlowDocument();

        public RtfSplitter()
        {

        }

        /// <summary>
        /// A null string skips the line-break removal, and a null or whitespace string skips
        /// loading, which leaves _completeDocument unset.
        /// </summary>
        public void Initialize(string rtfString)
        {
            _rtfString = rtfString;
            if (_rtfString != null)
            {
                RemoveLayoutLineBreaks();
            }
            if (!string.IsNullOrWhiteSpace(_rtfString))
            {
                _completeDocument = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
                using (Stream stream = _rtfString.GenerateStreamFromString())
                {
                    // Load replaces the content of the range, here the whole document, with the
                    // parsed RTF.
                    _completeDocument.Load(stream, DataFormats.Rtf);
                }
            }
        }

        public string SetPrivateComment(string contents)
        {
            string tag = @"Private";
            
            string startTag = string.Format(@"[{0}]", tag);
            string endTag = string.Format(@"[/{0}]", tag);

            // Each tag must lie wholly inside one run's text, because matching is a string search
            // on that run alone.
            var current = _completeDocument.Start.GetInsertionPosition(LogicalDirection.Forward);

            TextPointer selectionStart = null;
            TextPointer selectionEnd = null;
            while (current != null)
            {
                string textInRun = current.GetTextInRun(LogicalDirection.Forward);
                if (!string.IsNullOrWhiteSpace(textInRun))
                {
                    int index;

                    if (selectionStart == null)
                    {
                        index = textInRun.IndexOf(startTag);
                        if (index != -1)
                        {
                            // The span to replace starts just after the start tag: for a run
                            // "ab[Private]x[/Private]", index 2 plus the 9-character tag gives
                            // offset 11.
                            selectionStart = current.GetPositionAtOffset(index + startTag.Length, LogicalDirection.Forward);
                        }
                    }

                    index = textInRun.IndexOf(endTag);
                    if (index != -1)
                    {
                        // The span ends just before the end tag (offset 12 in the example above),
                        // so both markers survive the replacement.
                        selectionEnd = current.GetPositionAtOffset(index, LogicalDirection.Forward);
                    }
                }

                if (selectionStart != null && selectionEnd != null)
                {
                    TextRange privateComment = new TextRange(selectionStart, selectionEnd);
                    privateComment.Text = contents;

                    // Returns the whole edited document as RTF, not just the comment.
                    return new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd).TextRangeToRtfString();
                }

                current = current.GetNextContextPosition(LogicalDirection.Forward);
            }

            // With no complete pair found, a new [Private]...[/Private] block is appended at the
            // end of the document.
            TextRange privateCommentEnd = new TextRange(flowDocument.ContentEnd, flowDocument.ContentEnd);
            privateCommentEnd.Text = string.Format(@"{0}{1}{2}", startTag, contents, endTag);

            return new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd).TextRangeToRtfString();
        }

        /// <summary>
        /// Uses the same run-by-run scan as SetPrivateComment, but for a tag name from the caller
        /// and without editing. It returns the RTF between the markers, without the markers
        /// themselves, or an empty string when no pair is found.
        /// </summary>
        public string GetCommentForPlugin(string tag)
        {
            string startTag = string.Format(@"[{0}]", tag);
            string endTag = string.Format(@"[/{0}]", tag);

            var current = _completeDocument.Start.GetInsertionPosition(LogicalDirection.Forward);

            TextPointer selectionStart = null;
            TextPointer selectionEnd = null;
            while (current != null)
            {
                string textInRun = current.GetTextInRun(LogicalDirection.Forward);
                if (!string.IsNullOrWhiteSpace(textInRun))
                {
                    int index;

                    if (selectionStart == null)
                    {
                        index = textInRun.IndexOf(startTag);
                        if (index != -1)
                        {
                            selectionStart = current.GetPositionAtOffset(index + startTag.Length, LogicalDirection.Forward);
                        }
                    }

                    index = textInRun.IndexOf(endTag);
                    if (index != -1)
                    {
                        selectionEnd = current.GetPositionAtOffset(index, LogicalDirection.Forward);
                    }
                }

                if (selectionStart != null && selectionEnd != null)
                {
                    return new TextRange(selectionStart, selectionEnd).TextRangeToRtfString();
                }

                current = current.GetNextContextPosition(LogicalDirection.Forward);
            }

            return string.Empty;
        }

        public string GetGeneralComment()
        {
            // Matches [name]...[/name], where a backreference forces the closing name to repeat
            // the opening one; Singleline lets the content span line breaks.
            string regExFormatPattern = @"\[([^\[][A-z][^\]]+)\](.*?)\[\/\1\]";
            Regex regEx = new Regex(regExFormatPattern, RegexOptions.Singleline);
            if (regEx.Match(_rtfString).Success == false)
            {
                // With no tagged section in the raw RTF, the raw string itself is returned and the
                // document is never read.
                return _rtfString;
            }

            TextRange newText = _completeDocument.CloneTextRange();

            List<string> tagsAlreadyChecked = new List<string>();
            // Each pass removes at most one tagged section and records its name, and the loop goes
            // on while the previous pass recorded a new name. With tags A and B, pass 0 records A
            // and pass 1 records B. Pass 2 finds nothing new, and the check 2 >= 3 then ends the
            // loop.
            for (int pass = -1; tagsAlreadyChecked.Count >= pass; pass++)
            {
                if (pass == -1)
                {
                    pass = 0;
                }

                var current = newText.Start.GetInsertionPosition(LogicalDirection.Forward);

                TextPointer selectionStart = null;
                TextPointer selectionEnd = null;
                string tag = null;
                while (current != null)
                {
                    string textInRun = current.GetTextInRun(LogicalDirection.Forward);
                    if (!string.IsNullOrWhiteSpace(textInRun))
                    {
                        if (selectionStart == null)
                        {
                            // A name is recorded as soon as its start tag is found, even if no end
                            // tag follows, so later passes skip it.
                            FindStartTag(textInRun, ref tag, ref selectionStart, current, 0, tagsAlreadyChecked);
                        }

                        if (selectionEnd == null && tag != null)
                        {
                            string endTag = string.Format(@"[/{0}]", tag);
                            int index = textInRun.IndexOf(endTag);
                            if (index != -1)
                            {
                                // Here selectionStart sits on the start tag's opening bracket and
                                // this end position lies after the end tag, so the removal below
                                // takes both markers and the content.
                                selectionEnd = current.GetPositionAtOffset(index + endTag.Length, LogicalDirection.Forward);
                            }
                        }

                        if (selectionStart != null && selectionEnd != null)
                        {
                            TextRange tagAndContent = new TextRange(selectionStart, selectionEnd);
                            tagAndContent.Text = string.Empty;

                            selectionStart = null;
                            selectionEnd = null;
                            tag = null;
                            // After a removal the scan stops, and the next pass starts again from
                            // the start of the range.
                            break;
                        }
                    }

                    current = current.GetNextContextPosition(LogicalDirection.Forward);
                }
            }

            return newText.TextRangeToRtfString();
        }

        /// <summary>
        /// Finds the first bracketed start tag in the run, from searchStartIndex onward, whose name
        /// is not yet in tagsAlreadyChecked. On success it sets tag and puts selectionStart on the
        /// opening bracket, then records the name. The pattern only accepts names of at least three
        /// characters.
        /// </summary>
        void FindStartTag(string textInRun, ref string tag, ref TextPointer selectionStart, TextPointer current, int searchStartIndex, List<string> tagsAlreadyChecked)
        {
            string regExFormatPatternStartTag = @"(\[([^\[\/][A-z][^\]]+)\])";
            Regex regExStartTag = new Regex(regExFormatPatternStartTag);
            Match matchStartTag = regExStartTag.Match(textInRun.Substring(searchStartIndex));
            if (matchStartTag.Success)
            {
                int index = textInRun.IndexOf(matchStartTag.Groups[1].Value, searchStartIndex);
                if (index != -1)
                {
                    string tempTag = matchStartTag.Groups[2].Value;
                    if (tagsAlreadyChecked.Any(x => x == tempTag))
                    {
                        // Skips a recorded name: for "[Abc]x[Def]" with Abc recorded, index 0 plus
                        // length 3 restarts the search at "]", so the next match is [Def] at index
                        // 6.
                        FindStartTag(textInRun, ref tag, ref selectionStart, current, (index + tempTag.Length), tagsAlreadyChecked);
                    }
                    else
                    {
                        tag = tempTag;
                        selectionStart = current.GetPositionAtOffset(index, LogicalDirection.Forward);
                        tagsAlreadyChecked.Add(tempTag);
                    }
                }
            }
        }

        void RemoveLayoutLineBreaks()
        {
            // Group 2 holds the tag name, which the closing tag must repeat.
            MatchCollection matches = Regex.Matches(_rtfString, @"(\[([^\[][A-z][^\]]+)\])(.*?)\[\/\2\]", RegexOptions.Singleline);
            string rtfLineBreak = @"\line ";
            foreach (Match match in matches)
            {
                if (match.Success)
                {
                    string tag = match.Groups[2].Value;
                    string startTag = string.Format(@"[{0}]", tag);
                    // Only the first occurrence of each start tag in the current string is
                    // handled.
                    int index = _rtfString.IndexOf(startTag);
                    if (index != -1)
                    {
                        // Removes one "\line " that starts within the 30 characters ending at the
                        // tag, then one that starts within the 30 characters from the tag onward.
                        int lbIndex = _rtfString.LastIndexOf(rtfLineBreak, index, 30);
                        if (lbIndex != -1)
                        {
                            _rtfString = _rtfString.Remove(lbIndex, rtfLineBreak.Length);
                        }

                        lbIndex = _rtfString.IndexOf(rtfLineBreak, index, 30);
                        if (lbIndex != -1)
                        {
                            _rtfString = _rtfString.Remove(lbIndex, rtfLineBreak.Length);
                        }
                    }
                }
            }
        }
    }
}
