namespace IxbeVel.Immittance.DataModel.Interface
{
    /// <summary>
    /// Values of ITest.DataLevel: a test measured or stored with its full impedance data
    /// has level 0, the level every source in the tree writes (128's Noah conversions, the devices).
    /// </summary>
    public static class DataLevels
    {
        public const int Impedance = 0;
    }
}
