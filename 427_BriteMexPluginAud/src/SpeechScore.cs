namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Holds no data; only the default constructor is defined.
    /// </summary>
    public class SpeechScore
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpeechScore()
        {

        }
    }
}
