namespace BriteMex.Kernel.Data.Noah4
{
    /// <summary>
    /// The last callback from NOAH that was accepted, which tells what a following disconnect
    /// means.
    /// </summary>
    internal enum LastCallBack
    {
        None,
        SwitchPatient,
        Close,
    }
}
