/*
 * View model of one compact speech legend row: a legend entry for each of right, binaural and
 * left, masked variants for right and left, and a description.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.CompactSpeechLegendTable
{
    /// <summary>
    /// One row of the compact speech legend: the symbols of each ear, unmasked and masked, and
    /// the row's description.
    /// </summary>
    public class SpeechLegendCompactViewModel : ViewModelBase, ISpeechLegendCompactVM
    {
        /// <summary>
        /// Each property keeps its value in the base class's store under a string key equal to the
        /// property name, so a renamed property needs its key strings renamed as well.
        /// </summary>
        public SpeechLegendCompact Right
        {
            get { return GetValue<SpeechLegendCompact>("Right"); }
            set { SetValue("Right", value); }
        }

        /// <summary>
        /// Binaural has no masked counterpart in this row.
        /// </summary>
        public SpeechLegendCompact Binaural
        {
            get { return GetValue<SpeechLegendCompact>("Binaural"); }
            set { SetValue("Binaural", value); }
        }

        public SpeechLegendCompact Left
        {
            get { return GetValue<SpeechLegendCompact>("Left"); }
            set { SetValue("Left", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue("Description", value); }
        }

        public SpeechLegendCompact MaskedRight
        {
            get { return GetValue<SpeechLegendCompact>("MaskedRight"); }
            set { SetValue("MaskedRight", value); }
        }

        public SpeechLegendCompact MaskedLeft
        {
            get { return GetValue<SpeechLegendCompact>("MaskedLeft"); }
            set { SetValue("MaskedLeft", value); }
        }
    }
}
