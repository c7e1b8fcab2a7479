/*
 * A speech norm point pairs a short intensity with a short score. The struct exposes both through
 * a read-only interface and adds setters of its own. The constructor takes intensity first, then
 * score.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    public interface ISpeechNormPoint
    {
        short score { get; }
        short intensity { get; }
    }

    public struct SpeechNormPoint : ISpeechNormPoint
    {
        private short _intensity;
        private short _score;

        public SpeechNormPoint(short intensity, short score)
        {
            _intensity = intensity;
            _score = score;
        }

        public short score
        {
            get { return _score; }
            set { _score = value; }
        }

        public short intensity
        {
            get { return _intensity; }
            set { _intensity = value; }
        }
    }
}
