/*
 * Extends the shared process-properties contract with a single view-mode toggle.
 */
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    public interface ITeSeProcessProperties : IProcessProperties
    {
        void ToggleViewMode();
    }
}
