namespace SignTool
{
    partial class RadioButtonGroup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gbPosition;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblRadioBtnPosition;
        private System.Windows.Forms.ComboBox cmbDirection;
        private System.Windows.Forms.Label lblDirection;
        private System.Windows.Forms.TextBox txtDistance;
        private System.Windows.Forms.Label lblDistance;
        private System.Windows.Forms.Label lblPixels;
        private System.Windows.Forms.TextBox txtExportValue;
        private System.Windows.Forms.Label lblExportValue;
        private System.Windows.Forms.CheckBox chkDefault;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RadioButtonGroup));
            this.gbPosition = new System.Windows.Forms.GroupBox();
            this.chkDefault = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtExportValue = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblExportValue = new System.Windows.Forms.Label();
            this.lblPixels = new System.Windows.Forms.Label();
            this.txtDistance = new System.Windows.Forms.TextBox();
            this.lblDistance = new System.Windows.Forms.Label();
            this.cmbDirection = new System.Windows.Forms.ComboBox();
            this.lblDirection = new System.Windows.Forms.Label();
            this.lblRadioBtnPosition = new System.Windows.Forms.Label();
            this.gbPosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbPosition
            // 
            this.gbPosition.Controls.Add(this.chkDefault);
            this.gbPosition.Controls.Add(this.btnCancel);
            this.gbPosition.Controls.Add(this.txtExportValue);
            this.gbPosition.Controls.Add(this.btnOK);
            this.gbPosition.Controls.Add(this.lblExportValue);
            this.gbPosition.Controls.Add(this.lblPixels);
            this.gbPosition.Controls.Add(this.txtDistance);
            this.gbPosition.Controls.Add(this.lblDistance);
            this.gbPosition.Controls.Add(this.cmbDirection);
            this.gbPosition.Controls.Add(this.lblDirection);
            this.gbPosition.Controls.Add(this.lblRadioBtnPosition);
            this.gbPosition.Location = new System.Drawing.Point(4, -4);
            this.gbPosition.Name = "gbPosition";
            this.gbPosition.Size = new System.Drawing.Size(391, 181);
            this.gbPosition.TabIndex = 0;
            this.gbPosition.TabStop = false;
            // 
            // chkDefault
            // 
            this.chkDefault.AutoSize = true;
            this.chkDefault.Location = new System.Drawing.Point(9, 128);
            this.chkDefault.Name = "chkDefault";
            this.chkDefault.Size = new System.Drawing.Size(119, 17);
            this.chkDefault.TabIndex = 4;
            this.chkDefault.Text = "Checked by default";
            this.chkDefault.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(275, 148);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(101, 28);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtExportValue
            // 
            this.txtExportValue.Location = new System.Drawing.Point(92, 93);
            this.txtExportValue.Name = "txtExportValue";
            this.txtExportValue.Size = new System.Drawing.Size(231, 21);
            this.txtExportValue.TabIndex = 3;
            this.txtExportValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtExportValue_KeyPress);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(153, 148);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(101, 28);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblExportValue
            // 
            this.lblExportValue.AutoSize = true;
            this.lblExportValue.Location = new System.Drawing.Point(9, 97);
            this.lblExportValue.Name = "lblExportValue";
            this.lblExportValue.Size = new System.Drawing.Size(78, 13);
            this.lblExportValue.TabIndex = 6;
            this.lblExportValue.Text = "Export Value*:";
            // 
            // lblPixels
            // 
            this.lblPixels.AutoSize = true;
            this.lblPixels.Location = new System.Drawing.Point(330, 66);
            this.lblPixels.Name = "lblPixels";
            this.lblPixels.Size = new System.Drawing.Size(34, 13);
            this.lblPixels.TabIndex = 5;
            this.lblPixels.Text = "Pixels";
            // 
            // txtDistance
            // 
            this.txtDistance.Location = new System.Drawing.Point(259, 62);
            this.txtDistance.Name = "txtDistance";
            this.txtDistance.Size = new System.Drawing.Size(64, 21);
            this.txtDistance.TabIndex = 2;
            this.txtDistance.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDistance_KeyPress);
            // 
            // lblDistance
            // 
            this.lblDistance.AutoSize = true; 
            this.lblDistance.Location = new System.Drawing.Point(9, 66);
            this.lblDistance.Name = "lblDistance";
            this.lblDistance.Size = new System.Drawing.Size(245, 13);
            this.lblDistance.TabIndex = 3;
            this.lblDistance.Text = "Distance from the previous radio button selected:";
            // 
            // cmbDirection
            // 
            this.cmbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDirection.FormattingEnabled = true;
            this.cmbDirection.Items.AddRange(new object[] {
            "Below",
            "Right",
            "Above",
            "Left"});
            this.cmbDirection.Location = new System.Drawing.Point(67, 36);
            this.cmbDirection.Name = "cmbDirection";
            this.cmbDirection.Size = new System.Drawing.Size(65, 21);
            this.cmbDirection.TabIndex = 1;
            // 
            // lblDirection
            // 
            this.lblDirection.AutoSize = true;
            this.lblDirection.Location = new System.Drawing.Point(9, 39);
            this.lblDirection.Name = "lblDirection";
            this.lblDirection.Size = new System.Drawing.Size(53, 13);
            this.lblDirection.TabIndex = 1;
            this.lblDirection.Text = "Direction:";
           // 
            // lblRadioBtnPosition
            // 
            this.lblRadioBtnPosition.AutoSize = true;
            this.lblRadioBtnPosition.Location = new System.Drawing.Point(9, 15);
            this.lblRadioBtnPosition.Name = "lblRadioBtnPosition";
            this.lblRadioBtnPosition.Size = new System.Drawing.Size(277, 13);
            this.lblRadioBtnPosition.TabIndex = 0;
            this.lblRadioBtnPosition.Text = "Radio Button position with respect to previous selection.";
            // 
            // RadioButtonGroup
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(399, 181);
            this.Controls.Add(this.gbPosition);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RadioButtonGroup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Radio Button Details";
            this.Load += new System.EventHandler(this.frmRadioButtonGroup_Load);
            this.gbPosition.ResumeLayout(false);
            this.gbPosition.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
