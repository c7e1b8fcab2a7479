/*
 * Change-notifying view model contract for a compact speech legend, with one entry per side and
 * masking case plus a description text.
 */
using System.ComponentModel;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.CompactSpeechLegendTable
{
    public interface ISpeechLegendCompactVM : INotifyPropertyChanged
    {
        SpeechLegendCompact Right { get; set; }
        SpeechLegendCompact Binaural { get; set; }
        SpeechLegendCompact Left { get; set; }
        string Description { get; set; }
        SpeechLegendCompact MaskedRight { get; set; }
        SpeechLegendCompact MaskedLeft { get; set; }
    }
}
