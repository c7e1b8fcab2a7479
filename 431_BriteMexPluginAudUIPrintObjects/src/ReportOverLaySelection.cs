/*
 * Holds boolean overlay switches for a printed audiogram, all false at first, with no checks or
 * change notification. AudiogramBase fills it from report attributes and hands it to the graph.
 */
using BriteMex.Data.Audiogram.AudCommon;
using iPlugin = BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class ReportOverLaySelection : iPlugin.IOverLaySelectionEx
    {
        private bool pictures;

        public bool Pictures
        {
            get { return pictures; }
            set { pictures = value; }
        }
        private bool speechBanana;

        public bool SpeechBanana
        {
            get { return speechBanana; }
            set { speechBanana = value; }
        }
        private bool speechLetters;

        public bool SpeechLetters
        {
            get { return speechLetters; }
            set { speechLetters = value; }
        }
        private bool severity;

        public bool Severity
        {
            get { return severity; }
            set { severity = value; }
        }
        private bool normalAudiogram;

        public bool NormalAudiogram
        {
            get { return normalAudiogram; }
            set { normalAudiogram = value; }
        }
        private bool unheardArea;

        public bool UnheardArea
        {
            get { return unheardArea; }
            set { unheardArea = value; }
        }
        /// <summary>
        /// SetValue and its reset in AudiogramBase never touch this flag, so it keeps whatever was
        /// last set, false by default.
        /// </summary>
        private bool personalSpeechBanana;

        public bool PersonalSpeechBanana
        {
            get { return personalSpeechBanana; }
            set { personalSpeechBanana = value; }
        }
        private bool severityReport;

        public bool SeverityReport
        {
            get { return severityReport; }
            set { severityReport = value; }
        }
    }
}
