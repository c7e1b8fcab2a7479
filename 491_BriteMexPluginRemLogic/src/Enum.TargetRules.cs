namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// One audiogram point, pairing a frequency with its hearing level in dB HL.
    /// </summary>
    public struct DSLElement
    {
        public short Freq;
        public double Level; //Level in dB HL
    }
}
