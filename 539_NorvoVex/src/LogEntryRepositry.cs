/*
 * Reads XML log events from files or streams into one growing list of LogEntry objects and
 * remembers how far each source has been read. Each public entry point gets a start position, then
 * calls the private Update. That method reads only the bytes after that position, wraps them in a
 * root element, and parses every "event" element. Parse errors in a single event are reported
 * through IUIAccess when one is given, and parsing goes on. Entries are only ever appended;
 * nothing here clears the list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
namespace NorvoVex
{
    public class LogEntryRepositry
    {
        private IUIAccess uiAccess = null;
        private List<LogEntry> logEntries = new List<LogEntry>();
        public List<LogEntry> LogEntries { get { return logEntries; } }
        /// <summary>
        /// Read offsets keyed by file path, or by the fixed key "Stream" for Load, so later calls
        /// resume where the last read ended.
        /// </summary>
        Dictionary<string, long> lastPositions = new Dictionary<string, long>();

        public LogEntryRepositry()
        {
        }
        public LogEntryRepositry(IUIAccess uiAccess)
        {
            this.uiAccess = uiAccess;
        }

        public LogEntryRepositry(IEnumerable<string> files, IUIAccess uiAccess)
        {
            this.uiAccess = uiAccess;
            this.Update(files);
        }
        public LogEntryRepositry(IEnumerable<Stream> streams, IUIAccess uiAccess)
        {
            this.uiAccess = uiAccess;
            this.Update(streams);
        }
        public LogEntryRepositry(Stream stream, IUIAccess uiAccess)
        {
            this.uiAccess = uiAccess;
            this.Load(stream);
        }

        /// <summary>
        /// Every stream passed to Load shares the one "Stream" offset, so a second, different
        /// stream is read starting at the first stream's end.
        /// </summary>
        public void Load(Stream stream)
        {
            long lastPosition = 0;
            this.lastPositions.TryGetValue("Stream", out lastPosition);
            this.Update(ref lastPosition, stream);
            this.lastPositions["Stream"] = lastPosition;
        }

        /// <summary>
        /// Returns true as soon as a file is shorter than its saved offset, meaning it shrank since
        /// the last read. In that case the remaining files are not read and that file's offset is
        /// left unchanged.
        /// </summary>
        public bool Update(IEnumerable<string> files)
        {
            foreach(var file in files)
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    long lastPosition = 0;
                    this.lastPositions.TryGetValue(file, out lastPosition);

                    if (this.Update(ref lastPosition, stream))
                    {
                        return true;
                    }
                    this.lastPositions[file] = lastPosition;
                }
            }
            return false;
        }

        /// <summary>
        /// Each stream starts at offset 0 and no offset is stored, so calling this twice with the
        /// same streams adds their entries again.
        /// </summary>
        public void Update(IEnumerable<Stream> streams)
        {
            foreach (var stream in streams)
            {
                long lastPosition = 0;
                this.Update(ref lastPosition, stream);
            }
        }
        /// <summary>
        /// Returns false when the stream was read or had nothing new, and true when it shrank. For
        /// example, with offset 500 and length 800, it seeks to 500, reads 300 bytes and stores
        /// 800. If the length later drops to 300, it returns true.
        /// </summary>
        private bool Update(ref long lastFilePosition, Stream stream)
        {
            try
            {
                if (stream.Length == lastFilePosition)
                {
                    return false;
                }
                if (stream.Length < lastFilePosition)
                {
                    return true;
                }
                if (lastFilePosition != 0)
                {
                    stream.Seek(lastFilePosition, SeekOrigin.Begin);
                }
                // Set again after reading, so the next call starts where this read ended.
                var newFilePosition = stream.Length;

                string fileData = null;
                using (StreamReader sr = new StreamReader(stream))
                {
                    // Appended chunks hold several top-level event elements, and XML allows only
                    // one root, so the text is wrapped in a single root element.
                    fileData = string.Format("<logfile>{0}</logfile>", sr.ReadToEnd());
                    // After ReadToEnd the stream sits at its end, so this records the length as it
                    // was actually read.
                    newFilePosition = stream.Position;
                }

                using (StringReader reader = new StringReader(fileData))
                {
                    using (XmlTextReader xmlReader1 = new XmlTextReader(reader))
                    {
                        xmlReader1.XmlResolver = null;
                        bool skipRead = false;
                        // ReadElementContentAsString already moves past the event's end tag.
                        // Calling Read again would skip the next node, which could be an event
                        // right after it.
                        while (skipRead || xmlReader1.Read())
                        {
                            skipRead = false;
                            try
                            {
                                if (xmlReader1.NodeType != XmlNodeType.Element || xmlReader1.Name != "event")
                                {
                                    continue;
                                }
                                var le = new LogEntry();
                                le.Time = xmlReader1.GetAttribute("time");
                                // A missing or non-numeric tid or indent throws here. The entry is
                                // dropped and the catch below reports the reader's position.
                                le.Tid = XmlConvert.ToInt32(xmlReader1.GetAttribute("tid"));
                                le.Severity = xmlReader1.GetAttribute("severity");
                                le.Indent = XmlConvert.ToInt32(xmlReader1.GetAttribute("indent"));
                                le.Asm = xmlReader1.GetAttribute("asm");
                                le.Process = xmlReader1.GetAttribute("process");
                                le.Message = xmlReader1.ReadElementContentAsString();
                                // The reader already sits on the node after this event.
                                skipRead = true;
                                this.logEntries.Add(le);

                            }
                            catch (Exception)
                            {
                                if (uiAccess != null)
                                {
                                    this.uiAccess.ShowMessageBox(string.Format("Error Parsing XML file, error at line{0}, Position:{1}", xmlReader1.LineNumber, xmlReader1.LinePosition));
                                }
                            }
                        }
                    }
                }
                // The offset is stored only after the whole chunk is parsed, so a failure above
                // leaves the next read to start over.
                lastFilePosition = newFilePosition;
            }
            catch (Exception ex)
            {
                // On any failure, including an error while reading the stream, the caller's offset
                // is reset to 0 before the exception is rethrown.
                lastFilePosition = 0;
                throw ex;
            }

            return false;
        }
    }
}
