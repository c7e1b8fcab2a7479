namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes level change.</summary>
    public enum LevelChange
    {
        /// <summary>Fixed.</summary>
        Fixed,
        /// <summary>Relative.</summary>
        Relative,
        // names 432 uses (other version): the level given with the change (not a relative step)
        Specified = Fixed
    }
}
