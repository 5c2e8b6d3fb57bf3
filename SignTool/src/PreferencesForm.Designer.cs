using System.Windows.Forms;

namespace SignTool
{
    partial class PreferencesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GroupBox grpGrid;
        private CheckBox chkGridDisplay;
        private Label lblGridSize;
        private TextBox txtGridSize;
        private Label lblPoints;
        private GroupBox grpGeneral;
        private Label lblPrefix;
        private TextBox txtPrefix;
        private Label lblFileMax;
        private TextBox txtFileMax;
        private CheckBox chkShowPopup;
        private Button btnOK;
        private Button btnCancel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
            this.grpGrid = new System.Windows.Forms.GroupBox();
            this.chkGridDisplay = new System.Windows.Forms.CheckBox();
            this.lblGridSize = new System.Windows.Forms.Label();
            this.txtGridSize = new System.Windows.Forms.TextBox();
            this.lblPoints = new System.Windows.Forms.Label();
            this.grpGeneral = new System.Windows.Forms.GroupBox();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.lblFileMax = new System.Windows.Forms.Label();
            this.txtFileMax = new System.Windows.Forms.TextBox();
            this.chkShowPopup = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpGrid.SuspendLayout();
            this.grpGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpGrid
            // 
            this.grpGrid.Controls.Add(this.lblPoints);
            this.grpGrid.Controls.Add(this.txtGridSize);
            this.grpGrid.Controls.Add(this.lblGridSize);
            this.grpGrid.Controls.Add(this.chkGridDisplay);
            this.grpGrid.Location = new System.Drawing.Point(15, 13);
            this.grpGrid.Name = "grpGrid";
            this.grpGrid.Size = new System.Drawing.Size(378, 80);
            this.grpGrid.TabIndex = 0;
            this.grpGrid.TabStop = false;
            this.grpGrid.Text = "Grid";
            // 
            // chkGridDisplay
            // 
            this.chkGridDisplay.AutoSize = true;
            this.chkGridDisplay.Location = new System.Drawing.Point(14, 22);
            this.chkGridDisplay.Name = "chkGridDisplay";
            this.chkGridDisplay.Size = new System.Drawing.Size(75, 17);
            this.chkGridDisplay.TabIndex = 1;
            this.chkGridDisplay.Text = "Show grid";
            this.chkGridDisplay.UseVisualStyleBackColor = true;
            // 
            // lblGridSize
            // 
            this.lblGridSize.AutoSize = true;
            this.lblGridSize.Location = new System.Drawing.Point(14, 51);
            this.lblGridSize.Name = "lblGridSize";
            this.lblGridSize.Size = new System.Drawing.Size(52, 13);
            this.lblGridSize.TabIndex = 2;
            this.lblGridSize.Text = "Grid size:";
            // 
            // txtGridSize
            // 
            this.txtGridSize.Location = new System.Drawing.Point(180, 48);
            this.txtGridSize.Name = "txtGridSize";
            this.txtGridSize.Size = new System.Drawing.Size(44, 21);
            this.txtGridSize.TabIndex = 3;
            this.txtGridSize.KeyPress += new KeyPressEventHandler(this.txtNumber_KeyPress);
            // 
            // lblPoints
            // 
            this.lblPoints.AutoSize = true;
            this.lblPoints.Location = new System.Drawing.Point(230, 51);
            this.lblPoints.Name = "lblPoints";
            this.lblPoints.Size = new System.Drawing.Size(35, 13);
            this.lblPoints.TabIndex = 4;
            this.lblPoints.Text = "points";
            // 
            // grpGeneral
            // 
            this.grpGeneral.Controls.Add(this.chkShowPopup);
            this.grpGeneral.Controls.Add(this.txtFileMax);
            this.grpGeneral.Controls.Add(this.lblFileMax);
            this.grpGeneral.Controls.Add(this.txtPrefix);
            this.grpGeneral.Controls.Add(this.lblPrefix);
            this.grpGeneral.Location = new System.Drawing.Point(15, 103);
            this.grpGeneral.Name = "grpGeneral";
            this.grpGeneral.Size = new System.Drawing.Size(378, 111);
            this.grpGeneral.TabIndex = 5;
            this.grpGeneral.TabStop = false;
            this.grpGeneral.Text = "General";
            // 
            // lblPrefix
            // 
            this.lblPrefix.AutoSize = true;
            this.lblPrefix.Location = new System.Drawing.Point(14, 25);
            this.lblPrefix.Name = "lblPrefix";
            this.lblPrefix.Size = new System.Drawing.Size(150, 13);
            this.lblPrefix.TabIndex = 6;
            this.lblPrefix.Text = "Signature field name prefix:";
            // 
            // txtPrefix
            // 
            this.txtPrefix.Location = new System.Drawing.Point(180, 22);
            this.txtPrefix.Name = "txtPrefix";
            this.txtPrefix.Size = new System.Drawing.Size(180, 21);
            this.txtPrefix.TabIndex = 7;
            // 
            // lblFileMax
            // 
            this.lblFileMax.AutoSize = true;
            this.lblFileMax.Location = new System.Drawing.Point(14, 54);
            this.lblFileMax.Name = "lblFileMax";
            this.lblFileMax.Size = new System.Drawing.Size(128, 13);
            this.lblFileMax.TabIndex = 8;
            this.lblFileMax.Text = "Number of recent files:";
            // 
            // txtFileMax
            // 
            this.txtFileMax.Location = new System.Drawing.Point(180, 51);
            this.txtFileMax.Name = "txtFileMax";
            this.txtFileMax.Size = new System.Drawing.Size(44, 21);
            this.txtFileMax.TabIndex = 9;
            this.txtFileMax.KeyPress += new KeyPressEventHandler(this.txtNumber_KeyPress);
            // 
            // chkShowPopup
            // 
            this.chkShowPopup.AutoSize = true;
            this.chkShowPopup.Location = new System.Drawing.Point(14, 82);
            this.chkShowPopup.Name = "chkShowPopup";
            this.chkShowPopup.Size = new System.Drawing.Size(190, 17);
            this.chkShowPopup.TabIndex = 10;
            this.chkShowPopup.Text = "Show the welcome message at start";
            this.chkShowPopup.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(164, 230);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(101, 28);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(292, 230);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(101, 28);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // PreferencesForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(405, 270);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpGeneral);
            this.Controls.Add(this.grpGrid);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preferences";
            this.Load += new System.EventHandler(this.PreferencesForm_Load);
            this.grpGrid.ResumeLayout(false);
            this.grpGrid.PerformLayout();
            this.grpGeneral.ResumeLayout(false);
            this.grpGeneral.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
