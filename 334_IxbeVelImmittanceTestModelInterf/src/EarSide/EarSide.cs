namespace IxbeVel.Immittance.TestModel.Interface.EarSide
{
    /// <summary>
    /// The side a device output is set up for; the OtoFlex settings packet sends the stimulus
    /// output once per side, right first.
    /// </summary>
    public enum EarSide
    {
        Left,
        Right,
    }
}
