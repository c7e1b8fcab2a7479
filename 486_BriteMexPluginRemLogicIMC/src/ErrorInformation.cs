namespace BriteMex.Plugin.Rem.Logic.IMC
{
    /// <summary>
    /// Contains error informations from the IMC server
    /// </summary>
    public class ErrorInformation
    {
        /// <summary>
        /// Public fields with no validation. Either may stay at its default.
        /// </summary>
        public ErrorCode ErrorCode;
        public string ErrorDescription;
    }
}
