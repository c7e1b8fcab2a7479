namespace IxbeVel.Pmm.RecdModel.Interface
{
    /// <summary>
    /// Unknown is value zero and thus the default; it is separate from ct_None.
    /// </summary>
    public enum RecdCouplerType
    {
        Unknown,

        ct_None ,
        ct_RealEar,
        ct_711,
        ct_2cc,
        ct_FreibKK,
        ct_FreibKKK,
        ct_User1,
        ct_User2,
        ct_User3
    }
}
