using System;

namespace BriteMex.Plugin.Journal
{
    /// <summary>
    /// The measurement data of a journal action as the kernel keeps it while it is edited: the
    /// note's text (RTF).
    /// </summary>
    [Serializable]
    public class JournalData : IPluginMeasurementData
    {
        public JournalData(string text)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; set; }

        public object Clone()
        {
            return new JournalData(Text);
        }

        /// <summary>The note, as the kernel's report takes the session's comment.</summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
