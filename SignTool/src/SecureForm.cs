/*
 * Shows a modal prompt for the open password of a protected document. The caller sets
 * MessageCaption and shows the dialog; when it returns DialogResult.OK, SecurePwd holds the
 * trimmed entry. btnOK_Click rejects an empty entry and keeps the dialog open for another try.
 * Load and Activated keep focus and the caret in the password box, and the Cancel button or Escape
 * ends the dialog without OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SignTool
{
    /// <summary>
    /// This class helps to enter the user password for a password-protected pdf document
    /// </summary>
    public class SecureForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing field of SecurePwd; it stays null until a non-empty entry is accepted.
        /// </summary>
        string strSecurePassword;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtSecurePassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.GroupBox groupBoxSecurityPassword;
        /// <summary>
        /// Title for the empty-password message box.
        /// </summary>
        private string _messageCaption;

        /// <summary>
        /// Only builds the controls; SecurePwd stays null until OK succeeds.
        /// </summary>
        public SecureForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// To set or get the secure password.
        /// </summary>
        public string SecurePwd
        {
            get
            {
                return strSecurePassword;
            }
            set
            {
                strSecurePassword = value;
            }
        }

        /// <summary>
        /// Set before showing the dialog so the validation message gets a title.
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
        /// Form load event. The security password textbox is set to focus.
        /// </summary>
        private void SecureForm_Load(object sender, System.EventArgs e)
        {
            txtSecurePassword.Focus();
            this.AcceptButton = this.btnOK;
            // Starts with no result, so the dialog stays open until OK or Cancel sets one.
            this.DialogResult = DialogResult.None;

        }

        /// <summary>
        /// OK button click event. 
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Trimmed text is written back to the box, so surrounding spaces never reach SecurePwd
            // and an all-space entry counts as empty.
            txtSecurePassword.Text = txtSecurePassword.Text.Trim();
            if (txtSecurePassword.Text == string.Empty)
            {
                MessageBox.Show("Password should not be empty.", _messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Clear and then Select(0, 0) leave an empty box with the caret at the start.
                txtSecurePassword.Clear();
                txtSecurePassword.Select(txtSecurePassword.Text.Length, 0);
                txtSecurePassword.Focus();
                // Without DialogResult.OK the dialog stays open for another try.
                this.DialogResult = DialogResult.None;
                return;                
            }
            // Set only after a non-empty entry; Cancel leaves the previous value, which is null on
            // a new form.
            this.SecurePwd = txtSecurePassword.Text;
            // OK closes the modal dialog when the handler returns, and the caller then reads
            // SecurePwd.
            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Cancel button click event
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }



        /// <summary>
        /// To focus the security textbox. 
        /// </summary>
        private void SecureForm_Activated(object sender, System.EventArgs e)
        {
            // Runs on every activation, putting the caret after any typed text so input resumes at
            // the end.
            txtSecurePassword.Select(txtSecurePassword.Text.Length, 0);
            txtSecurePassword.Focus();
        }



        /// <summary>
        /// Builds the label, password box and two buttons, makes the form TopMost and wires Load,
        /// Activated and the OK Click. btnCancel ends the dialog through its DialogResult and the
        /// form's CancelButton, so Escape has the same effect.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecureForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtSecurePassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.groupBoxSecurityPassword = new System.Windows.Forms.GroupBox();
            this.groupBoxSecurityPassword.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(179, 99);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(98, 28);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(61, 99);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(98, 28);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtSecurePassword
            // 
            this.txtSecurePassword.Location = new System.Drawing.Point(9, 51);
            this.txtSecurePassword.Name = "txtSecurePassword";
            this.txtSecurePassword.Size = new System.Drawing.Size(309, 21);
            this.txtSecurePassword.TabIndex = 4;
            this.txtSecurePassword.UseSystemPasswordChar = true;
            // 
            // lblPassword
            // 
            this.lblPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPassword.Location = new System.Drawing.Point(6, 16);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(327, 30);
            this.lblPassword.TabIndex = 7;
            this.lblPassword.Text = "This document is password protected. Please provide open password.";
            // 
            // groupBoxSecurityPassword
            // 
            this.groupBoxSecurityPassword.Controls.Add(this.lblPassword);
            this.groupBoxSecurityPassword.Controls.Add(this.btnCancel);
            this.groupBoxSecurityPassword.Controls.Add(this.btnOK);
            this.groupBoxSecurityPassword.Controls.Add(this.txtSecurePassword);
            this.groupBoxSecurityPassword.Location = new System.Drawing.Point(5, -3);
            this.groupBoxSecurityPassword.Name = "groupBoxSecurityPassword";
            this.groupBoxSecurityPassword.Size = new System.Drawing.Size(344, 141);
            this.groupBoxSecurityPassword.TabIndex = 8;
            this.groupBoxSecurityPassword.TabStop = false;
            // 
            // SecureForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(355, 150);
            this.Controls.Add(this.groupBoxSecurityPassword);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SecureForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Open Password";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SecureForm_Load);
            this.Activated += new System.EventHandler(this.SecureForm_Activated);
            this.groupBoxSecurityPassword.ResumeLayout(false);
            this.groupBoxSecurityPassword.PerformLayout();
            this.ResumeLayout(false);

        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose; base.Dispose always
            // runs afterwards.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
