using System.Windows.Documents;
using NorsaVel.RtfUtility;
using NUnit.Framework;

namespace NorsaVel.Tests
{
    /// <summary>
    /// The splitter and the RTF helpers work on WPF documents, which Mono does not have: these
    /// run where WPF runs.
    /// </summary>
    [TestFixture, Platform(Exclude = "Mono"), RequiresSTA]
    public class RtfTests
    {
        // A journal comment as the kernel stores it: a general part and tagged plug-in parts.
        const string Journal = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs24 General note.\line [Private]Only for me[/Private]\line [Aud]Tone retest in May[/Aud]}";

        [Test]
        public void TheSplitterCutsTheJournalIntoItsTaggedParts()
        {
            var splitter = new RtfSplitter.RtfSplitter();
            splitter.Initialize(Journal);

            Assert.AreEqual("Tone retest in May", PlainText(splitter.GetCommentForPlugin("Aud")));
            Assert.AreEqual("Only for me", PlainText(splitter.GetCommentForPlugin("Private")));
            Assert.AreEqual("General note.", PlainText(splitter.GetGeneralComment()));
            Assert.AreEqual(string.Empty, splitter.GetCommentForPlugin("Imm"));
        }

        [Test]
        public void SettingThePrivateCommentReplacesOnlyItsContents()
        {
            var splitter = new RtfSplitter.RtfSplitter();
            splitter.Initialize(Journal);

            var changed = splitter.SetPrivateComment("New text");

            var again = new RtfSplitter.RtfSplitter();
            again.Initialize(changed);
            Assert.AreEqual("New text", PlainText(again.GetCommentForPlugin("Private")));
            Assert.AreEqual("Tone retest in May", PlainText(again.GetCommentForPlugin("Aud")));
        }

        static string PlainText(string rtf)
        {
            var document = new FlowDocument();
            var range = new TextRange(document.ContentStart, document.ContentEnd);
            using (var stream = rtf.GenerateStreamFromString())
            {
                range.Load(stream, System.Windows.DataFormats.Rtf);
            }
            return range.Text.Trim();
        }
    }
}
