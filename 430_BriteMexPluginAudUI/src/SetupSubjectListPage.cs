/*
 * Shows the wizard's clients in a two-column list, with each row's name in the first column and a
 * dot in the second when that client is marked tested. The list is filled from
 * setupSubjectWizard.ClientList the first time the page becomes visible. After that the ListView
 * itself holds the working data: each item's Tag carries its ClientTest, and its Name carries a
 * unique integer key. Add and Edit both open a modal ClientDetailsForm, and its FormClosing
 * handler validates the Id, rejects duplicates, and then appends or replaces a row, keeping the
 * dialog open when a check fails. The editing flag tells that handler which of the two paths
 * applies, and the ClientList property reads the rows back out.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using IxbeVel.MeasurementMetaData.Interface;
    using BriteMex.Utility;

    public class SetupSubjectListPage : WizardBase, IJalvetroWizardPage
    {
        #region Private Variables

        /// <summary>
        /// Dialog currently open for adding or editing; a new instance is created for each open and
        /// is disposed in frm_FormClosing.
        /// </summary>
        private ClientDetailsForm frm;

        private readonly ISetupSubjectWizard setupSubjectWizard;

        private readonly ListViewSortManager sortManager;

        /// <summary>
        /// Set once the list has been loaded, so later visibility changes keep the user's edits
        /// instead of reloading from the wizard.
        /// </summary>
        private bool listRetrieved;

        /// <summary>
        /// Source of each item's Name key; in this class it is only ever incremented, so a key is
        /// not reused after a row is removed.
        /// </summary>
        private int itemKey;

        /// <summary>
        /// Chooses between EditItem and AddItem in frm_FormClosing; set by EditSubject and cleared
        /// once the dialog actually closes.
        /// </summary>
        private bool editing;

        /// <summary>
        /// Key of the row being edited, which EditItem uses to locate that row again through
        /// Items.Find even if sorting has moved it.
        /// </summary>
        private int editItemKey;

        /// <summary>
        /// Value copy (ClientTest is a struct) of the selected row taken before editing; it
        /// supplies the original Id for the duplicate check and the Tested flag to carry over.
        /// </summary>
        private ClientTest editClient;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label textLabel;

        private System.Windows.Forms.ListView listView1;

        private System.Windows.Forms.ColumnHeader columnHeaderSubject;

        private System.Windows.Forms.ColumnHeader columnHeaderTested;

        private System.Windows.Forms.Button buttonAdd;

        private System.Windows.Forms.Button buttonEdit;

        private System.Windows.Forms.Button buttonRemove;

        private System.Windows.Forms.Button buttonClearTested;

        #endregion

        #region Constructor

        public SetupSubjectListPage(ISetupSubjectWizard setupSubjectWizard, string helpNameSpace, string helpKeyword)
        {
            this.setupSubjectWizard = setupSubjectWizard;

            InitializeComponent();

            this.SetHelp(this.Controls, helpNameSpace, helpKeyword);
            this.Text = string.Format(StringResource.SetupSubjectList, ClientProvider.AlternativeClientInitialCap);

            this.VisibleChanged += new EventHandler(SetupSubjectListPage_VisibleChanged);
            listView1.SelectedIndexChanged += new EventHandler(listView1_SelectedIndexChanged);
            listView1.SelectedItems.Clear();

            this.buttonRemove.FlatStyle = this.buttonEdit.FlatStyle = this.buttonClearTested.FlatStyle = FlatStyle.Popup;
            this.textLabel.Font = SystemFonts.DialogFont;
            this.textLabel.Text = string.Format(this.textLabel.Text, ClientProvider.AlternativeClient);
            this.listView1.Columns[0].Text = ClientProvider.AlternativeClientInitialCap;
            // Both columns are sorted as text.
            sortManager = new ListViewSortManager(
                this.listView1,
                new[] { typeof(ListViewTextSort), typeof(ListViewTextSort) });
        }
        #endregion

        #region Control event handlers

        private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (Disposing && IsDisposed)
                return;

            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Edit and Remove act on the selection, so they need at least one selected row.
            this.buttonEdit.Enabled = this.buttonRemove.Enabled = this.listView1.SelectedItems.Count > 0;

            bool enableClearTested = false;

            // Clear tested is only enabled if someone has been tested.
            foreach (ListViewItem item in this.listView1.Items)
            {
                // Every item is created with a ClientTest Tag, which this cast relies on.
                if (((ClientTest)item.Tag).Tested)
                {
                    enableClearTested = true;
                }
            }

            this.buttonClearTested.Enabled = enableClearTested;
        }

        private void SetupSubjectListPage_VisibleChanged(object sender, System.EventArgs e)
        {
            // Loading happens only on the first time the page is shown.
            if (Visible == true
                && listRetrieved == false)
            {
                this.listView1.Items.Clear();

                foreach (ClientTest clientTest in setupSubjectWizard.ClientList)
                {
                    // Add to this list.
                    ListViewItem item = new ListViewItem();

                    // Set the text.
                    item.Text = clientTest.Client.ToString();

                    // Set the client.
                    item.Tag = clientTest;

                    // Set the key.
                    item.Name = itemKey.ToString(CultureInfo.InvariantCulture);

                    // Increment the itemKey.
                    itemKey++;

                    // Add a dot to the second column if testing has been done.
                    if (clientTest.Tested == true)
                    {
                        // Only tested rows get a second subitem; untested rows have just the first
                        // column.
                        item.SubItems.Add(StringResource.Dot);
                    }

                    this.listView1.Items.Add(item);
                }

                // Sort.
                this.listView1.Sort();

                listRetrieved = true;
                UpdateButtons();
            }
        }

        /// <summary>
        /// Rewrites the second column of every row from its Tested flag.
        /// </summary>
        private void RefreshListView()
        {
            foreach (ListViewItem item in this.listView1.Items)
            {
                ClientTest clientTest = (ClientTest)item.Tag;

                if (clientTest.Tested == true)
                {
                    item.SubItems[1].Text = StringResource.Dot;
                }
                else
                {
                    item.SubItems[1].Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns true when every character is a space (code 32), and also for an empty string;
        /// for example "  " gives true, while " a" and a tab give false.
        /// </summary>
        private static bool OnlyWhiteSpaces(string checkString)
        {
            bool whiteSpacesOnly = true;

            foreach (char checkChar in checkString)
            {
                if (checkChar != 32)
                {
                    whiteSpacesOnly = false;
                }
            }
            return whiteSpacesOnly;
        }

        /// <summary>
        /// Runs before the dialog closes. On OK, setting e.Cancel keeps the modal form open with a
        /// warning so the user can correct the Id; any other result changes nothing in the list.
        /// </summary>
        private void frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.frm.DialogResult == DialogResult.OK)
            {
                Actors actors = this.frm.Actors;

                // An Id that is empty or made only of spaces is rejected.
                if (actors.Client.Id == string.Empty || OnlyWhiteSpaces(actors.Client.Id))
                {
                    e.Cancel = true;
                    this.frm.ShowIdWarning(StringResource.InvalidId);
                    return;
                }

                // The new record starts with Tested false; EditItem copies the original flag
                // across when editing.
                ClientTest clientTest = new ClientTest { Client = actors.Client };

                if (editing == true)
                {
                    if (EditItem(clientTest, this.frm) == false)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else if (this.AddItem(clientTest, this.frm) == false)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Reached only when the dialog really closes, so a cancelled OK keeps editing set and
            // the retry still edits.
            editing = false;

            frm.Hide();
            frm.Dispose();
        }

        /// <summary>
        /// Rejects an Id already present in any row, otherwise appends a row with a fresh key and
        /// no second column.
        /// </summary>
        private bool AddItem(ClientTest clienTest, ClientDetailsForm frm)
        {
            if (this.FindItemWithId(clienTest.Client.Id) != null)
            {
                frm.ShowIdWarning(StringResource.DuplicateClientId);
                return false;
            }

            // Add to this list.
            ListViewItem item = new ListViewItem();
            item.Tag = clienTest;
            item.Text = clienTest.Client.ToString();
            item.Name = itemKey.ToString(CultureInfo.InvariantCulture);
            itemKey++;
            this.listView1.Items.Add(item);

            return true;
        }

        private bool EditItem(ClientTest clienTest, ClientDetailsForm frm)
        {
            // The duplicate check runs only when the Id changed, so keeping the row's own Id is
            // not reported as a clash with itself.
            if (clienTest.Client.Id != this.editClient.Client.Id)
            {
                if (this.FindItemWithId(clienTest.Client.Id) != null)
                {
                    frm.ShowIdWarning(StringResource.DuplicateClientId);
                    return false;
                }
            }

            clienTest.Tested = this.editClient.Tested;

            // Looks up the row by its Name key, searching the item keys only and not subitems.
            var selectedItems = this.listView1.Items.Find(editItemKey.ToString(CultureInfo.InvariantCulture), false);
            int selectedIndex = selectedItems[0].Index;
            // The row is taken out and put back at its old index after its Tag and text are
            // replaced.
            this.listView1.Items.Remove(selectedItems[0]);
            selectedItems[0].Tag = clienTest;
            selectedItems[0].Text = clienTest.Client.ToString();

            // Set the second column
            if (this.editClient.Tested == true)
            {
                // A previously tested client keeps its dot.
                selectedItems[0].SubItems.Add(StringResource.Dot);
            }

            this.listView1.Items.Insert(selectedIndex, selectedItems[0]);

            return true;
        }

        /// <summary>
        /// Marks the page as editing, then copies the selected row's client and Tested flag into
        /// editClient and into the Actors shown by the form. It also records the row's key and
        /// shows the dialog modally; frm_FormClosing applies the result.
        /// </summary>
        private void EditSubject()
        {
            editing = true;
            if (this.listView1.SelectedItems.Count > 0)
            {
                this.frm = new ClientDetailsForm();

                Actors actors;
                actors = new Actors();
                this.editClient.Client = actors.Client =
                    ((ClientTest)(this.listView1.SelectedItems[0].Tag)).Client;
                this.editClient.Tested = ((ClientTest)(this.listView1.SelectedItems[0].Tag)).Tested;

                // Name holds the key written with InvariantCulture, which is parsed back here.
                this.editItemKey = System.Convert.ToInt32(this.listView1.SelectedItems[0].Name);

                this.frm.Actors = actors;

                frm.FormClosing += new FormClosingEventHandler(this.frm_FormClosing);
                frm.ShowDialog();

                frm.Refresh();
            }
        }
        /// <summary>
        /// Linear scan that returns the first row whose client Id equals id by ordinal string
        /// comparison, or null when none match.
        /// </summary>
        private ListViewItem FindItemWithId(string id)
        {

            foreach (ListViewItem item in this.listView1.Items)
            {
                if (((ClientTest)item.Tag).Client.Id == id)
                {
                    return item;
                }
            }

            return null;
        }

        #endregion

        #region IWizardPage Members

        /// <summary>
        /// The user can always move on from this page.
        /// </summary>
        public override bool NextEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This page never finishes the wizard.
        /// </summary>
        public override bool FinishEnabled
        {
            get
            {
                return false;
            }
        }

        public override bool Next()
        {
            return true;
        }

        public override void Cancel()
        {
            // Save the client data without cancelling the program.
            setupSubjectWizard.SaveClients(false);
        }

        #endregion

        /// <summary>
        /// Builds a new list on each read, in current display order, holding copies of the rows'
        /// ClientTest values.
        /// </summary>
        public List<ClientTest> ClientList
        {
            get
            {
                var returnList = new List<ClientTest>();
                foreach (ListViewItem item in this.listView1.Items)
                {
                    returnList.Add((ClientTest)item.Tag);
                }

                return returnList;
            }
        }

        /// <summary>
        /// editing is false here, left so by the previous close, so the closing handler takes the
        /// add path.
        /// </summary>
        private void buttonAdd_Click(object sender, System.EventArgs e)
        {
            this.frm = new ClientDetailsForm();
            frm.FormClosing += new FormClosingEventHandler(this.frm_FormClosing);
            frm.ShowDialog();

            frm.Refresh();
        }

        private void buttonEdit_Click(object sender, System.EventArgs e)
        {
            EditSubject();
        }

        /// <summary>
        /// Removes every selected row.
        /// </summary>
        private void RemoveSelected()
        {
            foreach (ListViewItem item in this.listView1.SelectedItems)
            {
                this.listView1.Items.Remove(item);
            }
        }

        private void buttonRemove_Click(object sender, System.EventArgs e)
        {
            RemoveSelected();
        }

        private void listView1_DoubleClick(object sender, System.EventArgs e)
        {
            EditSubject();
        }

        private void buttonClearTested_Click(object sender, System.EventArgs e)
        {
            // Select all the items that have been tested.
            foreach (ListViewItem item in listView1.Items)
            {
                // Selects only the tested rows, so RemoveSelected removes just those rows.
                item.Selected = ((ClientTest)item.Tag).Tested == true;
            }

            // Call RemoveSelected
            RemoveSelected();

            // Deselect everything.
            this.listView1.SelectedItems.Clear();

            // Refresh button states.
            UpdateButtons();
        }

        private void listView1_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void SetupSubjectListPage_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void listView1_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void SetupSubjectListPage_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void buttonAdd_KeyDown(object sender, KeyEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text and layout come from resources. The list is in Details view with full-row select
        /// and ascending sorting, and the click, double-click and key handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetupSubjectListPage));
            this.textLabel = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeaderSubject = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTested = new System.Windows.Forms.ColumnHeader();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonClearTested = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // textLabel
            //
            resources.ApplyResources(this.textLabel, "textLabel");
            this.textLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.textLabel.ForeColor = System.Drawing.Color.White;
            this.textLabel.Name = "textLabel";
            //
            // listView1
            //
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSubject,
            this.columnHeaderTested});
            this.listView1.FullRowSelect = true;
            this.listView1.Name = "listView1";
            this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
            //
            // columnHeaderSubject
            //
            resources.ApplyResources(this.columnHeaderSubject, "columnHeaderSubject");
            //
            // columnHeaderTested
            //
            resources.ApplyResources(this.columnHeaderTested, "columnHeaderTested");
            //
            // buttonAdd
            //
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.ForeColor = SystemColors.ControlText;
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            this.buttonAdd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonAdd_KeyDown);
            //
            // buttonEdit
            //
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.ForeColor = SystemColors.ControlText;
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            //
            // buttonRemove
            //
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.ForeColor = SystemColors.ControlText;
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            //
            // buttonClearTested
            //
            resources.ApplyResources(this.buttonClearTested, "buttonClearTested");
            this.buttonClearTested.ForeColor = SystemColors.ControlText;
            this.buttonClearTested.Name = "buttonClearTested";
            this.buttonClearTested.UseVisualStyleBackColor = true;
            this.buttonClearTested.Click += new System.EventHandler(this.buttonClearTested_Click);
            //
            // this
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(0xff, 0x47, 0x6f, 0xd6);
            this.Controls.Add(this.buttonClearTested);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.textLabel);
            this.Name = "SetupSubjectListPage";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SetupSubjectListPage_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
