using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Asks the user to pick one of several choices (radio buttons). The result is the index of the
    /// choice picked, or Cancelled when the user cancelled.
    /// </summary>
    public static class MultipleChoiceDialog
    {
        /// <summary>The result when the dialog was cancelled.</summary>
        public const int Cancelled = -1;

        private sealed class ChoiceForm : Form
        {
            private readonly List<RadioButton> buttons = new List<RadioButton>();

            internal ChoiceForm(string title, string text, bool canCancel, bool topMost, int defaultChoice, IList<string> choices)
            {
                Text = title;
                TopMost = topMost;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterScreen;
                MinimizeBox = false;
                MaximizeBox = false;
                ShowInTaskbar = false;
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                Padding = new Padding(12);

                var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
                layout.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(0, 0, 0, 8) });
                foreach (string choice in choices)
                {
                    var button = new RadioButton { Text = choice, AutoSize = true, Checked = buttons.Count == defaultChoice };
                    buttons.Add(button);
                    layout.Controls.Add(button);
                }
                var buttonRow = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Anchor = AnchorStyles.Right };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                AcceptButton = ok;
                if (canCancel)
                {
                    var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                    CancelButton = cancel;
                    buttonRow.Controls.Add(cancel);
                }
                buttonRow.Controls.Add(ok);
                layout.Controls.Add(buttonRow);
                Controls.Add(layout);
            }

            internal int Choice
            {
                get { return buttons.FindIndex(b => b.Checked); }
            }
        }

        /// <summary>The index of the choice picked; choice defaultChoice is preselected.</summary>
        public static int Show(string title, string text, int defaultChoice, params string[] choices)
        {
            return Show(title, text, false, false, defaultChoice, choices);
        }

        /// <summary>
        /// The index of the choice picked, or Cancelled; canCancel adds a Cancel button, topMost
        /// keeps the dialog above all windows.
        /// </summary>
        public static int Show(string title, string text, bool canCancel, bool topMost, int defaultChoice, string[] choices)
        {
            using (var dialog = new ChoiceForm(title, text, canCancel, topMost, defaultChoice, choices))
            {
                DialogResult answer = dialog.ShowDialog();
                if (answer != DialogResult.OK)
                    return canCancel ? Cancelled : defaultChoice;
                int choice = dialog.Choice;
                return choice < 0 ? defaultChoice : choice;
            }
        }

        /// <summary>Up to seven choices; null choices are left out.</summary>
        public static int Show(string title, string text, int defaultChoice, string choice1, string choice2, string choice3,
            string choice4, string choice5, string choice6, string choice7, bool canCancel)
        {
            var choices = new List<string>();
            foreach (string choice in new[] { choice1, choice2, choice3, choice4, choice5, choice6, choice7 })
            {
                if (choice != null)
                    choices.Add(choice);
            }
            return Show(title, text, canCancel, false, defaultChoice, choices.ToArray());
        }

        /// <summary>The result is a choice, not Cancelled.</summary>
        public static bool IsOk(int result)
        {
            return result != Cancelled;
        }
    }

    /// <summary>
    /// Helpers for Windows Forms menus and controls.
    /// </summary>
    public static class FormsUtil
    {
        /// <summary>
        /// Removes the separators ("-") at the start and end of the menu items and those
        /// following another separator or a hidden item's gap.
        /// </summary>
        public static void PossiblyPrune(Menu.MenuItemCollection items)
        {
            bool previousWasSeparator = true;
            for (int i = 0; i < items.Count; i++)
            {
                MenuItem item = items[i];
                if (!item.Visible)
                    continue;
                bool isSeparator = item.Text == "-";
                if (isSeparator && previousWasSeparator)
                {
                    items.RemoveAt(i);
                    i--;
                    continue;
                }
                previousWasSeparator = isSeparator;
            }
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (!items[i].Visible)
                    continue;
                if (items[i].Text != "-")
                    break;
                items.RemoveAt(i);
            }
        }
    }
}
