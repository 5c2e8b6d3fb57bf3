namespace SignTool
{
    partial class ixsaLiaCombo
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbBut = new System.Windows.Forms.Button();
            this.cmbText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmbBut
            // 
            this.cmbBut.Enabled = false;
            this.cmbBut.Image = global::SignTool.Properties.Resources.DArrow;
            this.cmbBut.Location = new System.Drawing.Point(148, 6);
            this.cmbBut.Name = "cmbBut";
            this.cmbBut.Size = new System.Drawing.Size(30, 26);
            this.cmbBut.TabIndex = 1;
            this.cmbBut.UseVisualStyleBackColor = true;
            // 
            // cmbText
            // 
            this.cmbText.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.cmbText.Enabled = false;
            this.cmbText.Location = new System.Drawing.Point(8, 9);
            this.cmbText.Name = "cmbText";
            this.cmbText.Size = new System.Drawing.Size(116, 22);
            this.cmbText.TabIndex = 2;
            // 
            // ixsaLiaCombo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cmbText);
            this.Controls.Add(this.cmbBut);
            this.Name = "ixsaLiaCombo";
            this.Size = new System.Drawing.Size(188, 37);
            this.Resize += new System.EventHandler(this.ixsaLiaCombo_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button cmbBut;
        private System.Windows.Forms.Label cmbText;
    }
}
