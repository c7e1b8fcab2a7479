namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Described how masking or speech masking is applied when a HDA headphones was used
    /// </summary>
    public enum IpsiContraBinaural
    {
        /// <summary>
        /// Masking/speech masking is applied ipsilaterally
        /// </summary>
        Ipsi,
        /// <summary> 
        /// Masking/speech masking is applied contralaterally
        /// </summary>
        Contra,
        /// <summary>
        /// Masking/speech masking is applied binaurally, that is, ipsilaterally AND contralaterally
        /// </summary>
        Binaural,
        // names 433's pediatric view uses
        Ipsilateral = Ipsi, ContraLateral = Contra
    }
}
