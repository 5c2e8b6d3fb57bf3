/*
 * Dialog that shows or collects the properties of a list box field on a PDF page: name, tooltip,
 * items, multiple selection, font, colour and location. Values are put into the private fields
 * through the properties before the form is shown, and frmListBoxProp_Load reads them. In view
 * mode (ShowProperties true) the controls only display those values, and at most the location
 * stays editable. When creating a field, Load opens the PDF with iTextSharp to read the page size,
 * whether it has signatures, and the existing field names, and the item buttons then edit lstItems
 * in place. btnOK_Click checks the entries against the page and the existing fields, then writes
 * the results back to the fields the getters return.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace SignTool
{
    public class frmListBoxProp : Form
    {

        /// <summary>
        /// Designer container for non-control components; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TabControl tabProp;
        private TabPage tabPropGeneral;
        private TextBox txtTooltip;
        private Label lblTooltip;
        private TextBox txtName;
        private Label lblName;
        private TabPage tabPropOptions;
        private Label lblItemList;
        private CheckBox chkMultiselect;
        private Button btnOK;
        private Button btnCancel;
        private Label lblItem;
        private ListBox lstItems;
        private TextBox txtItem;
        private Button btnItemDelete;
        private Button btnItemAdd;
        private Button btnDown;
        private Button btnUp;
        private TabPage tabLocation;
        private Label lblXPosition;
        private TextBox txtXPosition;
        private Label lblYPosition;
        private TextBox txtYPosition;
        private Label lblWidth;
        private Label lblHeight;
        private TextBox txtWidth;
        private TextBox txtHeight;
        private TabPage tabFont;
        private TextBox txtFontSize;
        private Label lblfontclr;
        private TextBox txtColor;
        private ComboBox cmbFontSize;
        private ComboBox cmbFontType;
        private Label lblFontSize;
        private TextBox txtFontName;
        private Button btnColor;
        private ComboBox cmbFontStyle;
        private Label lblFontStyle;
        private Label lblFont;

        #region "Free"
        /// <summary>
        /// When true while creating a field, Load copies the tooltip, items, selection, font,
        /// colour and multiple-selection values set through the properties into the controls. The
        /// name is not copied.
        /// </summary>
        public bool _ispaste = false;
        #endregion  
        #region "Variable and Properties"
        /// <summary>
        /// Path opened by PdfReader in Load, only when creating a field.
        /// </summary>
        private string _pdfName;
        /// <summary>
        /// Owner password, used only when _secureWithOpenPwd is true.
        /// </summary>
        private string _ownerPassword;
        private string _lstBoxName;
        private string _toolTip;
        private string _fieldName;
        private string _fontName;
        private string _fontsyle;
        private bool _secureWithOpenPwd;
        private bool _multipleSelection;
        /// <summary>
        /// True selects view mode in Load and also skips the name, item and font handling in
        /// btnOK_Click.
        /// </summary>
        private bool _showProperties;
        /// <summary>
        /// Gates every check in btnOK_Click, and in view mode decides whether the location is
        /// editable for an unsigned, unsecured document.
        /// </summary>
        private bool _designerMode;
        /// <summary>
        /// In view mode this is the value set through SignedDoc. When creating a field, Load
        /// recomputes it from the document's signature fields.
        /// </summary>
        private bool _signedDoc;
        private bool _anyExceptExtractPages;
        private bool _securedDoc;
        /// <summary>
        /// Item texts set before Load, and rebuilt on OK in the list's order.
        /// </summary>
        private string[] _lstBoxItems;
        /// <summary>
        /// Opened in Load only when creating a field. CheckFieldExists reads its fields, and
        /// FormClosing closes it.
        /// </summary>
        private PdfReader _reader;
        /// <summary>
        /// Must be -1 or a valid index once the items are loaded, since Load assigns it to
        /// lstItems.SelectedIndex.
        /// </summary>
        private int _selItemIndex;
        /// <summary>
        /// In view and paste mode a value of 0 leaves the default size selected. On OK it holds the
        /// chosen combo size.
        /// </summary>
        private int _fontSize;
        /// <summary>
        /// A locked field keeps its location boxes disabled, whatever the signed, secured or
        /// designer state is.
        /// </summary>
        private bool _locked;
        /// <summary>
        /// Position and size are kept as text. Load parses them with float.Parse, and OK stores the
        /// rounded values back as text.
        /// </summary>
        private string _xPos;
        private string _yPos;
        private string _width;
        /// <summary>
        /// The page bounds used by the checks in btnOK_Click. When creating a field, Load replaces
        /// any value set through the properties with the rotated page size.
        /// </summary>
        private float _pageHeight;
        private float _pageWidth;
        /// <summary>
        /// Page number passed to GetPageSizeWithRotation. iTextSharp numbers pages from 1.
        /// </summary>
        private int _pageNo;
        /// <summary>
        /// These write-only inputs are read by frmListBoxProp_Load, so they take effect only if set
        /// before the form is shown.
        /// </summary>
        public string PDFFileName
        {
            set { _pdfName = value; }
        }
        public int PageNo
        {
            set { _pageNo = value; }
        }
        public string strOwnerPassword
        {
            set { _ownerPassword = value; }
        }
        public bool SecureWithOpenPassword
        {
            set { _secureWithOpenPwd = value; }
        }
        /// <summary>
        /// After OK while creating a field this holds the trimmed name from txtName.
        /// </summary>
        public string ListBoxName
        {
            get { return _lstBoxName; }
            set { _lstBoxName = value; }
        }
        public string tooltip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }
        public bool MultipleSelection
        {
            get { return _multipleSelection; }
            set { _multipleSelection = value; }
        }
        public string[] ListItems
        {
            get { return _lstBoxItems; }
            set { _lstBoxItems = value; }
        }
        /// <summary>
        /// After OK this is the list's selected index, or -1 with no selection.
        /// </summary>
        public int SelectedItemIndex
        {
            get { return _selItemIndex; }
            set { _selItemIndex = value; }
        }
        public bool ShowProperties
        {
            set { _showProperties = value; }
        }
        /// <summary>
        /// After OK in designer mode these hold the rounded position and size as text.
        /// </summary>
        public string FieldXPosition
        {
            get { return _xPos; }
            set { _xPos = value; }
        }
        public string FieldYPosition
        {
            get { return _yPos; }
            set { _yPos = value; }
        }
        public string FieldWidth
        {
            get { return _width; }
            set { _width = value; }
        }
        public string FieldHeight
        {
            get { return _height; }
            set { _height = value; }
        }
        /// <summary>
        /// Setting these matters only in view mode. When creating a field, Load overwrites them.
        /// </summary>
        public float PageWidth
        {
            set { _pageWidth = value; }
        }
        public float PageHeight
        {
            set { _pageHeight = value; }
        }
        public bool FieldLocked
        {
            set { _locked = value; }
        }
        public bool DesignerMode
        {
            set { _designerMode = value; }
        }
        public bool SignedDoc
        {
            set { _signedDoc = value; }
        }
        public bool Securedoc
        {
            set { _securedDoc = value; }
        }
        public bool AnyExceptExtractPage
        {
            set { _anyExceptExtractPages = value; }
        }
        /// <summary>
        /// Matched against the combo entries Helvetica, Courier and Times. Load maps "Times-Roman"
        /// to Times before the match.
        /// </summary>
        public string FontName
        {
            get { return _fontName; }
            set { _fontName = value; }
        }
        /// <summary>
        /// Matched by text against Regular, Bold, Italic and Bold Italic in cmbFontStyle.
        /// </summary>
        public string FontStyle
        {
            get { return _fontsyle; }
            set { _fontsyle = value; }
        }
        /// <summary>
        /// Starts empty, which keeps the black default colour in Load.
        /// </summary>
        private string _fontColor = string.Empty;
        public string FontColor
        {
            get { return _fontColor; }
            set { _fontColor = value; }
        }
        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
        /// <summary>
        /// Backing field for FieldHeight, declared here with an empty default.
        /// </summary>
        private string _height = string.Empty;
        #endregion

        public frmListBoxProp()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds four tabs (General, Options, Location, Font) above OK and Cancel. Up, Down,
        /// Delete and Add start disabled, and Load or the item handlers enable them. txtFontSize
        /// and txtFontName start hidden on the row of the font combo boxes, and Load shows them
        /// only for values outside the lists. OK is the AcceptButton, so Enter runs btnOK_Click.
        /// Cancel is the CancelButton and carries DialogResult.Cancel, so Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmListBoxProp));
            this.tabProp = new System.Windows.Forms.TabControl();
            this.tabPropGeneral = new System.Windows.Forms.TabPage();
            this.txtTooltip = new System.Windows.Forms.TextBox();
            this.lblTooltip = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tabPropOptions = new System.Windows.Forms.TabPage();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnItemDelete = new System.Windows.Forms.Button();
            this.btnItemAdd = new System.Windows.Forms.Button();
            this.txtItem = new System.Windows.Forms.TextBox();
            this.lblItem = new System.Windows.Forms.Label();
            this.lstItems = new System.Windows.Forms.ListBox();
            this.chkMultiselect = new System.Windows.Forms.CheckBox();
            this.lblItemList = new System.Windows.Forms.Label();
            this.tabLocation = new System.Windows.Forms.TabPage();
            this.txtHeight = new System.Windows.Forms.TextBox();
            this.txtWidth = new System.Windows.Forms.TextBox();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.txtYPosition = new System.Windows.Forms.TextBox();
            this.lblYPosition = new System.Windows.Forms.Label();
            this.txtXPosition = new System.Windows.Forms.TextBox();
            this.lblXPosition = new System.Windows.Forms.Label();
            this.tabFont = new System.Windows.Forms.TabPage();
            this.txtFontSize = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblfontclr = new System.Windows.Forms.Label();
            this.txtColor = new System.Windows.Forms.TextBox();
            this.cmbFontSize = new System.Windows.Forms.ComboBox();
            this.cmbFontType = new System.Windows.Forms.ComboBox();
            this.lblFontSize = new System.Windows.Forms.Label();
            this.txtFontName = new System.Windows.Forms.TextBox();
            this.btnColor = new System.Windows.Forms.Button();
            this.cmbFontStyle = new System.Windows.Forms.ComboBox();
            this.lblFontStyle = new System.Windows.Forms.Label();
            this.lblFont = new System.Windows.Forms.Label();
            this.tabProp.SuspendLayout();
            this.tabPropGeneral.SuspendLayout();
            this.tabPropOptions.SuspendLayout();
            this.tabLocation.SuspendLayout();
            this.tabFont.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabProp
            // 
            this.tabProp.Controls.Add(this.tabPropGeneral);
            this.tabProp.Controls.Add(this.tabPropOptions);
            this.tabProp.Controls.Add(this.tabLocation);
            this.tabProp.Controls.Add(this.tabFont);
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
            // txtTooltip
            // 
            this.txtTooltip.Location = new System.Drawing.Point(55, 59);
            this.txtTooltip.Name = "txtTooltip";
            this.txtTooltip.Size = new System.Drawing.Size(270, 21);
            this.txtTooltip.TabIndex = 3;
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
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(55, 26);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(270, 21);
            this.txtName.TabIndex = 1;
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
            // tabPropOptions
            // 
            this.tabPropOptions.Controls.Add(this.btnDown);
            this.tabPropOptions.Controls.Add(this.btnUp);
            this.tabPropOptions.Controls.Add(this.btnItemDelete);
            this.tabPropOptions.Controls.Add(this.btnItemAdd);
            this.tabPropOptions.Controls.Add(this.txtItem);
            this.tabPropOptions.Controls.Add(this.lblItem);
            this.tabPropOptions.Controls.Add(this.lstItems);
            this.tabPropOptions.Controls.Add(this.chkMultiselect);
            this.tabPropOptions.Controls.Add(this.lblItemList);
            this.tabPropOptions.Location = new System.Drawing.Point(4, 22);
            this.tabPropOptions.Name = "tabPropOptions";
            this.tabPropOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabPropOptions.Size = new System.Drawing.Size(370, 185);
            this.tabPropOptions.TabIndex = 1;
            this.tabPropOptions.Text = "Options";
            this.tabPropOptions.UseVisualStyleBackColor = true;
            // 
            // btnDown
            // 
            this.btnDown.Enabled = false;
            this.btnDown.Location = new System.Drawing.Point(284, 112);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(60, 22);
            this.btnDown.TabIndex = 6;
            this.btnDown.Text = "Do&wn";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Enabled = false;
            this.btnUp.Location = new System.Drawing.Point(284, 82);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(60, 22);
            this.btnUp.TabIndex = 5;
            this.btnUp.Text = "&Up";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnItemDelete
            // 
            this.btnItemDelete.Enabled = false;
            this.btnItemDelete.Location = new System.Drawing.Point(284, 53);
            this.btnItemDelete.Name = "btnItemDelete";
            this.btnItemDelete.Size = new System.Drawing.Size(60, 22);
            this.btnItemDelete.TabIndex = 4;
            this.btnItemDelete.Text = "&Delete";
            this.btnItemDelete.UseVisualStyleBackColor = true;
            this.btnItemDelete.Click += new System.EventHandler(this.btnItemDelete_Click);
            // 
            // btnItemAdd
            // 
            this.btnItemAdd.Enabled = false;
            this.btnItemAdd.Location = new System.Drawing.Point(284, 18);
            this.btnItemAdd.Name = "btnItemAdd";
            this.btnItemAdd.Size = new System.Drawing.Size(60, 22);
            this.btnItemAdd.TabIndex = 2;
            this.btnItemAdd.Text = "&Add";
            this.btnItemAdd.UseVisualStyleBackColor = true;
            this.btnItemAdd.Click += new System.EventHandler(this.btnItemAdd_Click);
            // 
            // txtItem
            // 
            this.txtItem.Location = new System.Drawing.Point(73, 19);
            this.txtItem.Name = "txtItem";
            this.txtItem.Size = new System.Drawing.Size(205, 21);
            this.txtItem.TabIndex = 1;
            this.txtItem.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtItem_KeyUp);
            // 
            // lblItem
            // 
            this.lblItem.AutoSize = true;
            this.lblItem.Location = new System.Drawing.Point(33, 21);
            this.lblItem.Name = "lblItem";
            this.lblItem.Size = new System.Drawing.Size(33, 13);
            this.lblItem.TabIndex = 6;
            this.lblItem.Text = "Item:";
            // 
            // lstItems
            // 
            this.lstItems.FormattingEnabled = true;
            this.lstItems.Location = new System.Drawing.Point(73, 53);
            this.lstItems.Name = "lstItems";
            this.lstItems.Size = new System.Drawing.Size(205, 43);
            this.lstItems.TabIndex = 3;
            this.lstItems.SelectedIndexChanged += new System.EventHandler(this.lstItems_SelectedIndexChanged);
            // 
            // chkMultiselect
            // 
            this.chkMultiselect.AutoSize = true;
            this.chkMultiselect.Location = new System.Drawing.Point(14, 164);
            this.chkMultiselect.Name = "chkMultiselect";
            this.chkMultiselect.Size = new System.Drawing.Size(107, 17);
            this.chkMultiselect.TabIndex = 7;
            this.chkMultiselect.Text = "Multiple selection";
            this.chkMultiselect.UseVisualStyleBackColor = true;
            // 
            // lblItemList
            // 
            this.lblItemList.AutoSize = true;
            this.lblItemList.Location = new System.Drawing.Point(16, 55);
            this.lblItemList.Name = "lblItemList";
            this.lblItemList.Size = new System.Drawing.Size(52, 13);
            this.lblItemList.TabIndex = 2;
            this.lblItemList.Text = "Item List:";
            // 
            // tabLocation
            // 
            this.tabLocation.Controls.Add(this.txtHeight);
            this.tabLocation.Controls.Add(this.txtWidth);
            this.tabLocation.Controls.Add(this.lblHeight);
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
            // txtHeight
            // 
            this.txtHeight.Location = new System.Drawing.Point(222, 87);
            this.txtHeight.Name = "txtHeight";
            this.txtHeight.Size = new System.Drawing.Size(44, 21);
            this.txtHeight.TabIndex = 8;
            this.txtHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAny_KeyPress);
            // 
            // txtWidth
            // 
            this.txtWidth.Location = new System.Drawing.Point(222, 46);
            this.txtWidth.Name = "txtWidth";
            this.txtWidth.Size = new System.Drawing.Size(44, 21);
            this.txtWidth.TabIndex = 7;
            this.txtWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAny_KeyPress);
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(177, 89);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(42, 13);
            this.lblHeight.TabIndex = 17;
            this.lblHeight.Text = "Height:";
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(177, 49);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(39, 13);
            this.lblWidth.TabIndex = 15;
            this.lblWidth.Text = "Width:";
            // 
            // txtYPosition
            // 
            this.txtYPosition.Location = new System.Drawing.Point(102, 87);
            this.txtYPosition.Name = "txtYPosition";
            this.txtYPosition.Size = new System.Drawing.Size(44, 21);
            this.txtYPosition.TabIndex = 6;
            this.txtYPosition.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAny_KeyPress);
            // 
            // lblYPosition
            // 
            this.lblYPosition.AutoSize = true;
            this.lblYPosition.Location = new System.Drawing.Point(38, 89);
            this.lblYPosition.Name = "lblYPosition";
            this.lblYPosition.Size = new System.Drawing.Size(58, 13);
            this.lblYPosition.TabIndex = 13;
            this.lblYPosition.Text = "Y-Position:";
            // 
            // txtXPosition
            // 
            this.txtXPosition.Location = new System.Drawing.Point(102, 46);
            this.txtXPosition.Name = "txtXPosition";
            this.txtXPosition.Size = new System.Drawing.Size(44, 21);
            this.txtXPosition.TabIndex = 5;
            this.txtXPosition.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAny_KeyPress);
            // 
            // lblXPosition
            // 
            this.lblXPosition.AutoSize = true;
            this.lblXPosition.Location = new System.Drawing.Point(38, 49);
            this.lblXPosition.Name = "lblXPosition";
            this.lblXPosition.Size = new System.Drawing.Size(58, 13);
            this.lblXPosition.TabIndex = 10;
            this.lblXPosition.Text = "X-Position:";
            // 
            // tabFont
            // 
            this.tabFont.Controls.Add(this.lblfontclr);
            this.tabFont.Controls.Add(this.txtColor);
            this.tabFont.Controls.Add(this.cmbFontSize);
            this.tabFont.Controls.Add(this.cmbFontType);
            this.tabFont.Controls.Add(this.lblFontSize);
            this.tabFont.Controls.Add(this.txtFontName);
            this.tabFont.Controls.Add(this.btnColor);
            this.tabFont.Controls.Add(this.cmbFontStyle);
            this.tabFont.Controls.Add(this.lblFontStyle);
            this.tabFont.Controls.Add(this.lblFont);
            this.tabFont.Controls.Add(this.txtFontSize);
            this.tabFont.Location = new System.Drawing.Point(4, 22);
            this.tabFont.Name = "tabFont";
            this.tabFont.Padding = new System.Windows.Forms.Padding(3);
            this.tabFont.Size = new System.Drawing.Size(370, 185);
            this.tabFont.TabIndex = 3;
            this.tabFont.Text = "Font";
            this.tabFont.UseVisualStyleBackColor = true;
            // 
            // txtFontSize
            // 
            this.txtFontSize.Location = new System.Drawing.Point(249, 37);
            this.txtFontSize.Name = "txtFontSize";
            this.txtFontSize.Size = new System.Drawing.Size(48, 21);
            this.txtFontSize.TabIndex = 4;
            this.txtFontSize.Visible = false;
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
            // lblfontclr
            // 
            this.lblfontclr.AutoSize = true;
            this.lblfontclr.Location = new System.Drawing.Point(24, 82);
            this.lblfontclr.Name = "lblfontclr";
            this.lblfontclr.Size = new System.Drawing.Size(61, 13);
            this.lblfontclr.TabIndex = 28;
            this.lblfontclr.Text = "Font Color:";
            // 
            // txtColor
            // 
            this.txtColor.Location = new System.Drawing.Point(91, 77);
            this.txtColor.Name = "txtColor";
            this.txtColor.ReadOnly = true;
            this.txtColor.Size = new System.Drawing.Size(47, 21);
            this.txtColor.TabIndex = 19;
            // 
            // cmbFontSize
            // 
            this.cmbFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFontSize.FormattingEnabled = true;
            this.cmbFontSize.Location = new System.Drawing.Point(249, 37);
            this.cmbFontSize.Name = "cmbFontSize";
            this.cmbFontSize.Size = new System.Drawing.Size(48, 21);
            this.cmbFontSize.TabIndex = 27;
            // 
            // cmbFontType
            // 
            this.cmbFontType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFontType.FormattingEnabled = true;
            this.cmbFontType.Location = new System.Drawing.Point(14, 37);
            this.cmbFontType.Name = "cmbFontType";
            this.cmbFontType.Size = new System.Drawing.Size(114, 21);
            this.cmbFontType.TabIndex = 24;
            // 
            // lblFontSize
            // 
            this.lblFontSize.AutoSize = true;
            this.lblFontSize.Location = new System.Drawing.Point(246, 18);
            this.lblFontSize.Name = "lblFontSize";
            this.lblFontSize.Size = new System.Drawing.Size(51, 13);
            this.lblFontSize.TabIndex = 23;
            this.lblFontSize.Text = "Font Size";
            // 
            // txtFontName
            // 
            this.txtFontName.Enabled = false;
            this.txtFontName.Location = new System.Drawing.Point(24, 37);
            this.txtFontName.Name = "txtFontName";
            this.txtFontName.Size = new System.Drawing.Size(100, 21);
            this.txtFontName.TabIndex = 20;
            this.txtFontName.Visible = false;
            // 
            // btnColor
            // 
            this.btnColor.Location = new System.Drawing.Point(154, 78);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new System.Drawing.Size(49, 20);
            this.btnColor.TabIndex = 21;
            this.btnColor.Text = "Color";
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // cmbFontStyle
            // 
            this.cmbFontStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFontStyle.FormattingEnabled = true;
            this.cmbFontStyle.Items.AddRange(new object[] {
            "Regular",
            "Bold",
            "Italic",
            "Bold Italic"});
            this.cmbFontStyle.Location = new System.Drawing.Point(145, 37);
            this.cmbFontStyle.Name = "cmbFontStyle";
            this.cmbFontStyle.Size = new System.Drawing.Size(81, 21);
            this.cmbFontStyle.TabIndex = 26;
            // 
            // lblFontStyle
            // 
            this.lblFontStyle.AutoSize = true;
            this.lblFontStyle.Location = new System.Drawing.Point(160, 18);
            this.lblFontStyle.Name = "lblFontStyle";
            this.lblFontStyle.Size = new System.Drawing.Size(56, 13);
            this.lblFontStyle.TabIndex = 25;
            this.lblFontStyle.Text = "Font Style";
            // 
            // lblFont
            // 
            this.lblFont.AutoSize = true;
            this.lblFont.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFont.Location = new System.Drawing.Point(39, 21);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(59, 13);
            this.lblFont.TabIndex = 18;
            this.lblFont.Text = "Font Name";
            // 
            // frmListBoxProp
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
            this.Name = "frmListBoxProp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "List Box Properties";
            this.Load += new System.EventHandler(this.frmListBoxProp_Load);
            this.Activated += new System.EventHandler(this.frmListBoxProp_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmListBoxProp_FormClosing);
            this.tabProp.ResumeLayout(false);
            this.tabPropGeneral.ResumeLayout(false);
            this.tabPropGeneral.PerformLayout();
            this.tabPropOptions.ResumeLayout(false);
            this.tabPropOptions.PerformLayout();
            this.tabLocation.ResumeLayout(false);
            this.tabLocation.PerformLayout();
            this.tabFont.ResumeLayout(false);
            this.tabFont.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Fills the font lists and defaults, shows the position and size, and then branches on
        /// _showProperties: view mode displays the field read-only, while the other branch opens
        /// the PDF and prepares a new field.
        /// </summary>
        private void frmListBoxProp_Load(object sender, EventArgs e)
        {
            // The three entries are the only font names the combo can show, and cmbFontType is a
            // drop-down list, so other names cannot be typed.
            cmbFontType.Items.Add("Helvetica");
            cmbFontType.Items.Add("Courier");
            cmbFontType.Items.Add("Times");
            // Defaults are Helvetica and Regular, and they stay in place when a value does not
            // match.
            cmbFontType.SelectedIndex = 0;
            cmbFontStyle.SelectedIndex = 0;
            // Fills the sizes 6, 8, 10, 12, 14, 16 and 18. Index 3 selects 12 as the default.
            int i = 6;
            for (int j = 0; j < 7; j++)
            {
                cmbFontSize.Items.Insert(j, i.ToString());
                i = i + 2;
            }
            cmbFontSize.SelectedIndex = 3;

            // Black is the default swatch until FontColor or the colour dialog replaces it.
            txtColor.BackColor = ColorTranslator.FromHtml("#000000");

            // _xPos, _yPos, _width and _height must hold parseable numbers before the form loads.
            // float.Parse throws on null or non-numeric text. Negative positions are clamped to 0.
            if (float.Parse(_xPos) < 0)
            {
                _xPos = "0";
            }
            if (float.Parse(_yPos) < 0)
            {
                _yPos = "0";
            }
            // Shown as whole numbers. Math.Round rounds halves to even, so 72.5 shows 72, 73.5
            // shows 74, and 72.6 shows 73.
            txtXPosition.Text = Math.Round(float.Parse(_xPos)).ToString();
            txtYPosition.Text = Math.Round(float.Parse(_yPos)).ToString();
            txtWidth.Text = Math.Round(float.Parse(_width)).ToString();
            txtHeight.Text = Math.Round(float.Parse(_height)).ToString();
            // "Times-Roman" is shown as the "Times" entry with the Regular style so that it
            // matches the combo box.
            if (FontName == "Times-Roman")
            {
                FontName = "Times";
                FontStyle = "Regular";
            }
            if (_showProperties)
            {
                // A font that is not in the list is shown in a read-only text box in place of the
                // combo box, so the value is not lost.
                if (cmbFontType.Items.Contains(FontName))
                {
                    // On a drop-down list, setting Text selects the matching item.
                    cmbFontType.Text = FontName;
                    txtFontName.Visible = false;
                }
                else
                {
                    txtFontName.Top = cmbFontType.Top;
                    txtFontName.Text = FontName;
                    txtFontName.Visible = true;
                    cmbFontType.Visible = false;
                }

                txtName.Text = _lstBoxName;
                txtTooltip.Text = _toolTip;
                if (_lstBoxItems != null)
                {
                    for (int j = 0; j < _lstBoxItems.Length; j++)
                    {
                        lstItems.Items.Add(_lstBoxItems[j]);
                    }
                    // Setting SelectedIndex throws unless _selItemIndex is -1 or below the item
                    // count.
                    lstItems.SelectedIndex = _selItemIndex;
                }
                cmbFontStyle.Text = FontStyle;
                // A size of 0 leaves the default of 12 selected. A size outside the list is shown
                // read-only in txtFontSize.
                if (cmbFontSize.Items.Contains(Convert.ToString(FontSize)))
                {
                    if (FontSize != 0)
                    {
                        // Items.Contains needs an exact string, and FindStringExact then supplies
                        // that item's index.
                        cmbFontSize.SelectedIndex = cmbFontSize.FindStringExact(Convert.ToString(FontSize));
                    }   
                    txtFontSize.Visible = false;
                }
                else
                {
                    txtFontSize.Top = cmbFontSize.Top;
                    txtFontSize.Text = Convert.ToString(FontSize);
                    txtFontSize.Visible = true;
                    txtFontSize.Enabled = false;
                    cmbFontSize.Visible = false;
                }
                // FontColor is read here as hex digits, with the leading '#' added by this code.
                if (!String.IsNullOrEmpty(FontColor))
                {
                    txtColor.BackColor = ColorTranslator.FromHtml("#" + FontColor);
                }
                chkMultiselect.Checked = _multipleSelection;
                // In view mode every control except the location boxes is disabled, so these
                // values are displayed only.
                txtName.Enabled = false;
                txtTooltip.Enabled = false;
                txtItem.Enabled = false;
                lstItems.Enabled = false;
                btnItemAdd.Enabled = false;
                btnItemDelete.Enabled = false;
                btnUp.Enabled = false;
                btnDown.Enabled = false;
                chkMultiselect.Enabled = false;
                cmbFontStyle.Enabled = false;
                cmbFontType.Enabled = false;
                cmbFontSize.Enabled = false;
                btnColor.Enabled = false;
                txtColor.Enabled = false;
                // In view mode only one button is shown, and it sits where Cancel was.
                btnOK.Location = btnCancel.Location;
                btnCancel.Visible = false;
                // For a locked field the location cannot be edited. Otherwise it is editable only
                // in designer mode, or when the secured document allows more than page extraction,
                // and never in a signed document.
                if (_locked)
                {
                    txtXPosition.Enabled = false;
                    txtYPosition.Enabled = false;
                    txtWidth.Enabled = false;
                    txtHeight.Enabled = false;
                }
                else
                {
                    if (_signedDoc)
                    {
                        EnableFields(false);
                    }
                    else if (_securedDoc)
                    {
                        if (_anyExceptExtractPages)
                        {
                            EnableFields(true);
                        }
                        else
                        {
                            EnableFields(false);
                        }
                    }
                    else
                    {
                        EnableFields(_designerMode);
                    }
                }
            }
            else
            {
                // For a new field the name and item controls are enabled. The font controls keep
                // their enabled state from the designer.
                txtName.Enabled = true;
                txtTooltip.Enabled = true;
                txtItem.Enabled = true;
                lstItems.Enabled = true;
                btnItemAdd.Enabled = true;
                btnItemDelete.Enabled = true;
                btnUp.Enabled = true;
                btnDown.Enabled = true;
                chkMultiselect.Enabled = true;
                // The owner password is supplied only for a document protected with an open
                // password.
                if (_secureWithOpenPwd)
                {
                    // The owner password is passed to PdfReader as ASCII bytes.
                    ASCIIEncoding pass = new ASCIIEncoding();
                    _reader = new PdfReader(_pdfName, pass.GetBytes(_ownerPassword));
                }
                else
                {
                    _reader = new PdfReader(_pdfName);
                }
                // The rotated page size is used, so width and height are swapped on a page turned
                // by 90 or 270 degrees. The location checks in btnOK compare against these values.
                iTextSharp.text.Rectangle pageSize = _reader.GetPageSizeWithRotation(_pageNo);
                _pageWidth = pageSize.Width;
                _pageHeight = pageSize.Height;
                // Any signature field marks the document as signed.
                if (_reader.AcroFields.GetSignatureNames().Count > 0)
                {
                    _signedDoc = true;
                }
                else
                {
                    _signedDoc = false;
                }
                int j = 1, found;
                _fieldName = "List Box " + j;
                // Picks the lowest free default name, for example "List Box 1" taken gives "List
                // Box 2". 1 or 2 counts as taken, whatever the type; 3 (fields unreadable) stops.
                while ((found = CheckFieldExists(_fieldName)) == 1 || found == 2)
                {
                    j++;
                    _fieldName = "List Box " + j;
                }
                // The chosen default name fills txtName and takes the focus.
                txtName.Text = _fieldName;
                txtName.Focus();
                // Add stays disabled until txtItem_KeyUp sees text typed.
                btnItemAdd.Enabled = false;
                #region Free
                // A pasted field copies the source's tooltip, items, selection and font, but still
                // gets the fresh default name chosen above. An unknown font or size falls back to
                // the first entry.
                if (_ispaste)
                {
                    if (cmbFontType.Items.Contains(FontName))
                    {
                        cmbFontType.Text = FontName;
                        txtFontName.Visible = false;
                    }
                    else
                    {
                        cmbFontType.SelectedIndex = 0;
                    }
                    txtTooltip .Text = _toolTip;
                    if (_lstBoxItems != null)
                    {
                        for (int k = 0; k < _lstBoxItems.Length; k++)
                        {
                            lstItems.Items.Add(_lstBoxItems[k]);
                        }
                        // The same rule on _selItemIndex applies here as in view mode.
                        lstItems.SelectedIndex = _selItemIndex;
                    }
                    cmbFontStyle.Text = FontStyle;
                    if (cmbFontSize.Items.Contains(Convert.ToString(FontSize)))
                    {
                        if (FontSize != 0)
                        {
                            cmbFontSize.SelectedIndex = cmbFontSize.FindStringExact(Convert.ToString(FontSize));
                        }   
                        txtFontSize.Visible = false;
                    }
                    else
                    {
                        cmbFontSize.SelectedIndex = 0;
                    }
                    if (!String.IsNullOrEmpty(FontColor))
                    {
                        txtColor.BackColor = ColorTranslator.FromHtml("#" + FontColor);
                    }
                    chkMultiselect.Checked = _multipleSelection;
                }
                #endregion  
                // Up, Down and Delete start enabled only when items were loaded.
                if (lstItems.Items.Count > 0)
                {
                    btnUp.Enabled = true;
                    btnDown.Enabled = true;
                    btnItemDelete.Enabled = true;
                }
                else
                {
                    btnUp.Enabled = false;
                    btnDown.Enabled = false;
                    btnItemDelete.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Moves the selected item one place up. It does nothing with no selection or at the top.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            int i = lstItems.SelectedIndex;
            if (i < 0)
                return;

            // The item object is kept before RemoveAt, so that the same object is inserted again.
            object o = lstItems.SelectedItem;

            // The item is removed and then inserted one place higher. The selection is moved with
            // it so that repeated clicks keep moving the same item.
            if (i > 0)
            {
                lstItems.Items.RemoveAt(i);
                lstItems.Items.Insert(i - 1, o);
                // Setting SelectedIndex raises SelectedIndexChanged, which updates Up and Down for
                // the new position.
                lstItems.SelectedIndex = (i - 1);
            }
        }

        /// <summary>
        /// Moves the selected item one place down. It does nothing with no selection.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            int i = lstItems.SelectedIndex;
            if (i < 0)
                return;

            object o = lstItems.SelectedItem;

            // The last item cannot move down.
            if (i < lstItems.Items.Count - 1)
            {
                lstItems.Items.RemoveAt(i);
                lstItems.Items.Insert(i + 1, o);
                lstItems.SelectedIndex = (i + 1);
            }
        }

        private void btnItemAdd_Click(object sender, EventArgs e)
        {
            // Whitespace-only text is rejected, but other text is added untrimmed.
            if (txtItem.Text.Trim() == "")
            {
                txtItem.Focus();
                return;
            }
            lstItems.Items.Add(txtItem.Text);
            // Clearing the box raises no KeyUp, so Add stays enabled. A click on it with the empty
            // box is caught by the check above.
            txtItem.Text = string.Empty;
            // Delete is enabled because the list now holds at least one item.
            btnItemDelete.Enabled = true;
            // Selecting the new item raises SelectedIndexChanged, which resets the Up and Down
            // buttons.
            lstItems.SelectedIndex = lstItems.Items.Count - 1;
            txtItem.Focus();
        }

        /// <summary>
        /// Add is enabled only for non-empty text that no item already matches. FindStringExact
        /// ignores case, so "A" is refused when "a" is listed.
        /// </summary>
        private void txtItem_KeyUp(object sender, KeyEventArgs e)
        {
            if (txtItem.Text == string.Empty)
            {
                btnItemAdd.Enabled = false;
                return;
            }
            // i is the index of the first matching item, or -1 when none matches.
            int i = lstItems.FindStringExact(txtItem.Text);
            if (i < 0)
            {
                btnItemAdd.Enabled = true;
            }
            else
            {
                btnItemAdd.Enabled = false;
            }            
        }

        /// <summary>
        /// Raised by user selection and by the SelectedIndex assignments in Load and in the move,
        /// add and delete handlers. On an empty list -1 equals Count - 1, so the second branch
        /// runs, and btnItemDelete_Click then disables both buttons.
        /// </summary>
        private void lstItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With a single item neither move is possible.
            if (lstItems.Items.Count == 1)
            {
                btnUp.Enabled = false;
                btnDown.Enabled = false;
                return;
            }

            // Index -1 falls into the middle branch and enables both buttons. The move handlers
            // ignore -1.
            if (lstItems.SelectedIndex == 0)
            {
                btnUp.Enabled = false;
                btnDown.Enabled = true;
            }
            else if (lstItems.SelectedIndex == lstItems.Items.Count - 1)
            {
                btnUp.Enabled = true;
                btnDown.Enabled = false;
            }
            else
            {
                btnUp.Enabled = true;
                btnDown.Enabled = true;
            }
        }

        private void btnItemDelete_Click(object sender, EventArgs e)
        {
            // With no selection nothing is removed, but the empty-list check below still runs.
            if (lstItems.SelectedIndex >= 0)
            {
                lstItems.Items.RemoveAt(lstItems.SelectedIndex);
                // After a delete the last item is selected. When the list becomes empty this sets
                // -1.
                lstItems.SelectedIndex = lstItems.Items.Count - 1;
            }

            // With no items left every item button is disabled, including Add, until text is typed
            // again.
            if (lstItems.Items.Count == 0)
            {
                btnItemAdd.Enabled = false;
                btnItemDelete.Enabled = false;
                btnUp.Enabled = false;
                btnDown.Enabled = false;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        { 
            // Each failed check resets the result to None and returns, so the dialog stays open.
            // Outside designer mode nothing is checked and the dialog closes with OK.
            if (_designerMode)
            {
                try
                {
                    // The checks run in order: empty boxes, number format, origin inside the page,
                    // extent inside the page, minimum size, and then, for a new field, the name,
                    // the items and a name clash.
                    if (txtXPosition.Text.Trim() == string.Empty || txtYPosition.Text.Trim() == string.Empty || txtHeight.Text.Trim() == string.Empty || txtWidth.Text.Trim() == string.Empty)
                    {
                        MessageBox.Show("Field coordinates should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    // Ctrl+V is a control key and passes txtAny_KeyPress, so pasted text such as
                    // "1.2.3" or "-5" can reach these checks.
                    if (IsFloat(txtXPosition.Text.Trim()) == false || IsFloat(txtYPosition.Text.Trim()) == false || IsFloat(txtHeight.Text.Trim()) == false || IsFloat(txtWidth.Text.Trim()) == false)
                    {
                        MessageBox.Show("Field coordinates are either not specified or not in correct format.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        tabProp.SelectedTab = tabLocation;
                        this.DialogResult = DialogResult.None;
                        return;
                    }

                    // A coordinate at or past the page edge is pulled back by 1 first. A value
                    // exactly on the edge then passes the check below, for example x = 612 on a
                    // 612-wide page becomes 611.
                    float xcod = float.Parse(txtXPosition.Text);
                    if (xcod >= _pageWidth)
                    {
                        xcod = xcod - 1;
                    }
                    float ycod = float.Parse(txtYPosition.Text);
                    if (ycod >= _pageHeight)
                    {
                        ycod = ycod - 1;
                    }
                    // After the pull-back, only values more than one point past the edge fail
                    // here. On a 612-wide page, x = 613 becomes 612 and passes, while 614 becomes
                    // 613 and fails.
                    if (xcod > _pageWidth)
                    {
                        MessageBox.Show("X coordinate should be with in the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        tabProp.SelectedTab = tabLocation;
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    if (ycod > _pageHeight)
                    {
                        MessageBox.Show("Y coordinate should be with in the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        tabProp.SelectedTab = tabLocation;
                        this.DialogResult = DialogResult.None;
                        return;
                    }

                    // Values are rounded before the extent check, so the check and the stored
                    // values agree. For example, 10.6 becomes 11.
                    txtXPosition.Text = Math.Round(float.Parse(txtXPosition.Text)).ToString();
                    txtYPosition.Text = Math.Round(float.Parse(txtYPosition.Text)).ToString();
                    txtWidth.Text = Math.Round(float.Parse(txtWidth.Text)).ToString();
                    txtHeight.Text = Math.Round(float.Parse(txtHeight.Text)).ToString();

                    // Parsed again from the rounded text, so xPos and yPos are whole numbers.
                    float xPos = float.Parse(txtXPosition.Text.Trim());
                    float yPos = float.Parse(txtYPosition.Text.Trim());
                    float xPosWidth = float.Parse(txtXPosition.Text.Trim()) + float.Parse(txtWidth.Text.Trim());
                    float yPosHeight = float.Parse(txtYPosition.Text.Trim()) + float.Parse(txtHeight.Text.Trim());
                    // Same one-point allowance for the far edge. With x = 600 and width = 12 on a
                    // 612-wide page, the sum 612 becomes 611 and passes. With width = 13 the sum
                    // 613 becomes 612 and is rejected.
                    if (xPosWidth >= _pageWidth)
                    {
                        xPosWidth = xPosWidth - 1;
                    }
                    if (yPosHeight >= _pageHeight)
                    {
                        yPosHeight = yPosHeight - 1;
                    }
                    if (xPos < 0 || yPos < 0 || xPosWidth >= _pageWidth || yPosHeight >= _pageHeight)
                    {
                        MessageBox.Show("List Box coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    // The size limit is tested on the rounded text, so 9.6 rounds to 10 and is
                    // accepted.
                    if (float.Parse(txtWidth.Text) < 10 || float.Parse(txtHeight.Text) < 10)
                    {
                        MessageBox.Show("ListBox width and height should not be less than 10.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    // The stored position is the rounded value, not the raw text.
                    _xPos = xPos.ToString();
                    _yPos = yPos.ToString();
                    // Width and height are stored as the rounded, trimmed text.
                    _width = txtWidth.Text.Trim();
                    _height = txtHeight.Text.Trim();

                    // When viewing an existing field only the location can change, so the name,
                    // items and font are neither checked nor copied back.
                    if (_showProperties)
                    {
                        this.DialogResult = DialogResult.OK;
                        return;
                    }

                    // The trimmed name is written back, so the empty check, the clash check and
                    // the stored name all use the same text.
                    txtName.Text = txtName.Text.Trim();
                    if (txtName.Text == "")
                    {
                        MessageBox.Show("List Box name should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtName.Clear();
                        tabProp.SelectedTab = tabPropGeneral;
                        txtName.Select(txtName.Text.Length, 0);
                        txtName.Focus();
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    // A new list box needs at least one item.
                    if (lstItems.Items.Count <= 0)
                    {
                        MessageBox.Show("List Box items should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtItem.Clear();
                        tabProp.SelectedTab = tabPropOptions;
                        txtItem.Select(txtItem.Text.Length, 0);
                        txtItem.Focus();
                        this.DialogResult = DialogResult.None;
                        return;
                    }

                    // 1 means a list field already has this name and the user may continue. 2
                    // means a field of another type has it, which is always refused.
                    int chkFieldType = CheckFieldExists(txtName.Text.Trim());
                    if (chkFieldType == 1)
                    {
                        // Only a Cancel result keeps the dialog open. Any other result continues
                        // with the same name.
                        frmMessageBox fMsg = new frmMessageBox();
                        fMsg.mMessage = "A field with the same name already exists. If you continue, this newly defined field " + System.Environment.NewLine + "will be a clone of the existing field.";
                        fMsg.mContinue = "&Continue";
                        fMsg.mCancel = "C&ancel";
                        DialogResult exitResult = DialogResult.None;
                        exitResult = fMsg.ShowDialog();
                        if (exitResult == DialogResult.Cancel)
                        {
                            tabProp.SelectedTab = tabPropGeneral;
                            txtName.Select(txtName.Text.Length, 0);
                            txtName.Focus();
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                    }
                    if (chkFieldType == 2)
                    {
                        MessageBox.Show("An existing field of different type has same name. Please choose a new name.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtName.Clear();
                        tabProp.SelectedTab = tabPropGeneral;
                        txtName.Select(txtName.Text.Length, 0);
                        txtName.Focus();
                        this.DialogResult = DialogResult.None;
                        return;
                    }

                    _lstBoxName = txtName.Text.Trim();
                    _toolTip = txtTooltip.Text.Trim();
                    if (chkMultiselect.Checked)
                    {
                        _multipleSelection = true;
                    }
                    else
                    {
                        _multipleSelection = false;
                    }
                    // The font values come from the combo selections, which Load starts at
                    // Helvetica, Regular and 12.
                    _fontName = cmbFontType.SelectedItem.ToString();
                    // The size items are strings such as "12", which Convert.ToInt32 parses.
                    _fontSize = Convert.ToInt32(cmbFontSize.SelectedItem);
                    _fontsyle = cmbFontStyle.SelectedItem.ToString();
                    // The colour is stored as decimal "R;G;B", for example black gives "0;0;0".
                    _fontColor = Convert.ToString(txtColor.BackColor.R + ";" + txtColor.BackColor.G.ToString() + ";" + txtColor.BackColor.B.ToString());

                    // The array is rebuilt in the list's current order, so the Up and Down moves
                    // are kept.
                    _lstBoxItems = new string[lstItems.Items.Count];
                    for (int cnt = 0; cnt < lstItems.Items.Count; cnt++)
                    {
                        _lstBoxItems[cnt] = lstItems.Items[cnt].ToString();
                    }

                    // This is -1 when no item is selected.
                    _selItemIndex = lstItems.SelectedIndex;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Reached when all checks pass and whenever _designerMode is false.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Shared by the four location boxes. Control keys such as Backspace always pass. Other
        /// keys are limited to digits and '.'.
        /// </summary>
        private void txtAny_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
                return;

            // Handled is set, but the method continues, and the decimal check below can only add a
            // block.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                e.Handled = true;

            // The handler is attached only to the four location TextBoxes, so the cast holds.
            TextBox txt = (TextBox)sender;
            string str = txt.Text;
            // Once the text has two decimals, further keys are blocked unless a selection will be
            // replaced. The caret position is not considered.
            if (str.IndexOf(".") != -1)
            {
                // str2 is the text after the first '.'. For example "12.34" gives "34", so a
                // further key is blocked.
                string str2 = str.Substring(str.IndexOf(".") + 1);
                if (str2.Length >= 2 && (txt.SelectionLength == 0))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// btnCancel also carries DialogResult.Cancel, so ShowDialog returns Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Puts the caret at the end of the name each time the dialog is activated.
        /// </summary>
        private void frmListBoxProp_Activated(object sender, EventArgs e)
        {
            txtName.Select(txtName.Text.Length, 0);
            txtName.Focus();
        }

        private void frmListBoxProp_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Releases the PdfReader that is opened only when creating a field.
            if (_reader != null) _reader.Close();
        }

        /// <summary>
        /// Toggles only the four location boxes.
        /// </summary>
        private void EnableFields(bool Enabled)
        {
            txtXPosition.Enabled = Enabled;
            txtYPosition.Enabled = Enabled;
            txtWidth.Enabled = Enabled;
            txtHeight.Enabled = Enabled;
        }

        /// <summary>
        /// Uses the current culture's number format, the same as the float.Parse calls that follow.
        /// </summary>
        private bool IsFloat(string input)
        {
            float f = 0;
            // The parsed value is discarded, and the callers parse the text again.
            return float.TryParse(input, out f);
        }

        /// <summary>
        /// Looks up fieldName among the form's existing fields. Returns 0 when no field has that
        /// name, 1 when a list field has it, 2 when a field of any other type has it, and 3 when
        /// reading the fields throws. On 3 the error has already been shown and the dialog asked to
        /// close.
        /// </summary>
        private int CheckFieldExists(string fieldName)
        {
            int chkField = 0;
            try
            {
                // Uses _reader, which Load opens only when creating a field.
                AcroFields af = _reader.AcroFields;

                // Fields is enumerated untyped, so each Current is cast back to the pair of field
                // name and Item.
                System.Collections.IEnumerator e = af.Fields.GetEnumerator();
                while (e.MoveNext())
                {
                    KeyValuePair<string, iTextSharp.text.pdf.AcroFields.Item> entry = (KeyValuePair<string, iTextSharp.text.pdf.AcroFields.Item>)e.Current;
                    // The type is checked before the name, so a matching name falls into branch 1
                    // or 2 by the type of that one field. The loop stops at the first match.
                    if (af.GetFieldType(entry.Key.ToString()) == AcroFields.FIELD_TYPE_LIST)
                    {
                        // The name comparison is exact and case-sensitive, unlike FindStringExact
                        // for items.
                        if (fieldName == entry.Key.ToString())
                        {
                            chkField = 1;
                            break;
                        }
                    }
                    else
                    {
                        if (fieldName == entry.Key.ToString())
                        {
                            chkField = 2;
                            break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                chkField = 3;            
            }
            return chkField;
        }

        private void LstBoxInfo_KeyPress(object sender, KeyPressEventArgs e)
        {
          
        }

        /// <summary>
        /// Only OK from the colour dialog changes the swatch. txtColor's BackColor is the value
        /// btnOK_Click stores as R;G;B.
        /// </summary>
        private void btnColor_Click(object sender, EventArgs e)
        {
            ColorDialog colorDlg = new ColorDialog();
            if (colorDlg.ShowDialog() == DialogResult.OK)
            {
               txtColor.BackColor = colorDlg.Color;
            }
        }
    }
}
