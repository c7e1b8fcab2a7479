/*
 * Immutable value that pairs a text with its ReasonForSpecialText; a default instance has null
 * text and the reason's zero value.
 */
namespace BriteMex.Plugin.Aud.UI
{
    public struct SpecialText
    {
        private readonly ReasonForSpecialText _reason;
        private readonly string _text;

        public SpecialText(string text, ReasonForSpecialText reason)
        {
            _text = text;
            _reason = reason;
        }

        public string Text
        {
            get { return _text; }
        }

        public ReasonForSpecialText Reason
        {
            get { return _reason; }
        }
    }
}
