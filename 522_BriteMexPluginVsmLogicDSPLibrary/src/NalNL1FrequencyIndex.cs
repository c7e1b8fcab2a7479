namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{
    /// <summary>
    /// The 19 third-octave frequencies of the NAL-NL1 library, in its index order (125 Hz to 8 kHz).
    /// </summary>
    public enum NalNL1FrequencyIndex
    {
        Hz125, Hz160, Hz200, Hz250, Hz315, Hz400, Hz500, Hz630, Hz800,
        Hz1K, Hz1_25K, Hz1_6K, Hz2K, Hz2_5K, Hz3_15K, Hz4K, Hz5K, Hz6_3K, Hz8K
    }
}
