using System;

namespace BriteMex.Plugin.Aud
{
    /// <summary> Pediatric Response Type </summary>
    public enum PediatricResponseType
    { 
        /// <summary>
        /// Implicit values 0 to 2. Keep this order, or any stored numeric response changes meaning.
        /// </summary>
        Positive,
        Negative,
        Uncertain
    }
}
