using System;
using System.Drawing;
using System.Windows.Forms;

using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The dialog of the subject list page (SetupSubjectListPage) that adds or edits one client: ID,
    /// names, birth date and gender. OK closes it with DialogResult.OK; the page then reads Actors and,
    /// when it refuses the ID, cancels the close and calls ShowIdWarning, so the dialog stays open for
    /// the user to correct the ID.
    /// </summary>
    public class ClientDetailsForm : Form
    {
        private readonly TextBox idTextBox = new TextBox();
        private readonly TextBox lastNameTextBox = new TextBox();
        private readonly TextBox firstNameTextBox = new TextBox();
        private readonly TextBox birthDateTextBox = new TextBox();
        private readonly ComboBox genderComboBox = new ComboBox();
        private readonly ErrorProvider idErrorProvider = new ErrorProvider();

        /// <summary>
        /// The client as it was handed in. Its other fields (address, telephone, ...) are kept on the
        /// client handed back, as this dialog does not show them.
        /// </summary>
        private Client client = new Client();
        private string userInitials;
        private string userName;

        public ClientDetailsForm()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 6, Padding = new Padding(8), Name = "clientTable" };
            AddRow(table, 0, "ID", idTextBox);
            AddRow(table, 1, "Last name", lastNameTextBox);
            AddRow(table, 2, "First name", firstNameTextBox);
            AddRow(table, 3, "Birth date", birthDateTextBox);
            genderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            genderComboBox.Items.AddRange(new object[] { Gender.Unknown, Gender.Male, Gender.Female });
            genderComboBox.SelectedItem = Gender.Unknown;
            AddRow(table, 4, "Gender", genderComboBox);

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "okButton" };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "cancelButton" };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            table.Controls.Add(buttons, 0, 5);
            table.SetColumnSpan(buttons, 2);

            idTextBox.TextChanged += (sender, e) => idErrorProvider.SetError(idTextBox, string.Empty);

            Controls.Add(table);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 200);
            Name = "ClientDetailsForm";
        }

        /// <summary>
        /// The user and the client shown. Setting it fills the fields; reading it gives the client
        /// with the values entered.
        /// </summary>
        public Actors Actors
        {
            get
            {
                // A new client object: the page compares the ID entered with the one of the client it
                // handed in.
                var c = client;
                var gender = genderComboBox.SelectedItem is Gender ? (Gender)genderComboBox.SelectedItem : Gender.Unknown;
                var edited = new Client(idTextBox.Text, lastNameTextBox.Text, firstNameTextBox.Text, c.MiddleName, birthDateTextBox.Text, gender,
                                        c.SocialSecurityNo, c.Occupation, c.Physician, c.Title,
                                        c.Address1, c.Address2, c.Address3, c.PostalCode, c.City, c.State, c.Country,
                                        c.HomeTelephone, c.WorkTelephone, c.MobileTelephone, c.Email,
                                        c.Insurance1, c.Insurance2, c.Salutation, c.Referral, c.CreatedDate, c.CreatedBy,
                                        c.Other1, c.Other2, c.IsActive);
                return new Actors(userInitials, userName, edited);
            }
            set
            {
                userInitials = value == null ? null : value.UserInitials;
                userName = value == null ? null : value.UserName;
                client = value == null || value.Client == null ? new Client() : value.Client;
                idTextBox.Text = client.Id ?? string.Empty;
                lastNameTextBox.Text = client.LastName ?? string.Empty;
                firstNameTextBox.Text = client.FirstName ?? string.Empty;
                birthDateTextBox.Text = client.BirthDate ?? string.Empty;
                genderComboBox.SelectedItem = client.Gender;
            }
        }

        /// <summary>
        /// Marks the ID field with the given message and puts the cursor there.
        /// </summary>
        public void ShowIdWarning(string message)
        {
            idErrorProvider.SetError(idTextBox, message);
            idTextBox.Focus();
            idTextBox.SelectAll();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                idErrorProvider.Dispose();
            }
            base.Dispose(disposing);
        }

        private static void AddRow(TableLayoutPanel table, int row, string caption, Control field)
        {
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            field.Dock = DockStyle.Fill;
            table.Controls.Add(field, 1, row);
        }
    }
}
