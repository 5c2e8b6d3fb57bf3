using System.Windows.Forms;

namespace SignTool
{
    partial class frmSoftwareLicenseKey
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSoftwareLicenseKey));
            this.grpLicense = new System.Windows.Forms.GroupBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.txtLicenseKey = new System.Windows.Forms.TextBox();
            this.lblnewLicenseKey = new System.Windows.Forms.Label();
            this.lblCurrentExpiryDate = new System.Windows.Forms.Label();
            this.lblLicensekeyExpiry = new System.Windows.Forms.Label();
            this.lblCurrentkeyInfo = new System.Windows.Forms.Label();
            this.lblCurrentkey = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpLicense.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpLicense
            // 
            this.grpLicense.Controls.Add(this.lblInfo);
            this.grpLicense.Controls.Add(this.btnUpdate);
            this.grpLicense.Controls.Add(this.txtLicenseKey);
            this.grpLicense.Controls.Add(this.lblnewLicenseKey);
            this.grpLicense.Controls.Add(this.lblCurrentExpiryDate);
            this.grpLicense.Controls.Add(this.lblLicensekeyExpiry);
            this.grpLicense.Controls.Add(this.lblCurrentkeyInfo);
            this.grpLicense.Controls.Add(this.lblCurrentkey);
            this.grpLicense.Font = new System.Drawing.Font("Tahoma", 9.45F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpLicense.Location = new System.Drawing.Point(11, 10);
            this.grpLicense.Name = "grpLicense";
            this.grpLicense.Size = new System.Drawing.Size(535, 173);
            this.grpLicense.TabIndex = 0;
            this.grpLicense.TabStop = false;
            this.grpLicense.Text = "License Key";
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new System.Drawing.Point(6, 145);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(344, 13);
            this.lblInfo.TabIndex = 2;
            this.lblInfo.Text = "*You need to be connected to the internet to update the License Key.";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnUpdate
            // 
            this.btnUpdate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUpdate.Location = new System.Drawing.Point(448, 104);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnUpdate.TabIndex = 4;
            this.btnUpdate.Text = "&Update";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // txtLicenseKey
            // 
            this.txtLicenseKey.Location = new System.Drawing.Point(188, 104);
            this.txtLicenseKey.Name = "txtLicenseKey";
            this.txtLicenseKey.Size = new System.Drawing.Size(252, 23);
            this.txtLicenseKey.TabIndex = 3;
            // 
            // lblnewLicenseKey
            // 
            this.lblnewLicenseKey.AutoSize = true;
            this.lblnewLicenseKey.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblnewLicenseKey.Location = new System.Drawing.Point(9, 104);
            this.lblnewLicenseKey.Name = "lblnewLicenseKey";
            this.lblnewLicenseKey.Size = new System.Drawing.Size(121, 13);
            this.lblnewLicenseKey.TabIndex = 4;
            this.lblnewLicenseKey.Text = "Enter new license key*:";
            // 
            // lblCurrentExpiryDate
            // 
            this.lblCurrentExpiryDate.AutoSize = true;
            this.lblCurrentExpiryDate.Location = new System.Drawing.Point(188, 70);
            this.lblCurrentExpiryDate.Name = "lblCurrentExpiryDate";
            this.lblCurrentExpiryDate.Size = new System.Drawing.Size(0, 16);
            this.lblCurrentExpiryDate.TabIndex = 2;
            // 
            // lblLicensekeyExpiry
            // 
            this.lblLicensekeyExpiry.AutoSize = true;
            this.lblLicensekeyExpiry.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLicensekeyExpiry.Location = new System.Drawing.Point(6, 72);
            this.lblLicensekeyExpiry.Name = "lblLicensekeyExpiry";
            this.lblLicensekeyExpiry.Size = new System.Drawing.Size(179, 13);
            this.lblLicensekeyExpiry.TabIndex = 2;
            this.lblLicensekeyExpiry.Text = "Current license key expiration date:";
            // 
            // lblCurrentkeyInfo
            // 
            this.lblCurrentkeyInfo.AutoSize = true;
            this.lblCurrentkeyInfo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentkeyInfo.Location = new System.Drawing.Point(188, 36);
            this.lblCurrentkeyInfo.Name = "lblCurrentkeyInfo";
            this.lblCurrentkeyInfo.Size = new System.Drawing.Size(43, 14);
            this.lblCurrentkeyInfo.TabIndex = 1;
            this.lblCurrentkeyInfo.Text = "label2";
            // 
            // lblCurrentkey
            // 
            this.lblCurrentkey.AutoSize = true;
            this.lblCurrentkey.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentkey.Location = new System.Drawing.Point(6, 37);
            this.lblCurrentkey.Name = "lblCurrentkey";
            this.lblCurrentkey.Size = new System.Drawing.Size(107, 13);
            this.lblCurrentkey.TabIndex = 0;
            this.lblCurrentkey.Text = "Current license  Key:";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(242, 197);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmSoftwareLicenseKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(558, 231);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.grpLicense);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSoftwareLicenseKey";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Software License Key";
            this.Load += new System.EventHandler(this.frmSoftwareLicenseKey_Load);
            this.grpLicense.ResumeLayout(false);
            this.grpLicense.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpLicense;
        private System.Windows.Forms.Label lblCurrentkey;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label lblCurrentkeyInfo;
        private System.Windows.Forms.Label lblnewLicenseKey;
        private System.Windows.Forms.Label lblCurrentExpiryDate;
        private System.Windows.Forms.Label lblLicensekeyExpiry;
        private System.Windows.Forms.TextBox txtLicenseKey;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblInfo;
    }
}
