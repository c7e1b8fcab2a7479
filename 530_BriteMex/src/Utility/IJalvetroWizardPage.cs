using System;

namespace BriteMex.Utility
{
    /// <summary>
    /// A page of a wizard: the wizard form activates it, asks it to go on (Next/Back/Finish/Cancel)
    /// and enables its buttons from the Enabled properties, re-reading them on BtnEnableChanged.
    /// Next/Back/Finish return false to keep the wizard on the page.
    /// </summary>
    public interface IJalvetroWizardPage
    {
        void Activate();
        bool Back();
        void Cancel();
        void Deactivate();
        bool Finish();
        bool Next();
        bool FinishEnabled { get; }
        bool NextEnabled { get; }
        bool PreviousEnabled { get; }
        /// <summary>False when the wizard should skip the page.</summary>
        bool ShowPage { get; }
        event EventHandler BtnEnableChanged;
    }
}
