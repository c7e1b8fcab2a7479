/*
 * Plain settable data classes: HeaderItem describes a header's order, name, visibility, linked
 * object and star sizing, and SpeechColumnVisibility pairs an index with a visibility flag.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    public class HeaderItem
    {
        public int DisplayId { get; set; }

        public string Name { get; set; }

        public bool IsVisible { get; set; }

        public object HeaderLink { get; set; }

        public bool IsStarWidth { get; set; }
    }

    public class SpeechColumnVisibility
    {
        public int Index { get; set; }

        public bool IsVisible { get; set; }
    }
}
