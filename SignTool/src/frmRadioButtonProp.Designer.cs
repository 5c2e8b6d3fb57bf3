using System.Collections.Generic;
using System.Windows.Forms;

namespace SignTool
{
    partial class frmRadioButtonProp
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
        private TabPage tabPropOptions;
        private Label lblExportValue;
        private TextBox txtExportValue;
        private CheckBox chkDefault;
        private Label lblGroup;
        private ListBox lstRadioButtons;
        private Button btnAdd;
        private Button btnDelete;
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
        public bool _ispaste;
        #region Variables

        // Joins the parts of a RadioBtnList entry; PDFSigner splits the entries on its
        // _endSeperator, which holds the same text.
        private const string _endSeperator = "~#~";
        private string _pdfName, _ownerPassword, _radioBtnName, _toolTip, _exportValue, _fieldName;
        private bool _secureWithOpenPwd, _checkedState, _showProperties;
        private bool _designerMode, _signedDoc, _anyExceptExtractPages;
        private bool _securedDoc;
        private List<string> _radioBtnList = new List<string>();
        // Further buttons of the group: export value, checked by default, x, y, width, height.
        private List<string[]> _groupButtons = new List<string[]>();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRadioButtonProp));
            this.tabProp = new System.Windows.Forms.TabControl();
            this.tabPropGeneral = new System.Windows.Forms.TabPage();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblTooltip = new System.Windows.Forms.Label();
            this.txtTooltip = new System.Windows.Forms.TextBox();
            this.tabPropOptions = new System.Windows.Forms.TabPage();
            this.lblExportValue = new System.Windows.Forms.Label();
            this.txtExportValue = new System.Windows.Forms.TextBox();
            this.chkDefault = new System.Windows.Forms.CheckBox();
            this.lblGroup = new System.Windows.Forms.Label();
            this.lstRadioButtons = new System.Windows.Forms.ListBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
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
            // tabPropOptions
            // 
            this.tabPropOptions.Controls.Add(this.btnDelete);
            this.tabPropOptions.Controls.Add(this.btnAdd);
            this.tabPropOptions.Controls.Add(this.lstRadioButtons);
            this.tabPropOptions.Controls.Add(this.lblGroup);
            this.tabPropOptions.Controls.Add(this.chkDefault);
            this.tabPropOptions.Controls.Add(this.txtExportValue);
            this.tabPropOptions.Controls.Add(this.lblExportValue);
            this.tabPropOptions.Location = new System.Drawing.Point(4, 22);
            this.tabPropOptions.Name = "tabPropOptions";
            this.tabPropOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabPropOptions.Size = new System.Drawing.Size(370, 185);
            this.tabPropOptions.TabIndex = 1;
            this.tabPropOptions.Text = "Options";
            this.tabPropOptions.UseVisualStyleBackColor = true;
            // 
            // lblExportValue
            // 
            this.lblExportValue.AutoSize = true;
            this.lblExportValue.Location = new System.Drawing.Point(10, 29);
            this.lblExportValue.Name = "lblExportValue";
            this.lblExportValue.Size = new System.Drawing.Size(71, 13);
            this.lblExportValue.TabIndex = 4;
            this.lblExportValue.Text = "Export Value:";
            // 
            // txtExportValue
            // 
            this.txtExportValue.Location = new System.Drawing.Point(96, 26);
            this.txtExportValue.Name = "txtExportValue";
            this.txtExportValue.Size = new System.Drawing.Size(254, 21);
            this.txtExportValue.TabIndex = 5;
            this.txtExportValue.KeyPress += new KeyPressEventHandler(this.txtExportValue_KeyPress);
            // 
            // chkDefault
            // 
            this.chkDefault.AutoSize = true;
            this.chkDefault.Location = new System.Drawing.Point(13, 58);
            this.chkDefault.Name = "chkDefault";
            this.chkDefault.Size = new System.Drawing.Size(119, 17);
            this.chkDefault.TabIndex = 6;
            this.chkDefault.Text = "Checked by default";
            this.chkDefault.UseVisualStyleBackColor = true;
            // 
            // lblGroup
            // 
            this.lblGroup.AutoSize = true;
            this.lblGroup.Location = new System.Drawing.Point(10, 88);
            this.lblGroup.Name = "lblGroup";
            this.lblGroup.Size = new System.Drawing.Size(164, 13);
            this.lblGroup.TabIndex = 7;
            this.lblGroup.Text = "Further radio buttons of the group:";
            // 
            // lstRadioButtons
            // 
            this.lstRadioButtons.FormattingEnabled = true;
            this.lstRadioButtons.Location = new System.Drawing.Point(13, 106);
            this.lstRadioButtons.Name = "lstRadioButtons";
            this.lstRadioButtons.Size = new System.Drawing.Size(265, 69);
            this.lstRadioButtons.TabIndex = 8;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(290, 106);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(60, 22);
            this.btnAdd.TabIndex = 9;
            this.btnAdd.Text = "&Add...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(290, 136);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(60, 22);
            this.btnDelete.TabIndex = 10;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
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
            // frmRadioButtonProp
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
            this.Name = "frmRadioButtonProp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Radio Button Properties";
            this.Load += new System.EventHandler(this.frmRadioButtonProp_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmRadioButtonProp_FormClosing);
            this.tabProp.ResumeLayout(false);
            this.tabPropGeneral.ResumeLayout(false);
            this.tabPropGeneral.PerformLayout();
            this.tabPropOptions.ResumeLayout(false);
            this.tabPropOptions.PerformLayout();
            this.tabLocation.ResumeLayout(false);
            this.tabLocation.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
