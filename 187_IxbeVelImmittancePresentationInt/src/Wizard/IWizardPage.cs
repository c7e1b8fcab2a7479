/*
 * Declares the page side of a wizard. Back, Next and Finish return bool, flag properties report
 * the enabled state of the buttons, and help is described by a namespace, a keyword and an event.
 * SetButtonEnableSink hands the page an IButtonEnableSink, whose ButtonEnableChange takes no
 * arguments.
 */
using System;

namespace IxbeVel.Immittance.Presentation.Interface.Wizard
{
    public interface IButtonEnableSink
    {
        void ButtonEnableChange();
    }

    public interface IWizardPage
    {
        void SetButtonEnableSink(IButtonEnableSink buttonEnableSink);
        void Activate();
        void Deactivate();
        bool Back();
        void Cancel();
        bool Finish();
        bool Next();
        bool FinishEnabled { get; }
        bool NextEnabled { get; }
        bool PreviousEnabled { get; }
        bool ShowPage { get; }
        string HelpNamespace { get; }
        string HelpKeyword { get; }

        event EventHandler HelpRequested;
    }
}
