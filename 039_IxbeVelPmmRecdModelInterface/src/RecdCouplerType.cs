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
        Fl = ct_User3,
        // The PMM external reporting data's (351) names of the coupler types, in the order its RECD parser pairs them with the PMM RECD model's (the same order as the members above); _nr = unknown
        _nr = Unknown,
        _2AC = ct_None,
        _2BA = ct_RealEar,
        _2CA = ct_711,
        _2C = ct_2cc,
        _2CC = ct_FreibKK,
        _2CM = ct_FreibKKK,
        _kb_50b_10_16 = ct_User1,
        _kb_50b_10_16_tube = ct_User2,
        _kb_50b_8_11 = ct_User3,
    }
}
