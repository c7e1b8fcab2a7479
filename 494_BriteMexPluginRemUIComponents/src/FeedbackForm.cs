/*
 * Modal question with three buttons, each recording its action and closing the dialog with OK, so
 * the caller reads FeedbackAction after ShowDialog. Without a control box the title bar offers no
 * close button; if the form is closed another way, the action stays at its initial Stop.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>Asks what to do on feedback: stop, resume or reset the measurement.</summary>
    public class FeedbackForm : Form
    {
        public FeedbackAction FeedbackAction { get; private set; } = FeedbackAction.Stop;

        public FeedbackForm()
        {
            Text = StringResource.strFeedbackFormTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
            ControlBox = false;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.Add(new Label { Text = StringResource.strFeedbackLabel, AutoSize = true });
            AddButton(panel, StringResource.strFeedbackStop, FeedbackAction.Stop);
            AddButton(panel, StringResource.strFeedbackResume, FeedbackAction.Resume);
            AddButton(panel, StringResource.strFeedbackReset, FeedbackAction.Reset);
            Controls.Add(panel);
        }

        private void AddButton(Control panel, string text, FeedbackAction action)
        {
            // The button's OK result closes the modal form only after its Click handlers have run,
            // so the chosen action is already stored when ShowDialog returns.
            var button = new Button { Text = text, AutoSize = true, DialogResult = DialogResult.OK };
            button.Click += (sender, e) => FeedbackAction = action;
            panel.Controls.Add(button);
        }
    }
}
