namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// How ToggleButtonWithCheckFreeze treats a click: as a plain toggle (NoFreeze, FreezeToXor
    /// keeps what the toggle gave), or held checked or unchecked whatever the click.
    /// </summary>
    public enum FreezeStatus
    {
        NoFreeze,
        FreezeToXor,
        FreezeToChecked,
        FreezeToUnchecked
    }
}
