/*
 * Wraps a WPF view and its view model as a WinForms wizard page. The view is hosted in an
 * ElementHost that fills the page, and every wizard call and enabled-state query goes straight to
 * the view model. The view model reports button-state changes back through ButtonEnableChange.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using BriteMex.Utility;
using IxbeVel.Immittance.Presentation.Interface.Wizard;

namespace BriteMex.Plugin.Immittance2
{
    /// <summary>
    /// A page of the platform's wizard (GenericWizard) that shows a WPF view; its steps and buttons
    /// are those of the view's model.
    /// </summary>
    internal sealed class WpfWizardPage : WizardBase, IButtonEnableSink
    {
        private readonly IWizardPage _viewModel;

        public WpfWizardPage(FrameworkElement view, IWizardPage viewModel, string caption)
        {
            _viewModel = viewModel;
            // Set before the view is hosted, so its bindings resolve against the view model from
            // the start.
            view.DataContext = viewModel;
            Text = caption;
            // A view without a set size gives 0.
            HeightOfView = double.IsNaN(view.Height) ? 0 : (int)view.Height;
            // The cast truncates, so a width of 250.7 gives 250.
            WidthOfView = double.IsNaN(view.Width) ? 0 : (int)view.Width;
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = view });
            // Registered last, once the page is fully built, so a callback from the view model
            // finds a complete page.
            viewModel.SetButtonEnableSink(this);
        }

        public int HeightOfView { get; private set; }

        public int WidthOfView { get; private set; }

        public void ButtonEnableChange()
        {
            OnBtnEnableChanged();
        }

        public override void Activate() { _viewModel.Activate(); }
        public override void Deactivate() { _viewModel.Deactivate(); }
        public override bool Back() { return _viewModel.Back(); }
        public override bool Next() { return _viewModel.Next(); }
        public override bool Finish() { return _viewModel.Finish(); }
        public override void Cancel() { _viewModel.Cancel(); }
        public override bool PreviousEnabled { get { return _viewModel.PreviousEnabled; } }
        public override bool NextEnabled { get { return _viewModel.NextEnabled; } }
        public override bool FinishEnabled { get { return _viewModel.FinishEnabled; } }
        public override bool ShowPage { get { return _viewModel.ShowPage; } }
    }
}
