using System.Windows.Forms;

namespace SignTool
{
    partial class frmElecSignatureProp
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TabControl tabProp;
        private TabPage tabPropGeneral;
        private Label lblName;
        private TextBox txtName;
        private Label lblTooltip;
        private TextBox txtTooltip;
        private GroupBox grpPages;
        private RadioButton rbCurrentPage;
        private RadioButton rbAllPages;
        private RadioButton rbLastPage;
        private RadioButton rbPages;
        private TextBox txtPages;
        private TabPage tabPropOptions;
        private Label lblLock;
        private ComboBox cmbLock;
        private Label lblFields;
        private CheckedListBox lstFields;
        private TabPage tabLocation;
        private Label lblXPosition;
        private TextBox txtXPosition;
        private Label lblYPosition;
        private TextBox txtYPosition;
        private Label lblWidth;
        private TextBox txtWidth;
        private Label lblHeight;
        private TextBox txtHeight;
        private Button btnOK;
        private Button btnCancel;
        public bool _isPaste;
        #region Variables

        private string _pdfName, _ownerPassword, _sigFieldName, _toolTip = string.Empty;
        private string _readOnlyOption, _readOnlyList, _sigFieldPage, _pagesText;
        private bool _secureWithOpenPwd, _showProperties;
        private bool _designerMode, _signedDoc, _anyExceptExtractPages;
        private bool _securedDoc;
        private iTextSharp.text.pdf.PdfReader _reader;
        private bool _locked;
        private string _xPos, _yPos, _width, _height = string.Empty;
        private float _pageHeight, _pageWidth;
        private int _pageNo;
        #endregion Declarations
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmElecSignatureProp));
            this.tabProp = new System.Windows.Forms.TabControl();
            this.tabPropGeneral = new System.Windows.Forms.TabPage();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblTooltip = new System.Windows.Forms.Label();
            this.txtTooltip = new System.Windows.Forms.TextBox();
            this.grpPages = new System.Windows.Forms.GroupBox();
            this.rbCurrentPage = new System.Windows.Forms.RadioButton();
            this.rbAllPages = new System.Windows.Forms.RadioButton();
            this.rbLastPage = new System.Windows.Forms.RadioButton();
            this.rbPages = new System.Windows.Forms.RadioButton();
            this.txtPages = new System.Windows.Forms.TextBox();
            this.tabPropOptions = new System.Windows.Forms.TabPage();
            this.lblLock = new System.Windows.Forms.Label();
            this.cmbLock = new System.Windows.Forms.ComboBox();
            this.lblFields = new System.Windows.Forms.Label();
            this.lstFields = new System.Windows.Forms.CheckedListBox();
            this.tabLocation = new System.Windows.Forms.TabPage();
            this.lblXPosition = new System.Windows.Forms.Label();
            this.txtXPosition = new System.Windows.Forms.TextBox();
            this.lblYPosition = new System.Windows.Forms.Label();
            this.txtYPosition = new System.Windows.Forms.TextBox();
            this.lblWidth = new System.Windows.Forms.Label();
            this.txtWidth = new System.Windows.Forms.TextBox();
            this.lblHeight = new System.Windows.Forms.Label();
            this.txtHeight = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabProp.SuspendLayout();
            this.tabPropGeneral.SuspendLayout();
            this.tabPropOptions.SuspendLayout();
            this.tabLocation.SuspendLayout();
            this.grpPages.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabProp
            // 
            this.tabProp.Controls.Add(this.tabPropGeneral);
            this.tabProp.Controls.Add(this.tabPropOptions);
            this.tabProp.Controls.Add(this.tabLocation);
            this.tabProp.Location = new System.Drawing.Point(15, 13);
            this.tabProp.Name = "tabProp";
            this.tabProp.SelectedIndex = 0;
            this.tabProp.Size = new System.Drawing.Size(378, 211);
            this.tabProp.TabIndex = 0;
            // 
            // tabPropGeneral
            // 
            this.tabPropGeneral.Controls.Add(this.grpPages);
            this.tabPropGeneral.Controls.Add(this.txtTooltip);
            this.tabPropGeneral.Controls.Add(this.lblTooltip);
            this.tabPropGeneral.Controls.Add(this.txtName);
            this.tabPropGeneral.Controls.Add(this.lblName);
            this.tabPropGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabPropGeneral.Name = "tabPropGeneral";
            this.tabPropGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabPropGeneral.Size = new System.Drawing.Size(370, 185);
            this.tabPropGeneral.TabIndex = 0;
            this.tabPropGeneral.Text = "General";
            this.tabPropGeneral.UseVisualStyleBackColor = true;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(11, 29);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(44, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name*:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(96, 26);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(254, 21);
            this.txtName.TabIndex = 1;
            // 
            // lblTooltip
            // 
            this.lblTooltip.AutoSize = true;
            this.lblTooltip.Location = new System.Drawing.Point(10, 62);
            this.lblTooltip.Name = "lblTooltip";
            this.lblTooltip.Size = new System.Drawing.Size(43, 13);
            this.lblTooltip.TabIndex = 2;
            this.lblTooltip.Text = "Tooltip:";
            // 
            // txtTooltip
            // 
            this.txtTooltip.Location = new System.Drawing.Point(96, 59);
            this.txtTooltip.Name = "txtTooltip";
            this.txtTooltip.Size = new System.Drawing.Size(254, 21);
            this.txtTooltip.TabIndex = 2;
            // 
            // grpPages
            // 
            this.grpPages.Controls.Add(this.txtPages);
            this.grpPages.Controls.Add(this.rbPages);
            this.grpPages.Controls.Add(this.rbLastPage);
            this.grpPages.Controls.Add(this.rbAllPages);
            this.grpPages.Controls.Add(this.rbCurrentPage);
            this.grpPages.Location = new System.Drawing.Point(10, 92);
            this.grpPages.Name = "grpPages";
            this.grpPages.Size = new System.Drawing.Size(340, 80);
            this.grpPages.TabIndex = 3;
            this.grpPages.TabStop = false;
            this.grpPages.Text = "Signature field on";
            // 
            // rbCurrentPage
            // 
            this.rbCurrentPage.AutoSize = true;
            this.rbCurrentPage.Location = new System.Drawing.Point(12, 22);
            this.rbCurrentPage.Name = "rbCurrentPage";
            this.rbCurrentPage.Size = new System.Drawing.Size(88, 17);
            this.rbCurrentPage.TabIndex = 4;
            this.rbCurrentPage.TabStop = true;
            this.rbCurrentPage.Text = "Current page";
            this.rbCurrentPage.UseVisualStyleBackColor = true;
            // 
            // rbAllPages
            // 
            this.rbAllPages.AutoSize = true;
            this.rbAllPages.Location = new System.Drawing.Point(122, 22);
            this.rbAllPages.Name = "rbAllPages";
            this.rbAllPages.Size = new System.Drawing.Size(70, 17);
            this.rbAllPages.TabIndex = 5;
            this.rbAllPages.TabStop = true;
            this.rbAllPages.Text = "All pages";
            this.rbAllPages.UseVisualStyleBackColor = true;
            // 
            // rbLastPage
            // 
            this.rbLastPage.AutoSize = true;
            this.rbLastPage.Location = new System.Drawing.Point(222, 22);
            this.rbLastPage.Name = "rbLastPage";
            this.rbLastPage.Size = new System.Drawing.Size(72, 17);
            this.rbLastPage.TabIndex = 6;
            this.rbLastPage.TabStop = true;
            this.rbLastPage.Text = "Last page";
            this.rbLastPage.UseVisualStyleBackColor = true;
            // 
            // rbPages
            // 
            this.rbPages.AutoSize = true;
            this.rbPages.Location = new System.Drawing.Point(12, 50);
            this.rbPages.Name = "rbPages";
            this.rbPages.Size = new System.Drawing.Size(56, 17);
            this.rbPages.TabIndex = 7;
            this.rbPages.TabStop = true;
            this.rbPages.Text = "Pages:";
            this.rbPages.UseVisualStyleBackColor = true;
            this.rbPages.CheckedChanged += new System.EventHandler(this.rbPages_CheckedChanged);
            // 
            // txtPages
            // 
            this.txtPages.Location = new System.Drawing.Point(80, 48);
            this.txtPages.Name = "txtPages";
            this.txtPages.Size = new System.Drawing.Size(240, 21);
            this.txtPages.TabIndex = 8;
            this.txtPages.KeyPress += new KeyPressEventHandler(this.txtPages_KeyPress);
            // 
            // tabPropOptions
            // 
            this.tabPropOptions.Controls.Add(this.lstFields);
            this.tabPropOptions.Controls.Add(this.lblFields);
            this.tabPropOptions.Controls.Add(this.cmbLock);
            this.tabPropOptions.Controls.Add(this.lblLock);
            this.tabPropOptions.Location = new System.Drawing.Point(4, 22);
            this.tabPropOptions.Name = "tabPropOptions";
            this.tabPropOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabPropOptions.Size = new System.Drawing.Size(370, 185);
            this.tabPropOptions.TabIndex = 1;
            this.tabPropOptions.Text = "Options";
            this.tabPropOptions.UseVisualStyleBackColor = true;
            // 
            // lblLock
            // 
            this.lblLock.AutoSize = true;
            this.lblLock.Location = new System.Drawing.Point(10, 29);
            this.lblLock.Name = "lblLock";
            this.lblLock.Size = new System.Drawing.Size(101, 13);
            this.lblLock.TabIndex = 9;
            this.lblLock.Text = "Lock after signing:";
            // 
            // cmbLock
            // 
            this.cmbLock.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLock.FormattingEnabled = true;
            this.cmbLock.Items.AddRange(new object[] {
            "No fields",
            "All fields",
            "All fields except these",
            "Just these fields"});
            this.cmbLock.Location = new System.Drawing.Point(120, 26);
            this.cmbLock.Name = "cmbLock";
            this.cmbLock.Size = new System.Drawing.Size(230, 21);
            this.cmbLock.TabIndex = 10;
            this.cmbLock.SelectedIndexChanged += new System.EventHandler(this.cmbLock_SelectedIndexChanged);
            // 
            // lblFields
            // 
            this.lblFields.AutoSize = true;
            this.lblFields.Location = new System.Drawing.Point(10, 62);
            this.lblFields.Name = "lblFields";
            this.lblFields.Size = new System.Drawing.Size(39, 13);
            this.lblFields.TabIndex = 11;
            this.lblFields.Text = "Fields:";
            // 
            // lstFields
            // 
            this.lstFields.CheckOnClick = true;
            this.lstFields.FormattingEnabled = true;
            this.lstFields.Location = new System.Drawing.Point(120, 59);
            this.lstFields.Name = "lstFields";
            this.lstFields.Size = new System.Drawing.Size(230, 116);
            this.lstFields.TabIndex = 12;
            // 
            // tabLocation
            // 
            this.tabLocation.Controls.Add(this.txtHeight);
            this.tabLocation.Controls.Add(this.lblHeight);
            this.tabLocation.Controls.Add(this.txtWidth);
            this.tabLocation.Controls.Add(this.lblWidth);
            this.tabLocation.Controls.Add(this.txtYPosition);
            this.tabLocation.Controls.Add(this.lblYPosition);
            this.tabLocation.Controls.Add(this.txtXPosition);
            this.tabLocation.Controls.Add(this.lblXPosition);
            this.tabLocation.Location = new System.Drawing.Point(4, 22);
            this.tabLocation.Name = "tabLocation";
            this.tabLocation.Padding = new System.Windows.Forms.Padding(3);
            this.tabLocation.Size = new System.Drawing.Size(370, 185);
            this.tabLocation.TabIndex = 2;
            this.tabLocation.Text = "Location";
            this.tabLocation.UseVisualStyleBackColor = true;
            // 
            // lblXPosition
            // 
            this.lblXPosition.AutoSize = true;
            this.lblXPosition.Location = new System.Drawing.Point(33, 47);
            this.lblXPosition.Name = "lblXPosition";
            this.lblXPosition.Size = new System.Drawing.Size(58, 13);
            this.lblXPosition.TabIndex = 11;
            this.lblXPosition.Text = "X-Position:";
            // 
            // txtXPosition
            // 
            this.txtXPosition.Location = new System.Drawing.Point(97, 44);
            this.txtXPosition.Name = "txtXPosition";
            this.txtXPosition.Size = new System.Drawing.Size(44, 21);
            this.txtXPosition.TabIndex = 5;
            this.txtXPosition.KeyPress += new KeyPressEventHandler(this.txtAny_KeyPress);
            // 
            // lblYPosition
            // 
            this.lblYPosition.AutoSize = true;
            this.lblYPosition.Location = new System.Drawing.Point(33, 87);
            this.lblYPosition.Name = "lblYPosition";
            this.lblYPosition.Size = new System.Drawing.Size(58, 13);
            this.lblYPosition.TabIndex = 14;
            this.lblYPosition.Text = "Y-Position:";
            // 
            // txtYPosition
            // 
            this.txtYPosition.Location = new System.Drawing.Point(97, 84);
            this.txtYPosition.Name = "txtYPosition";
            this.txtYPosition.Size = new System.Drawing.Size(44, 21);
            this.txtYPosition.TabIndex = 6;
            this.txtYPosition.KeyPress += new KeyPressEventHandler(this.txtAny_KeyPress);
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(173, 47);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(39, 13);
            this.lblWidth.TabIndex = 16;
            this.lblWidth.Text = "Width:";
            // 
            // txtWidth
            // 
            this.txtWidth.Location = new System.Drawing.Point(218, 44);
            this.txtWidth.Name = "txtWidth";
            this.txtWidth.Size = new System.Drawing.Size(44, 21);
            this.txtWidth.TabIndex = 7;
            this.txtWidth.KeyPress += new KeyPressEventHandler(this.txtAny_KeyPress);
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(173, 87);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(42, 13);
            this.lblHeight.TabIndex = 20;
            this.lblHeight.Text = "Height:";
            // 
            // txtHeight
            // 
            this.txtHeight.Location = new System.Drawing.Point(218, 84);
            this.txtHeight.Name = "txtHeight";
            this.txtHeight.Size = new System.Drawing.Size(43, 21);
            this.txtHeight.TabIndex = 8;
            this.txtHeight.KeyPress += new KeyPressEventHandler(this.txtAny_KeyPress);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(164, 230);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(101, 28);
            this.btnOK.TabIndex = 3;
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
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmElecSignatureProp
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(405, 270);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tabProp);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmElecSignatureProp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Signature Field Properties";
            this.Load += new System.EventHandler(this.frmElecSignatureProp_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmElecSignatureProp_FormClosing);
            this.tabProp.ResumeLayout(false);
            this.tabPropGeneral.ResumeLayout(false);
            this.tabPropGeneral.PerformLayout();
            this.tabPropOptions.ResumeLayout(false);
            this.tabPropOptions.PerformLayout();
            this.tabLocation.ResumeLayout(false);
            this.tabLocation.PerformLayout();
            this.grpPages.ResumeLayout(false);
            this.grpPages.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
