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
        // names the Itera/Xeta driver (418) uses
        New = StorePoint,
        // names 423 uses (other version); Store, SetDataPoint and Modify are its names for a stored and a changed point,
        // Delete and DeleteDataPoint for a deleted one, SetMaskingThreshold for a stored masking threshold
        AddPulsedAudiogram = 12288, AddToneAudiogram = 12289, ClearHughsonWestlakeTestData = 12290, ClearOperationalData = 12291, Delete = DeletePoint, DeleteAll = 12293, DeleteData = 12294, DeleteDataPoint = DeletePoint, DeletePlotData = 12296, DeleteSpeechCurve = 12297, DeleteTestData = 12298, DeleteToneCurve = 12299, Modify = ModifyPoint, SelectMeasCond = 12301, SetDLIComment = 12302, SetDataPoint = StorePoint, SetMaskingThreshold = StoreMaskingThreshold, SetSISIComment = 12305, SpeechDataModified = 12306, Store = StorePoint, SwapCurve = 12308,
        // names the audio device (421) uses; Add is its store of a point
        Add = StorePoint,
        CurveDelete = DeleteCurve,
        MaskingThreshold = StoreMaskingThreshold,
        // name 432 uses for the SISI/DLI comment change
        Comments = ChangeComment,
        // names 433's speech views store with: a new speech point, and one that replaces the
        // point of the measurement with the same index (as 423's SpeechDataHandler stores with StorePoint/ModifyPoint)
        Create = StorePoint, Overwrite = ModifyPoint
    }
}
