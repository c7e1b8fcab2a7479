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
        ct_User3,
        RecdCouplerType0 = Unknown,

        // The names the RECD parser gives the coupler types, in the same order.
        Nil = ct_None,
        Loo_Ben = ct_RealEar,
        Knon9a = ct_711,
        Ha2 = ct_2cc,
        Iec318 = ct_FreibKK,
        A10 = ct_FreibKKK,
        D3 = ct_User1,
        D5 = ct_User2,
        Fl = ct_User3
    }
}
