namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes level change.</summary>
    public enum LevelChange
    {
        /// <summary>Fixed.</summary>
        Fixed,
        /// <summary>Relative.</summary>
        Relative,
    }
}
