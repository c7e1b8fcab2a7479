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
        Uncertain,
        // names 423 uses (other version)
        DeletePoint = 12288, StorePresentatedNoResponse = 12289, StorePresentatedResponse = 12290,
        // names 433's pediatric player buttons use (other version): heard, maybe heard, not heard
        Heard = Positive, MaybeHeard = Uncertain, NotHeard = Negative,
        // names the audiometry external reporting (287) uses (other version)
        rtAccepted = Positive, rtRejected = Negative, rtPostponed = Uncertain
    }
}
