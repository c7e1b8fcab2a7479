/*
 * Before each test a three-event log in the suite's XML-event format is written to a temporary
 * folder, and afterwards the folder is deleted. Tests read the log through LogEntryRepositry,
 * either from paths or from streams taken out of a zip, and filter entries through column header
 * view models for free text, time range and value lists. Filters chain by passing one filter's
 * output to the next. Other tests cover appended lines, where Update reads the tail and returns
 * true when the file shrank, events with no line breaks, and skipping an event that fails to
 * parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorvoVex;
using NorvoVex.ViewModel;
using NUnit.Framework;

namespace Installer.Tests
{
    /// <summary>
    /// The log viewer's reading and filtering, on a made-up log of the suite's format.
    /// </summary>
    [TestFixture]
    public class LogViewerTests
    {
        /// <summary>
        /// The times are 10:00, 10:05 and 10:10. Only the second event is an Error with tid 2, and
        /// the first and third both contain "started" in different letter case.
        /// </summary>
        const string Log =
            "<event time=\"2017-03-01 10:00:00\" tid=\"1\" severity=\"Info\" indent=\"0\" asm=\"Kernel\" process=\"ZalriVio\">Started measurement</event>\r\n" +
            "<event time=\"2017-03-01 10:05:00\" tid=\"2\" severity=\"Error\" indent=\"0\" asm=\"Aud\" process=\"ZalriVio\">Device not found</event>\r\n" +
            "<event time=\"2017-03-01 10:10:00\" tid=\"1\" severity=\"Info\" indent=\"1\" asm=\"Aud\" process=\"ZalriVio\">Measurement STARTED again</event>\r\n";

        string folder, logFile;

        [SetUp]
        public void WriteLog()
        {
            folder = Path.Combine(Path.GetTempPath(), "norvovex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            logFile = Path.Combine(folder, "ZalriVio_Main_Log.OTOlog");
            File.WriteAllText(logFile, Log);
        }

        [TearDown]
        public void RemoveLog()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Messages projects entries to their text so whole sequences can be compared in order.
        /// </summary>
        static List<string> Messages(IEnumerable<LogEntry> entries) => entries.Select(e => e.Message).ToList();

        [Test]
        public void FreeTextAndTimeRangeFiltersSelectFromTheLog()
        {
            var repository = new LogEntryRepositry(new[] { logFile }, null);
            var events = new MainViewModelEvents();
            int changes = 0;
            // The counter tallies ColumnHeaderFiltersChanged events, which is checked at 388.
            events.ColumnHeaderFiltersChanged += () => changes++;
            var message = new ColumnHeaderViewModelFreeText(events, "Message", "Message");
            var time = new ColumnHeaderViewModelTimeRange(events, "Time", "Time");

            // The match ignores case, so "started" finds both "Started" and "STARTED".
            message.FilterText = "started";
            CollectionAssert.AreEqual(new[] { "Started measurement", "Measurement STARTED again" },
                Messages(message.FilterEntries(repository.LogEntries, "Message")));

            // The range 10:04 to 10:10 keeps the events at 10:05 and 10:10, so the end is
            // inclusive. Combined with the text filter, only the third event remains.
            time.From = "2017-03-01 10:04:00";
            time.To = "2017-03-01 10:10:00";
            var both = time.FilterEntries(message.FilterEntries(repository.LogEntries, "Message"), "Time");
            CollectionAssert.AreEqual(new[] { "Measurement STARTED again" }, Messages(both));
            // Three changes were made, FilterText, From and To, and each raised the event once.
            Assert.AreEqual(3, changes);

            // An empty text drops the text filter, leaving only the time range: the events at
            // 10:05 and 10:10.
            message.FilterText = "";
            CollectionAssert.AreEqual(new[] { "Device not found", "Measurement STARTED again" },
                Messages(time.FilterEntries(message.FilterEntries(repository.LogEntries, "Message"), "Time")));
        }

        [Test]
        public void AZippedLogReadsAsTheFileItHolds()
        {
            var zip = Path.Combine(folder, "ZalriVio Log.Zip");
            Compression.CreateZipPackage(new[] { logFile }, zip);

            // GetStreams yields the archived file's content, which the repository parses as it
            // would the file.
            var repository = new LogEntryRepositry(Compression.GetStreams(zip), null);

            Assert.AreEqual(3, repository.LogEntries.Count);
            // Index 1 is the second event, and its tid is parsed to the integer 2.
            var entry = repository.LogEntries[1];
            Assert.AreEqual("2017-03-01 10:05:00", entry.Time);
            Assert.AreEqual(2, entry.Tid);
            Assert.AreEqual("Error", entry.Severity);
            Assert.AreEqual("Aud", entry.Asm);
            Assert.AreEqual("Device not found", entry.Message);
        }

        [Test]
        public void ValueListFilterKeepsItsChoiceWhenTheLogIsReadAgain()
        {
            var repository = new LogEntryRepositry(new[] { logFile }, null);
            var severity = new ColumnHeaderViewModel(new MainViewModelEvents(), "Severity", "Severity");
            severity.UpdateFilterTexts(new[] { "Info", "Error" });
            severity.Filters.Single(f => f.FilterText == "Error").IsActive = true;

            // Refreshing the value list with an added "Warning" keeps "Error" active, so the
            // filter still selects only the error event.
            severity.UpdateFilterTexts(new[] { "Info", "Error", "Warning" });

            Assert.IsTrue(severity.IsFilterActive);
            CollectionAssert.AreEqual(new[] { "Device not found" }, Messages(severity.FilterEntries(repository.LogEntries, "Severity")));
        }

        [Test]
        public void TailReadsOnlyWhatWasAppendedAndAsksForAReloadWhenTheLogShrank()
        {
            var repository = new LogEntryRepositry(new[] { logFile }, null);
            File.AppendAllText(logFile, "<event time=\"2017-03-01 10:15:00\" tid=\"1\" severity=\"Info\" indent=\"0\" asm=\"Kernel\" process=\"ZalriVio\">Stopped</event>\r\n");

            // After an append, Update reads only the new event and returns false, meaning no full
            // reload is needed.
            Assert.IsFalse(repository.Update(new[] { logFile }));
            Assert.AreEqual(4, repository.LogEntries.Count);
            Assert.AreEqual("Stopped", repository.LogEntries[3].Message);

            // Truncating the file to empty makes Update return true, asking for a full reload.
            File.WriteAllText(logFile, "");
            Assert.IsTrue(repository.Update(new[] { logFile }));
        }

        [Test]
        public void EventsWrittenWithoutLineBreaksAreAllRead()
        {
            // Removing the CRLF pairs puts all three events on one line.
            File.WriteAllText(logFile, Log.Replace("\r\n", ""));

            var repository = new LogEntryRepositry(new[] { logFile }, null);

            CollectionAssert.AreEqual(new[] { "Started measurement", "Device not found", "Measurement STARTED again" }, Messages(repository.LogEntries));
        }

        [Test]
        public void AnEventThatDoesNotParseIsSkipped()
        {
            // "two" does not parse as a tid, so that event is dropped and its neighbours are kept.
            File.WriteAllText(logFile, Log.Replace("tid=\"2\"", "tid=\"two\""));

            var repository = new LogEntryRepositry(new[] { logFile }, null);

            CollectionAssert.AreEqual(new[] { "Started measurement", "Measurement STARTED again" }, Messages(repository.LogEntries));
        }
    }
}
