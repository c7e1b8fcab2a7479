/*
 * Lists four test modality values: DpOae, DpIo, TeOae and SOae.
 */
using BriteMex.Plugin;

namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    public enum TmTypes
    {
        DpOae,
        DpIo,
        TeOae,
        SOae
    }
}
