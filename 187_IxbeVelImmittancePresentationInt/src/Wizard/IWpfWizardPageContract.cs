/*
 * Abstract class that implements every IWizardPage member except HelpRequested explicitly, with
 * empty bodies or default results. Each bool is therefore false and each string null, and those
 * members are reachable only through an IWizardPage reference.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Presentation.Interface.Wizard
{
    /// <summary>
    /// ExcludeFromCodeCoverage leaves this class out of coverage results.
    /// </summary>
    [SuppressMessage("Performance", "CA1822:Mark members as static")]
    [ExcludeFromCodeCoverage]
    internal abstract class IWpfWizardPageContract : IWizardPage
    {
       void IWizardPage.SetButtonEnableSink(IButtonEnableSink buttonEnableSink) { }

       /// <summary>
       /// Starting with an empty handler keeps the delegate non-null, so raising the event needs no
       /// null check.
       /// </summary>
       public event EventHandler HelpRequested = (e,f) => { };

       void IWizardPage.Activate() { }
        bool IWizardPage.Back() =>  default;
        void IWizardPage.Cancel() { }
        void IWizardPage.Deactivate() { }
        bool IWizardPage.Finish() =>  default;
        bool IWizardPage.Next() =>  default;
        bool IWizardPage.FinishEnabled => default;
        bool IWizardPage.NextEnabled => default;
        bool IWizardPage.PreviousEnabled => default;
        bool IWizardPage.ShowPage => default;
        string IWizardPage.HelpNamespace => default;
        string IWizardPage.HelpKeyword => default;
    }
}
