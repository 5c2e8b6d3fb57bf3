namespace SignTool
{
    partial class PrintPreviewForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignTool.PrintPreviewForm));
            this.hTool = new System.Windows.Forms.ToolStrip();
            this.hToolPrint = new System.Windows.Forms.ToolStripButton();
            this.hToolFirstPage = new System.Windows.Forms.ToolStripButton();
            this.hToolPreviousPage = new System.Windows.Forms.ToolStripButton();
            this.hToolNextPage = new System.Windows.Forms.ToolStripButton();
            this.hToolLastPage = new System.Windows.Forms.ToolStripButton();
            this.hToolcmbNavigation = new System.Windows.Forms.ToolStripComboBox();
            this.hToollblPageNo = new System.Windows.Forms.ToolStripLabel();
            this.hTool.SuspendLayout();
            this.SuspendLayout();
            //
            // hTool
            //
            this.hTool.GripMargin = new System.Windows.Forms.Padding(0);
            this.hTool.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.hTool.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.hTool.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hToolPrint,
            this.hToolFirstPage,
            this.hToolPreviousPage,
            this.hToolNextPage,
            this.hToolLastPage,
            this.hToolcmbNavigation,
            this.hToollblPageNo});
            this.hTool.Location = new System.Drawing.Point(0, 0);
            this.hTool.Name = "hTool";
            this.hTool.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.hTool.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.hTool.Size = new System.Drawing.Size(899, 31);
            this.hTool.TabIndex = 2;
            //
            // hToolPrint
            //
            this.hToolPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.hToolPrint.Image = global::SignTool.Resource1.Print;
            this.hToolPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.hToolPrint.Name = "hToolPrint";
            this.hToolPrint.Size = new System.Drawing.Size(28, 28);
            this.hToolPrint.Text = "toolStripButton1";
            this.hToolPrint.ToolTipText = "Print the PDF Document";
            this.hToolPrint.Click += new System.EventHandler(this.hToolPrint_Click);
            //
            // hToolFirstPage
            //
            this.hToolFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.hToolFirstPage.Image = ((System.Drawing.Image)(resources.GetObject("hToolFirstPage.Image")));
            this.hToolFirstPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.hToolFirstPage.Name = "hToolFirstPage";
            this.hToolFirstPage.Size = new System.Drawing.Size(28, 28);
            this.hToolFirstPage.Text = "toolStripButton1";
            this.hToolFirstPage.ToolTipText = "First Page";
            this.hToolFirstPage.Click += new System.EventHandler(this.hToolFirstPage_Click);

            //
            // hToolPreviousPage
            //
            this.hToolPreviousPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.hToolPreviousPage.Image = global::SignTool.Properties.Resources.Left1;
            this.hToolPreviousPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.hToolPreviousPage.Name = "hToolPreviousPage";
            this.hToolPreviousPage.Size = new System.Drawing.Size(28, 28);
            this.hToolPreviousPage.Text = "toolStripButton1";
            this.hToolPreviousPage.ToolTipText = "Previous Page";
            this.hToolPreviousPage.Click += new System.EventHandler(this.hToolPreviousPage_Click);

            //
            // hToolNextPage
            //
            this.hToolNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.hToolNextPage.Image = global::SignTool.Properties.Resources.Right1;
            this.hToolNextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.hToolNextPage.Name = "hToolNextPage";
            this.hToolNextPage.Size = new System.Drawing.Size(28, 28);
            this.hToolNextPage.Text = "toolStripButton1";
            this.hToolNextPage.ToolTipText = "Next Page";
            this.hToolNextPage.Click += new System.EventHandler(this.hToolNextPage_Click);

            //
            // hToolLastPage
            //
            this.hToolLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.hToolLastPage.Image = global::SignTool.Properties.Resources.Right2;
            this.hToolLastPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.hToolLastPage.Name = "hToolLastPage";
            this.hToolLastPage.Size = new System.Drawing.Size(28, 28);
            this.hToolLastPage.Text = "toolStripButton1";
            this.hToolLastPage.ToolTipText = "Last Page";
            this.hToolLastPage.Click += new System.EventHandler(this.hToolLastPage_Click);

            //
            // hToolcmbNavigation
            //
            this.hToolcmbNavigation.AutoSize = false;
            this.hToolcmbNavigation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.hToolcmbNavigation.DropDownWidth = 40;
            this.hToolcmbNavigation.Name = "hToolcmbNavigation";
            this.hToolcmbNavigation.Size = new System.Drawing.Size(85, 23);
            this.hToolcmbNavigation.SelectedIndexChanged += new System.EventHandler(this.hToolcmbNavigation_SelectedIndexChanged);
            
            //
            // hToollblPageNo
            //
            this.hToollblPageNo.Name = "hToollblPageNo";
            this.hToollblPageNo.Size = new System.Drawing.Size(49, 28);
            this.hToollblPageNo.Text = "PageNo";
            
            //
            // PrintPreviewForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(899, 577);
            this.Controls.Add(this.hTool);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintPreviewForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Print Preview";
            this.Load += new System.EventHandler(this.PrintPreviewForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrintPreviewForm_FormClosing);
            this.hTool.ResumeLayout(false);
            this.hTool.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ToolStrip hTool;
        private System.Windows.Forms.ToolStripButton hToolFirstPage;
        private System.Windows.Forms.ToolStripButton hToolPreviousPage;
        private System.Windows.Forms.ToolStripButton hToolNextPage;
        private System.Windows.Forms.ToolStripButton hToolLastPage;
        private System.Windows.Forms.ToolStripComboBox hToolcmbNavigation;
        private System.Windows.Forms.ToolStripLabel hToollblPageNo;
        private System.Windows.Forms.ToolStripButton hToolPrint;
    }
}
