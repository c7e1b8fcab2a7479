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
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        HA_to_Ear,
        MeasurementPoint,
        // names the REM configuration (477) uses
        Plus10,
        TYMP_MEMBRANE,
    }
}
