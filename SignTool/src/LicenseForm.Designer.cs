using System.Windows.Forms;

namespace SignTool
{
    partial class LicenseForm
    {
        private Label lblTrialPeriod;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseForm));
            this.lblTrialPeriod = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTrialPeriod
            // 
            this.lblTrialPeriod.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrialPeriod.Location = new System.Drawing.Point(11, 10);
            this.lblTrialPeriod.Name = "lblTrialPeriod";
            this.lblTrialPeriod.Size = new System.Drawing.Size(535, 32);
            this.lblTrialPeriod.TabIndex = 0;
            // 
            // LicenseForm
            // 
            this.Controls.Add(this.lblTrialPeriod);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LicenseForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
