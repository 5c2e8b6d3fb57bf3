namespace SignTool
{
    partial class frmPages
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
            this.grpPages = new System.Windows.Forms.GroupBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtPdfFile = new System.Windows.Forms.TextBox();
            this.lblPdfFile = new System.Windows.Forms.Label();
            this.txtPages = new System.Windows.Forms.TextBox();
            this.lblPages = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grpPages.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpPages
            // 
            this.grpPages.Controls.Add(this.btnBrowse);
            this.grpPages.Controls.Add(this.txtPdfFile);
            this.grpPages.Controls.Add(this.lblPdfFile);
            this.grpPages.Controls.Add(this.txtPages);
            this.grpPages.Controls.Add(this.lblPages);
            this.grpPages.Location = new System.Drawing.Point(19, 11);
            this.grpPages.Name = "grpPages";
            this.grpPages.Size = new System.Drawing.Size(360, 128);
            this.grpPages.TabIndex = 0;
            this.grpPages.TabStop = false;
            this.grpPages.Text = "Pages";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(262, 86);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(84, 25);
            this.btnBrowse.TabIndex = 4;
            this.btnBrowse.Text = "&Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtPdfFile
            // 
            this.txtPdfFile.Location = new System.Drawing.Point(15, 88);
            this.txtPdfFile.Name = "txtPdfFile";
            this.txtPdfFile.Size = new System.Drawing.Size(237, 21);
            this.txtPdfFile.TabIndex = 3;
            // 
            // lblPdfFile
            // 
            this.lblPdfFile.AutoSize = true;
            this.lblPdfFile.Location = new System.Drawing.Point(12, 70);
            this.lblPdfFile.Name = "lblPdfFile";
            this.lblPdfFile.Size = new System.Drawing.Size(104, 13);
            this.lblPdfFile.TabIndex = 2;
            this.lblPdfFile.Text = "Pages from PDF file:";
            // 
            // txtPages
            // 
            this.txtPages.Location = new System.Drawing.Point(15, 40);
            this.txtPages.Name = "txtPages";
            this.txtPages.Size = new System.Drawing.Size(331, 21);
            this.txtPages.TabIndex = 1;
            // 
            // lblPages
            // 
            this.lblPages.AutoSize = true;
            this.lblPages.Location = new System.Drawing.Point(12, 22);
            this.lblPages.Name = "lblPages";
            this.lblPages.Size = new System.Drawing.Size(37, 13);
            this.lblPages.TabIndex = 0;
            this.lblPages.Text = "Pages:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(203, 151);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(101, 28);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(94, 151);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(101, 28);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmPages
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(398, 191);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpPages);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPages";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Pages";
            this.grpPages.ResumeLayout(false);
            this.grpPages.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpPages;
        private System.Windows.Forms.Label lblPages;
        private System.Windows.Forms.TextBox txtPages;
        private System.Windows.Forms.Label lblPdfFile;
        private System.Windows.Forms.TextBox txtPdfFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
    }
}
