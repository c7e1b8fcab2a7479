namespace BriteMex.Plugin.Aud
{
    /// <summary>MinIA interface.</summary>
    public interface IMinIA
    {
        /// <summary>Get frequency of minimum IA.</summary>
        int Frequency { get; }

        /// <summary>Get/set level of minimum IA.</summary>
        int Level { get; set; }
    }
}
