using System.Windows.Forms;

namespace SignTool
{
    partial class AboutpDocSigner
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutpDocSigner));
            this.lblProductName = new System.Windows.Forms.Label();
            this.lblCopyRight = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblLicensed = new System.Windows.Forms.Label();
            this.AboutLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.AboutLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProductName
            // 
            this.lblProductName.AutoSize = true;
            this.lblProductName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProductName.Location = new System.Drawing.Point(101, 16);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(77, 14);
            this.lblProductName.TabIndex = 1;
            this.lblProductName.Text = "ixsaLiaSigner";
            // 
            // lblCopyRight
            // 
            this.lblCopyRight.AutoSize = true;
            this.lblCopyRight.Location = new System.Drawing.Point(101, 42);
            this.lblCopyRight.Name = "lblCopyRight";
            this.lblCopyRight.Size = new System.Drawing.Size(84, 13);
            this.lblCopyRight.TabIndex = 2;
            this.lblCopyRight.Text = "CopyRight 2019";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(101, 91);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(59, 13);
            this.lblUserName.TabIndex = 4;
            this.lblUserName.Text = "User Name";
            // 
            // lblCompany
            // 
            this.lblCompany.AutoSize = true;
            this.lblCompany.Location = new System.Drawing.Point(101, 111);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(82, 13);
            this.lblCompany.TabIndex = 5;
            this.lblCompany.Text = "Company Name";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(275, 148);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 24);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblLicensed
            // 
            this.lblLicensed.AutoSize = true;
            this.lblLicensed.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLicensed.Location = new System.Drawing.Point(101, 67);
            this.lblLicensed.Name = "lblLicensed";
            this.lblLicensed.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblLicensed.Size = new System.Drawing.Size(74, 13);
            this.lblLicensed.TabIndex = 3;
            this.lblLicensed.Text = "Licensed to:";
            // 
            // AboutLogo
            // 
            this.AboutLogo.Image = global::SignTool.Properties.Resources.ixsaLiaSignerLogo_New;
            this.AboutLogo.Location = new System.Drawing.Point(12, 13);
            this.AboutLogo.Name = "AboutLogo";
            this.AboutLogo.Size = new System.Drawing.Size(77, 70);
            this.AboutLogo.TabIndex = 0;
            this.AboutLogo.TabStop = false;
            // 
            // AboutpDocSigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(390, 182);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblCompany);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblLicensed);
            this.Controls.Add(this.lblCopyRight);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.AboutLogo);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutpDocSigner";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About ixsaLia Forms Designer";
            this.Load += new System.EventHandler(this.AboutpDocSigner_Load);
            ((System.ComponentModel.ISupportInitialize)(this.AboutLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox AboutLogo;
        private System.Windows.Forms.Label lblProductName;
        private System.Windows.Forms.Label lblCopyRight;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblLicensed;
    }
}
