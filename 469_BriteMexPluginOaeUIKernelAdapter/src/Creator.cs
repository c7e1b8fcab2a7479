namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    /// <summary>
    /// Who wrote an imported OAE session, as the converters tell it from the session format and the
    /// action's module id: this program (ZalriVio), a Capella device, a plain Noah record, or
    /// another maker (shown as third-party data).
    /// </summary>
    internal enum Creator
    {
        ZalriVio,
        Capella,
        Noah,
        Other
    }
}
