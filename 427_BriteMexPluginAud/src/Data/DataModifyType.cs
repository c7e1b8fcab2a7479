namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>Types of data modification</summary>
    public enum DataModifyType
    {
        /// <summary>Store Point</summary>
        StorePoint,

        /// <summary>Delete Point</summary>
        DeletePoint,

        /// <summary>Modify Point</summary>
        ModifyPoint,

        /// <summary>Delete Curve</summary>
        DeleteCurve,

        /// <summary>Store Masking Curve</summary>
        StoreMaskingThreshold,

        /// <summary>Delete Masking Curve</summary>
        DeleteMaskingThreshold,

        /// <summary>Comment change</summary>
        ChangeComment,

        /// <summary>Swap Curve</summary>
        SwapCurves,

        /// <summary>Swap Whole Curve</summary>
        SwapAllCurves,
        // aud-ui: names the Itera/Xeta driver (418) uses
        New = StorePoint,
        Modify = ModifyPoint,
    }
}
