/*
 * A dialog page where the user picks one of six Azure validation cases and enters the mailbox or
 * group and the display name that case needs. The constructor lays out fixed-position controls and
 * fills the combo box with option items. It attaches the selection handler and only then selects
 * the first item, which runs UpdateUi so field visibility and hint match the initial case. The
 * host reads SelectedMode, MailAddress and DisplayName. OnDialogClose runs ValidateInput on OK,
 * using the same case rules that decide which fields UpdateUi shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Belveza.Forms.Attributes;

namespace Belveza.Ftp4Elo.Configuration.Security
{
    public class AzureClientSecretValidationControl : UserControl, IModalDialogControl
    {
        private readonly Label lblOperation;
        private readonly ComboBox cmbOperation;
        private readonly Label lblMailAddress;
        private readonly TextBox txtMailAddress;
        private readonly Label lblDisplayName;
        private readonly TextBox txtDisplayName;
        private readonly Label lblHint;

        public AzureClientSecretValidationControl()
        {
            lblOperation = new Label();
            cmbOperation = new ComboBox();
            lblMailAddress = new Label();
            txtMailAddress = new TextBox();
            lblDisplayName = new Label();
            txtDisplayName = new TextBox();
            lblHint = new Label();

            // Layout is suspended while the child controls are positioned and added, then resumed
            // at the end of the constructor, so a single layout pass runs.
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.Font;
            Size = new Size(560, 190);
            MinimumSize = new Size(520, 170);
            Padding = new Padding(12);

            lblOperation.AutoSize = true;
            lblOperation.Location = new Point(15, 18);
            lblOperation.Text = "Validation case";

            cmbOperation.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbOperation.Location = new Point(18, 38);
            cmbOperation.Size = new Size(500, 24);
            // Items show their Caption, and ValidationOptionItem.ToString also returns Caption.
            cmbOperation.DisplayMember = "Caption";
            cmbOperation.ValueMember = "Value";
            cmbOperation.Items.Add(new ValidationOptionItem(AzureValidationMode.ReadDomains, "Read domains"));
            cmbOperation.Items.Add(new ValidationOptionItem(AzureValidationMode.ReadUsers, "Read users"));
            cmbOperation.Items.Add(new ValidationOptionItem(AzureValidationMode.InviteUser, "Invite user"));
            cmbOperation.Items.Add(new ValidationOptionItem(AzureValidationMode.TestMailbox, "Test mailbox"));
            cmbOperation.Items.Add(new ValidationOptionItem(AzureValidationMode.GetGroupDetailsAndMembers, "Get group details / members"));
            cmbOperation.Items.Add(new ValidationOptionItem(AzureValidationMode.ListSharePointSites, "List SharePoint sites"));
            cmbOperation.SelectedIndexChanged += cmbOperation_SelectedIndexChanged;

            lblMailAddress.AutoSize = true;
            lblMailAddress.Location = new Point(15, 76);
            lblMailAddress.Text = "Email address";

            txtMailAddress.Location = new Point(18, 96);
            txtMailAddress.Size = new Size(500, 23);

            lblDisplayName.AutoSize = true;
            lblDisplayName.Location = new Point(15, 128);
            lblDisplayName.Text = "Display name";

            txtDisplayName.Location = new Point(18, 148);
            txtDisplayName.Size = new Size(500, 23);

            // The hint label spans y 126 to 166, the same band as the display-name label at 128
            // and its text box at 148, so UpdateUi shows only one of the two.
            lblHint.AutoSize = false;
            lblHint.Location = new Point(18, 126);
            lblHint.Size = new Size(500, 40);
            lblHint.ForeColor = SystemColors.GrayText;

            Controls.Add(lblOperation);
            Controls.Add(cmbOperation);
            Controls.Add(lblMailAddress);
            Controls.Add(txtMailAddress);
            Controls.Add(lblDisplayName);
            Controls.Add(txtDisplayName);
            Controls.Add(lblHint);

            // Setting the index after the handler is attached raises SelectedIndexChanged and runs
            // UpdateUi; without it no item is selected and all fields stay visible.
            cmbOperation.SelectedIndex = 0;

            ResumeLayout(false);
            PerformLayout();
        }

        [System.ComponentModel.Browsable(false)]
        public AzureValidationMode SelectedMode
        {
            get
            {
                var item = cmbOperation.SelectedItem as ValidationOptionItem;
                // Falls back to ReadDomains when no item is selected.
                return item?.Value ?? AzureValidationMode.ReadDomains;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string MailAddress
        {
            // Returns the text trimmed of surrounding whitespace, and the setter turns null into
            // an empty box.
            get { return txtMailAddress.Text?.Trim(); }
            set { txtMailAddress.Text = value ?? string.Empty; }
        }

        [System.ComponentModel.Browsable(false)]
        public string DisplayName
        {
            get { return txtDisplayName.Text?.Trim(); }
            set { txtDisplayName.Text = value ?? string.Empty; }
        }

        [System.ComponentModel.Browsable(false)]
        public bool OkEnabled
        {
            get { return true; }
        }

        public event EventHandler OkEnabledChanged;

        public bool ValidateInput(out string errorText)
        {
            errorText = null;

            // The first part is true for InviteUser or TestMailbox, so an address is required for
            // those two and for GetGroupDetailsAndMembers, the same three cases in which UpdateUi
            // shows the field; ReadUsers, for example, skips this check.
            if (!(SelectedMode != AzureValidationMode.InviteUser && SelectedMode != AzureValidationMode.TestMailbox) ||
                SelectedMode == AzureValidationMode.GetGroupDetailsAndMembers)
            {
                if (string.IsNullOrWhiteSpace(MailAddress))
                {
                    // In the group case the same box accepts a display name, so the message names
                    // both.
                    errorText = SelectedMode == AzureValidationMode.GetGroupDetailsAndMembers
                        ? "Please enter a group email address or display name."
                        : "Please enter an email address.";
                    return false;
                }
            }

            // Only InviteUser needs a display name, and because this check runs after the address
            // check, an empty address is reported first.
            if (SelectedMode == AzureValidationMode.InviteUser && string.IsNullOrWhiteSpace(DisplayName))
            {
                errorText = "Please enter a display name for the invited user.";
                return false;
            }

            return true;
        }

        public bool OnDialogClose(ref DialogResult result)
        {
            // Results other than OK pass without validation and return true.
            if (result != DialogResult.OK)
                return true;

            // On failure the warning is shown over the owning form, focus moves to the address box
            // and false is returned; valid input returns true.
            var ok = ValidateInput(out var validationError);
            if (!ok)
            {
                MessageBox.Show(this.FindForm(), validationError, "Validate Azure app", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtMailAddress.Focus();
                return false;
            }

            return true;
        }

        private void cmbOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUi();
        }

        private void UpdateUi()
        {
            // Visibility follows the same case sets as ValidateInput: the address row shows for
            // InviteUser, TestMailbox and GetGroupDetailsAndMembers, and the display-name row
            // shows only for InviteUser.
            var mode = SelectedMode;
            bool showMailAddress =
                mode == AzureValidationMode.InviteUser ||
                mode == AzureValidationMode.TestMailbox ||
                mode == AzureValidationMode.GetGroupDetailsAndMembers;
            bool showDisplayName = mode == AzureValidationMode.InviteUser;

            lblMailAddress.Visible = showMailAddress;
            txtMailAddress.Visible = showMailAddress;

            lblMailAddress.Text = mode == AzureValidationMode.GetGroupDetailsAndMembers
                ? "Group email or display name"
                : "Email address";
            lblDisplayName.Visible = showDisplayName;
            txtDisplayName.Visible = showDisplayName;
            // The hint shares its space with the display-name row, so it is hidden exactly when
            // that row is shown.
            lblHint.Visible = !showDisplayName;

            switch (mode)
            {
                case AzureValidationMode.ReadDomains:
                    lblHint.Text = "Reads tenant domains to verify the Azure application can access Microsoft Graph.";
                    break;
                case AzureValidationMode.ReadUsers:
                    lblHint.Text = "Reads users from the tenant and shows a short preview of the result.";
                    break;
                case AzureValidationMode.InviteUser:
                    // The hint is hidden in this case, so its text is cleared.
                    lblHint.Text = string.Empty;
                    break;
                case AzureValidationMode.TestMailbox:
                    lblHint.Text = "Loads mail folders for the provided mailbox by using GraphHelper.GetMailFolders(...).";
                    break;
                case AzureValidationMode.ListSharePointSites:
                    lblHint.Text = "Lists SharePoint sites available to the Azure application, including name, URL and ID.";
                    break;
                case AzureValidationMode.GetGroupDetailsAndMembers:
                    lblHint.Text = "Loads the group by email address or display name and lists all direct user members.";
                    break;
            }
        }

        /// <summary>
        /// Pairs a validation mode with the caption shown in the combo box, and SelectedMode reads
        /// Value back from the selected item.
        /// </summary>
        private sealed class ValidationOptionItem
        {
            public ValidationOptionItem(AzureValidationMode value, string caption)
            {
                Value = value;
                Caption = caption;
            }

            public AzureValidationMode Value { get; }

            public string Caption { get; }

            public override string ToString()
            {
                return Caption;
            }
        }
    }
}
