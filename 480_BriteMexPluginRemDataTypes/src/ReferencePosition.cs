namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Says where the reference sound level is taken, in the undisturbed field or at the head
    /// surface.
    /// </summary>
    public enum ReferencePosition
    {
        UndisturbedField,
        HeadSurface,
    }
}
