/*
 * Holds one group's speech table cells: a SpeechPointHelper per test type, and the two word
 * recognition columns, each paired with an SNR text. Values go through ViewModelBase GetValue and
 * SetValue, keyed by strings equal to the property names, so renaming a property means changing
 * its key as well.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTable
{
    public class SpeechTableRowItem : ViewModelBase
    {
        public SpeechTableRowItem()
        {
            // Both SNR cells start as null.
            WRS1SNR = null;
            WRS2SNR = null;
        }

        public SpeechPointHelper SDT { get { return GetValue<SpeechPointHelper>("SDT"); } set { SetValue("SDT", value); } }

        public SpeechPointHelper SRT { get { return GetValue<SpeechPointHelper>("SRT"); } set { SetValue("SRT", value); } }

        public SpeechPointHelper WRS1 { get { return GetValue<SpeechPointHelper>("WRS1"); } set { SetValue("WRS1", value); } }

        public string WRS1SNR { get { return GetValue<string>("WRS1SNR"); } set { SetValue("WRS1SNR", value); } }

        public SpeechPointHelper WRS2 { get { return GetValue<SpeechPointHelper>("WRS2"); } set { SetValue("WRS2", value); } }

        public string WRS2SNR { get { return GetValue<string>("WRS2SNR"); } set { SetValue("WRS2SNR", value); } }

        public SpeechPointHelper MCL { get { return GetValue<SpeechPointHelper>("MCL"); } set { SetValue("MCL", value); } }

        public SpeechPointHelper UCL { get { return GetValue<SpeechPointHelper>("UCL"); } set { SetValue("UCL", value); } }
    }
}
