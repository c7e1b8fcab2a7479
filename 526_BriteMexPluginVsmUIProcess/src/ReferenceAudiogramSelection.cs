/*
 * Shows a modal dialog for choosing, per ear, which of the session's audiogram actions serve as
 * reference. The caller passes the candidates through AddAudiogramActions and the current choice
 * through SetReferencedAudiograms, and sets the option properties, all before showing the dialog.
 * On Load, Fill builds one list per ear from that shared state. After the dialog closes, the
 * caller reads each ear's choice with GetReferencedAudiograms. The button pressed becomes the
 * DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// Lets the user pick, for each ear, the client's audiogram the simulators use as reference:
    /// one list of the session's audiogram actions per ear (only the editable ears can be changed).
    /// OK applies the choice, Retry stands for "new" (a new audiogram is made and the dialog shown
    /// again), Cancel leaves the references as they are.
    /// </summary>
    public class ReferenceAudiogramSelection : Form
    {
        /// <summary>
        /// Candidates shared by both ears, in the order they were added; every one of them appears
        /// in both lists.
        /// </summary>
        private readonly List<IAction> actions = new List<IAction>();
        /// <summary>
        /// Used only to preselect entries on Load. Keys are looked up as exactly Left and Right,
        /// and a later call for the same ear replaces the earlier array.
        /// </summary>
        private readonly Dictionary<EarStates, IAction[]> referenced = new Dictionary<EarStates, IAction[]>();
        private readonly ListBox left = new ListBox { Dock = DockStyle.Fill };
        private readonly ListBox right = new ListBox { Dock = DockStyle.Fill };
        private readonly Label description = new Label { Dock = DockStyle.Top, Height = 40, Padding = new Padding(8) };

        public ReferenceAudiogramSelection()
        {
            Text = OdsResourceManager.Instance.GetString("strReferenceAudiogram");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 300);

            var lists = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            lists.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            lists.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            // The right ear goes in the first column and the left ear in the second.
            lists.Controls.Add(Group(OdsResourceManager.Instance.GetString("strRight"), right), 0, 0);
            lists.Controls.Add(Group(OdsResourceManager.Instance.GetString("strLeft"), left), 1, 0);

            // With right-to-left flow the first button added sits rightmost, so the order from the
            // right is Cancel, OK, New.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            var cancel = new Button { Text = OdsResourceManager.Instance.GetString("strCancel"), DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var renew = new Button { Text = OdsResourceManager.Instance.GetString("strNew"), DialogResult = DialogResult.Retry };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            buttons.Controls.Add(renew);
            // The Fill-docked panel must be added first: WinForms docks the last-added control
            // first, so the description takes the top, the buttons take the bottom, and the lists
            // get what is left.
            Controls.Add(lists);
            Controls.Add(buttons);
            Controls.Add(description);
            AcceptButton = ok;
            CancelButton = cancel;
            // Lets the form see F1 even while a list has the focus.
            KeyPreview = true;
            KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.F1 && HelpNamespace != null)
                    Help.ShowHelp(this, HelpNamespace, HelpNavigator.KeywordIndex, HelpKeyword);
            };
            // Filling at Load means that options and data set after construction but before
            // showing take effect. Changes made after Load do not refill the lists.
            Load += delegate { Fill(left, EarStates.Left); Fill(right, EarStates.Right); };
        }

        private static GroupBox Group(string text, Control content)
        {
            var group = new GroupBox { Dock = DockStyle.Fill, Text = text };
            group.Controls.Add(content);
            return group;
        }

        /// <summary>Several audiograms may be chosen per ear.</summary>
        public bool Mulitselect { get; set; }

        /// <summary>The ears whose reference may be changed.</summary>
        public EarStates EditableEars { get; set; }

        /// <summary>"None" may be chosen for an ear.</summary>
        public bool CanReturnNone { get; set; }

        public string Description
        {
            get { return description.Text; }
            set { description.Text = value; }
        }

        public string HelpKeyword { get; set; }

        public string HelpNamespace { get; set; }

        public void AddAudiogramActions(IAction[] audiogramActions)
        {
            if (audiogramActions != null)
                actions.AddRange(audiogramActions);
        }

        public void SetReferencedAudiograms(IAction[] audiograms, EarStates ear)
        {
            referenced[ear] = audiograms;
        }

        /// <summary>The audiograms chosen for the ear (empty when none).</summary>
        public IAction[] GetReferencedAudiograms(EarStates ear)
        {
            // Any value other than Left reads the right-ear list.
            ListBox list = ear == EarStates.Left ? left : right;
            var chosen = new List<IAction>();
            // The None entry has a null Action and is skipped, so choosing None gives the same
            // empty array as choosing nothing. Before Load the lists are empty, so the result is
            // empty too.
            foreach (Item item in list.SelectedItems)
            {
                if (item.Action != null)
                    chosen.Add(item.Action);
            }
            return chosen.ToArray();
        }

        private void Fill(ListBox list, EarStates ear)
        {
            // In single mode each SetSelected below replaces the previous selection, so if several
            // referenced actions match, only the last one in list order stays selected.
            list.SelectionMode = Mulitselect ? SelectionMode.MultiExtended : SelectionMode.One;
            list.Items.Clear();
            // When present, None is always at index 0.
            if (CanReturnNone)
                list.Items.Add(new Item(null));
            IAction[] current;
            // If no references were set for this ear, current stays null and nothing is
            // preselected.
            referenced.TryGetValue(ear, out current);
            foreach (IAction action in actions)
            {
                int index = list.Items.Add(new Item(action));
                // Matching uses Equals through Array.IndexOf. A referenced action that is not
                // among the candidates is not shown, so it drops out of the result.
                if (current != null && Array.IndexOf(current, action) >= 0)
                    list.SetSelected(index, true);
            }
            // A list is enabled only when EditableEars is Both or exactly this ear. A disabled
            // list keeps its preselection, so GetReferencedAudiograms still returns that ear's
            // existing references.
            bool editable = EditableEars == EarStates.Both || EditableEars == ear;
            list.Enabled = editable;
        }

        private class Item
        {
            public Item(IAction action)
            {
                Action = action;
            }

            public IAction Action { get; private set; }

            public override string ToString()
            {
                if (Action == null)
                    return OdsResourceManager.Instance.GetString("strNone");
                // Shows the action's time in the current culture's general short date/time
                // pattern, or the action's own text when it has no ActionData.
                return Action.ActionData != null ? Action.ActionData.ActionId.DateTime.ToString("g") : Action.ToString();
            }
        }
    }
}
