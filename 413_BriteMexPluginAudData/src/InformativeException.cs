using System;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// An error of the audiometer driver whose message is meant to be shown to the user as it is.
    /// </summary>
    [Serializable]
    public class InformativeException : ApplicationException
    {
        public InformativeException(string s)
            : base(s)
        {
        }
    }
}
