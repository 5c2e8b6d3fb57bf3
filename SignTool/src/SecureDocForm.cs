/*
 * Shows a modal dialog that collects an optional open password, a required permissions password
 * and two permission choices for securing a document. The caller sets FileName and MessageCaption,
 * shows the dialog and reads the properties once it returns DialogResult.OK. Load preselects both
 * combos. btnOK_Click trims and checks the passwords, asks for confirmation, and only then copies
 * the passwords and combo indexes into the backing fields. Every failed check returns before
 * anything is stored. The Cancel button, Escape and closing the window all end the dialog without
 * OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SignTool
{
    /// <summary>
    /// This form is used to get the security options and password to secure the pdf document.
    /// </summary>
    public class SecureDocForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxSecureDoc;
        private System.Windows.Forms.Label lblUserPassword;
        private System.Windows.Forms.TextBox txtOpenPassword;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtPermissionsPassword;
        private System.Windows.Forms.Label lblOwnerPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblSecureOptions;
        private System.Windows.Forms.ComboBox cmbPrintingAllowed;
        private System.Windows.Forms.Label lblPrintingAllowed;
        private System.Windows.Forms.ComboBox cmbChangesAllowed;
        private System.Windows.Forms.Label lblChangesAllowed;
        /// <summary>
        /// Backing fields for the public properties; the two permission ints are written only by
        /// btnOK_Click.
        /// </summary>
        private string _openPwd;
        private string _permissionsPwd;
        private string _fileName;
        /// <summary>
        /// Plain SelectedIndex values, not flags; each number means whatever item sits at that
        /// position in the matching combo.
        /// </summary>
        private int _printPermission;
        private int _changePermission;
        /// <summary>
        /// Title used for every message box this form shows, including the confirmation question.
        /// </summary>
        private string _messageCaption;        


        /// <summary>
        /// Builds and positions all controls, fills both combos and wires the Load, Activated,
        /// KeyDown and OK Click handlers. btnCancel needs no handler: its DialogResult plus the
        /// form's CancelButton end the dialog with Cancel. The constructor must call this before
        /// any control is touched.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecureDocForm));
            this.groupBoxSecureDoc = new System.Windows.Forms.GroupBox();
            this.cmbChangesAllowed = new System.Windows.Forms.ComboBox();
            this.lblChangesAllowed = new System.Windows.Forms.Label();
            this.cmbPrintingAllowed = new System.Windows.Forms.ComboBox();
            this.lblPrintingAllowed = new System.Windows.Forms.Label();
            this.lblSecureOptions = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtOpenPassword = new System.Windows.Forms.TextBox();
            this.lblUserPassword = new System.Windows.Forms.Label();
            this.txtPermissionsPassword = new System.Windows.Forms.TextBox();
            this.lblOwnerPassword = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.groupBoxSecureDoc.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSecureDoc
            // 
            this.groupBoxSecureDoc.Controls.Add(this.cmbChangesAllowed);
            this.groupBoxSecureDoc.Controls.Add(this.lblChangesAllowed);
            this.groupBoxSecureDoc.Controls.Add(this.cmbPrintingAllowed);
            this.groupBoxSecureDoc.Controls.Add(this.lblPrintingAllowed);
            this.groupBoxSecureDoc.Controls.Add(this.lblSecureOptions);
            this.groupBoxSecureDoc.Controls.Add(this.btnCancel);
            this.groupBoxSecureDoc.Controls.Add(this.btnOK);
            this.groupBoxSecureDoc.Controls.Add(this.txtOpenPassword);
            this.groupBoxSecureDoc.Controls.Add(this.lblUserPassword);
            this.groupBoxSecureDoc.Controls.Add(this.txtPermissionsPassword);
            this.groupBoxSecureDoc.Controls.Add(this.lblOwnerPassword);
            this.groupBoxSecureDoc.Controls.Add(this.lblPassword);
            this.groupBoxSecureDoc.Location = new System.Drawing.Point(2, -4);
            this.groupBoxSecureDoc.Name = "groupBoxSecureDoc";
            this.groupBoxSecureDoc.Size = new System.Drawing.Size(540, 244);
            this.groupBoxSecureDoc.TabIndex = 0;
            this.groupBoxSecureDoc.TabStop = false;
            // 
            // cmbChangesAllowed
            // 
            this.cmbChangesAllowed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChangesAllowed.FormattingEnabled = true;
            this.cmbChangesAllowed.Items.AddRange(new object[] {
            "None",
            "Existing field signing and form fields filling",
            "Existing field signing, form fields filling, comments, pencil drawing and attachm" +
                "ents",
            "Insertion and deletion of pages",
            "All allowed except extract pages"});
            this.cmbChangesAllowed.Location = new System.Drawing.Point(97, 149);
            this.cmbChangesAllowed.Name = "cmbChangesAllowed";
            this.cmbChangesAllowed.Size = new System.Drawing.Size(439, 21);
            this.cmbChangesAllowed.TabIndex = 11;
            // 
            // lblChangesAllowed
            // 
            this.lblChangesAllowed.AutoSize = true;
            this.lblChangesAllowed.Location = new System.Drawing.Point(4, 152);
            this.lblChangesAllowed.Name = "lblChangesAllowed";
            this.lblChangesAllowed.Size = new System.Drawing.Size(93, 13);
            this.lblChangesAllowed.TabIndex = 10;
            this.lblChangesAllowed.Text = "Changes Allowed:";
            // 
            // cmbPrintingAllowed
            // 
            this.cmbPrintingAllowed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrintingAllowed.FormattingEnabled = true;
            this.cmbPrintingAllowed.Items.AddRange(new object[] {
            "None",
            "Allow Printing"});
            this.cmbPrintingAllowed.Location = new System.Drawing.Point(97, 116);
            this.cmbPrintingAllowed.Name = "cmbPrintingAllowed";
            this.cmbPrintingAllowed.Size = new System.Drawing.Size(439, 21);
            this.cmbPrintingAllowed.TabIndex = 9;
            // 
            // lblPrintingAllowed
            // 
            this.lblPrintingAllowed.AutoSize = true;
            this.lblPrintingAllowed.Location = new System.Drawing.Point(4, 116);
            this.lblPrintingAllowed.Name = "lblPrintingAllowed";
            this.lblPrintingAllowed.Size = new System.Drawing.Size(87, 13);
            this.lblPrintingAllowed.TabIndex = 8;
            this.lblPrintingAllowed.Text = "Printing Allowed:";
            // 
            // lblSecureOptions
            // 
            this.lblSecureOptions.AutoSize = true;
            this.lblSecureOptions.Location = new System.Drawing.Point(4, 91);
            this.lblSecureOptions.Name = "lblSecureOptions";
            this.lblSecureOptions.Size = new System.Drawing.Size(261, 13);
            this.lblSecureOptions.TabIndex = 7;
            this.lblSecureOptions.Text = "Select the operations allowed for secured documents";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(279, 207);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(98, 28);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(156, 207);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(98, 28);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtOpenPassword
            // 
            this.txtOpenPassword.Location = new System.Drawing.Point(125, 17);
            this.txtOpenPassword.Name = "txtOpenPassword";
            this.txtOpenPassword.Size = new System.Drawing.Size(193, 21);
            this.txtOpenPassword.TabIndex = 1;
            this.txtOpenPassword.UseSystemPasswordChar = true;
            // 
            // lblUserPassword
            // 
            this.lblUserPassword.AutoSize = true;
            this.lblUserPassword.Location = new System.Drawing.Point(38, 20);
            this.lblUserPassword.Name = "lblUserPassword";
            this.lblUserPassword.Size = new System.Drawing.Size(86, 13);
            this.lblUserPassword.TabIndex = 5;
            this.lblUserPassword.Text = "Open Password:";
            // 
            // txtPermissionsPassword
            // 
            this.txtPermissionsPassword.Location = new System.Drawing.Point(125, 51);
            this.txtPermissionsPassword.Name = "txtPermissionsPassword";
            this.txtPermissionsPassword.Size = new System.Drawing.Size(193, 21);
            this.txtPermissionsPassword.TabIndex = 2;
            this.txtPermissionsPassword.UseSystemPasswordChar = true;
            // 
            // lblOwnerPassword
            // 
            this.lblOwnerPassword.AutoSize = true;
            this.lblOwnerPassword.Location = new System.Drawing.Point(3, 56);
            this.lblOwnerPassword.Name = "lblOwnerPassword";
            this.lblOwnerPassword.Size = new System.Drawing.Size(121, 13);
            this.lblOwnerPassword.TabIndex = 4;
            this.lblOwnerPassword.Text = "Permissions Password*:";
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPassword.Location = new System.Drawing.Point(4, 183);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(424, 13);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "*Note: Open Password is optional but Permissions Password is mandatory.";
            // 
            // SecureDocForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(544, 246);
            this.Controls.Add(this.groupBoxSecureDoc);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SecureDocForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Secure Document";
            this.Load += new System.EventHandler(this.SecureDocForm_Load);
            this.Activated += new System.EventHandler(this.SecureDocForm_Activated);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SecureDocForm_KeyDown);
            this.groupBoxSecureDoc.ResumeLayout(false);
            this.groupBoxSecureDoc.PerformLayout();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// To clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer;
            // base.Dispose runs in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only builds the controls; all properties keep their defaults until the caller sets them
        /// or OK is pressed.
        /// </summary>
        public SecureDocForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filled from the trimmed open password box on OK; it may be empty, because the open
        /// password is optional.
        /// </summary>
        public string OpenPwd
        {
            get
            {
                return _openPwd;
            }
            set
            {
                _openPwd = value;
            }
        }

        /// <summary>
        /// Filled from the trimmed permissions box. Whenever the dialog ends with OK it is
        /// non-empty, because an empty entry returns earlier.
        /// </summary>
        public string PermissionsPwd
        {
            get
            {
                return _permissionsPwd;
            }
            set
            {
                _permissionsPwd = value;
            }
        }


        /// <summary>
        /// Used only in the confirmation question; the form never opens or checks the file.
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        /// <summary>
        /// Read-only; filled from the combo index only when OK is pressed, and 0 before that.
        /// </summary>
        public int PrintPermissions
        {
            get
            {
                return _printPermission;
            }
        }

        /// <summary>
        /// Index into the five change options, from 0 to 4. It is 0 until OK is pressed, even
        /// though Load preselects index 2.
        /// </summary>
        public int ChangePermissions
        {
            get
            {
                return _changePermission;
            }
        }

        /// <summary>
        /// Set before showing the dialog; it titles the validation messages and the Yes/No
        /// question.
        /// </summary>
        public string MessageCaption
        {
            get
            {
                return _messageCaption;
            }
            set
            {
                _messageCaption = value;
            }
        }



        /// <summary>
        /// Form load event. The open password textbox is set to focus.
        /// </summary>
        private void SecureDocForm_Load(object sender, System.EventArgs e)
        {
            // Activated focuses the same box again once the form is active.
            txtOpenPassword.Focus();
            // Defaults are no printing and index 2, the signing, form filling, comments, drawing
            // and attachments option.
            cmbPrintingAllowed.SelectedIndex = 0;
            cmbChangesAllowed.SelectedIndex = 2;
        }

        /// <summary>
        /// OK button click event. 
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Trimmed values are written back, so spaces never reach the passwords and an
            // all-space box counts as empty.
            txtOpenPassword.Text = txtOpenPassword.Text.Trim();
            txtPermissionsPassword.Text = txtPermissionsPassword.Text.Trim();


            // Checked first, so an entry with no passwords gets the message that explains both
            // allowed combinations.
            if (txtOpenPassword.Text == string.Empty && txtPermissionsPassword.Text == string.Empty)
            {
                // Focus goes back to the open password box, the first of the two fields.
                MessageBox.Show("To apply security, provide only permissions password or both open password and permissions password and proceed.", _messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtOpenPassword.Clear();
                // After Clear the length is 0, so this places the caret at position 0.
                txtOpenPassword.Select(txtOpenPassword.Text.Length, 0);
                txtOpenPassword.Focus();
                // None keeps the dialog open.
                this.DialogResult = DialogResult.None;
                return;
            }

            // Equal passwords are rejected only when both are given; an empty open password is
            // allowed.
            if ((txtOpenPassword.Text != string.Empty) && (txtPermissionsPassword.Text != string.Empty))
            {
                // Compared after trimming with ordinal, case-sensitive ==, so "Abc" and "abc" are
                // accepted as different.
                if (txtOpenPassword.Text == txtPermissionsPassword.Text)
                {
                    MessageBox.Show("Open password and permissions password cannot be the same. Please provide different passwords and proceed.", _messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Both boxes keep their text so the user can change either one.
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }

            // Only a permissions password, or both passwords, get past this point, and only then
            // is confirmation asked.
            if (txtPermissionsPassword.Text == string.Empty)
            {
                // Reached only when an open password was given without a permissions password,
                // because the case with both empty already returned.
                MessageBox.Show("Permissions Password should not be empty. Please provide the permissions password and proceed.", _messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtPermissionsPassword.Clear();
                txtPermissionsPassword.Select(txtPermissionsPassword.Text.Length, 0);
                txtPermissionsPassword.Focus();
                this.DialogResult = DialogResult.None;
                return;
            }
            else
            {
                DialogResult res = DialogResult.None;
                // A null FileName shows as empty quotes.
                res = MessageBox.Show("Are you sure you want to secure the '" + this.FileName + "' document ?", this.MessageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                // Setting OK from inside the click handler closes the modal dialog once the
                // handler returns.
                if (res == DialogResult.Yes)
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    // Answering No keeps the dialog open, but the values below are stored on
                    // either answer, so only DialogResult.OK tells the caller to proceed.
                    this.DialogResult = DialogResult.None;
                }
            }

            this.OpenPwd = txtOpenPassword.Text;
            this.PermissionsPwd = txtPermissionsPassword.Text;
            // Stored as the combo index, so the value follows the order of Items in
            // InitializeComponent: 0 = None, 1 = Allow Printing. Reordering or inserting items
            // changes what callers receive.
            _printPermission = cmbPrintingAllowed.SelectedIndex;
            // Same rule, range 0 to 4; for example 4 = "All allowed except extract pages".
            _changePermission = cmbChangesAllowed.SelectedIndex;
        }

        /// <summary>
        /// This event checks if Escape key is pressed by the user. 
        /// If user presses the Escape key, this (SecureDocForm) form  is closed, automatically.
        /// </summary>
        private void SecureDocForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Close on a modal dialog ends ShowDialog with DialogResult.Cancel, the same result
            // the Cancel button gives.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// To focus the open password textbox. 
        /// </summary>
        private void SecureDocForm_Activated(object sender, System.EventArgs e)
        {
            // Runs on every activation, returning focus to the open password with the caret at the
            // end.
            txtOpenPassword.Select(txtOpenPassword.Text.Length, 0);
            txtOpenPassword.Focus();
        }
    }
}
