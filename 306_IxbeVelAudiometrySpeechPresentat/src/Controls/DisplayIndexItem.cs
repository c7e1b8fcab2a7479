/*
 * Plain data holder pairing a header text with its display position.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    public class DisplayIndexItem
    {
        public string Header { get; set; }

        public int DisplayIndex { get; set; }
    }
}
