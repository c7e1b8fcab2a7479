namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Which context menu a click on a graph opens: the plain one, store only, store and delete,
    /// store as masking threshold, the masking menus, or the selection of a point.
    /// </summary>
    public enum GraphContextMenuMode
    {
        Default,
        StoreOnly,
        StoreAndDelete,
        StoreMaskingThreshold,
        Masking,
        MaskingNoDelete,
        CM_SELECT
    }
}
