using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace SignTool
{
    public partial class frmComboBoxProp : Form
    {
        public frmComboBoxProp()
        {
            InitializeComponent();
        }
        #region Properties
        /// <summary>
        ///To get or set the PDF File Name
        /// </summary>
        public string PDFFileName
        {
            set
            {
                _pdfName = value;
            }
        }
        /// <summary>
        /// To get or set the page number of the PDF
        /// </summary>
        public int PageNo
        {
            set
            {
                _pageNo = value;
            }
        }
        /// <summary>
        /// To get or set the PDF Owner Password
        /// </summary>
        public string ownerpassword
        {
            set
            {
                _ownerPassword = value;
            }
        }
        /// <summary>
        /// To get or set the value to indicate whether to secure with the open password.
        /// </summary>
        public bool SecureWithOpenPassword
        {
            set
            {
                _secureWithOpenPwd = value;
            }
        }
        /// <summary>
        /// To get or set the Comb Box name
        /// </summary>
        public string ComboBoxName
        {
            get { return _cmbBoxName; }
            set { _cmbBoxName = value; }
        }
        /// <summary>
        /// To get or set the Combo Box tool tip
        /// </summary>
        public string tooltip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }
        /// <summary>
        /// To get or set whether to allow to enter text in Combo Box
        /// </summary>
        public bool EnterText
        {
            get { return _enterText; }
            set { _enterText = value; }
        }
        /// <summary>
        /// To get or set Combo Box items
        /// </summary>
        public string[] ComboBoxItems
        {
            get { return _cmbBoxItems; }
            set { _cmbBoxItems = value; }
        }
        /// <summary>
        /// To get or set the selected item's index
        /// </summary>
        public int SelectedItemIndex
        {
            get { return _selItemIndex; }
            set { _selItemIndex = value; }
        }
        /// <summary>
        /// To get or set the value to indicate whether the control is called in view field properties mode or not.
        /// </summary>
        public bool ShowProperties
        {
            set { _showProperties = value; }
        }
        /// <summary>
        /// To get or set the Combo Box X position
        /// </summary>
        public string FieldXPosition
        {
            get { return _xPos; }
            set { _xPos = value; }
        }
        /// <summary>
        /// To get or set the Combo Box Y position
        /// </summary>
        public string FieldYPosition
        {
            get { return _yPos; }
            set { _yPos = value; }
        }
        /// <summary>
        /// To get or set the Combo Box width
        /// </summary>
        public string FieldWidth
        {
            get { return _width; }
            set { _width = value; }
        }
        /// <summary>
        /// To get or set the Combo Box height
        /// </summary>
        public string FieldHeight
        {
            get { return _height; }
            set { _height = value; }
        }
        /// <summary>
        /// To get or set the PDF Page width
        /// </summary>
        public float PageWidth
        {
            set { _pageWidth = value; }
        }
        /// <summary>
        /// To get or set the PDF Page height
        /// </summary>
        public float PageHeight
        {
            set { _pageHeight = value; }
        }
        /// <summary>
        /// To get or set the value indicating whether this form is called when the Combo Box was locked
        /// </summary>
        public bool FieldLocked
        {
            set { _locked = value; }
        }
        /// <summary>
        /// To get or set the value indicating whether the control is called in Designer Mode
        /// </summary>
        public bool DesignerMode
        {
            set { _designerMode = value; }
        }
        /// <summary>
        /// To get or set the value to indicate whether the Document is a signed one or not.
        /// </summary>
        public bool SignedDoc
        {
            set { _signedDoc = value; }
        }
        /// <summary>
        /// To get or set the value to indicate whether the document is secured.
        /// </summary>
        public bool Securedoc
        {
            set { _securedDoc = value; }
        }
        /// <summary>
        /// To get or set the value to indicate whether modification will be allowed to the document or not.
        /// </summary>
        public bool AnyExceptExtractPage
        {
            set { _anyExceptExtractPages = value; }
        }
        /// <summary>
        /// To get or set the Font Name.
        /// </summary>
        public string FontName
        {
            get
            {
                return _fontName;
            }
            set
            {

                _fontName = value;
            }
        }
        /// <summary>
        /// To get or set the Font Style
        /// </summary>
        public string FontStyle
        {
            get
            {
                return _fontsyle;
            }
            set
            {
                _fontsyle = value;
            }
        }
        /// <summary>
        /// To get or set the Font Color
        /// </summary>
        public string FontColor
        {
            get { return _fontColor; }
            set { _fontColor = value; }
        }
        /// <summary>
        /// To get or set the Font Size
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
        #endregion
        #region Form Events
        //Loading default values
        private void frmComboBoxProp_Load(object sender, EventArgs e)
        {
            cmbFontType.Items.Add("Helvetica");
            cmbFontType.Items.Add("Courier");
            cmbFontType.Items.Add("Times");
            cmbFontType.SelectedIndex = 0;

            cmbFontStyle.SelectedIndex = 0;
            int fntsize = 6;
            for (int i = 0; i < 7; i++)
            {
                cmbFontSize.Items.Insert(i, fntsize.ToString());
                fntsize += 2;
            }
            cmbFontSize.SelectedIndex = 3;
            txtColor.BackColor = ColorTranslator.FromHtml("#000000");
            // _xPos, _yPos, _width and _height must be set to parseable numbers before the form
            // loads. float.Parse throws on null or on non-numeric text. Negative positions are
            // clamped to 0 before display.
            if (float.Parse(_xPos) < 0)
            {
                _xPos = "0";
            }
            if (float.Parse(_yPos) < 0)
            {
                _yPos = "0";
            }
            txtXPosition.Text = Math.Round(float.Parse(_xPos)).ToString();
            txtYPosition.Text = Math.Round(float.Parse(_yPos)).ToString();
            txtWidth.Text = Math.Round(float.Parse(_width)).ToString();
            txtHeight.Text = Math.Round(float.Parse(_height)).ToString();

            // "Times-Roman" is mapped to the "Times" entry so that it matches the font list, and
            // its style is forced to Regular.
            if (FontName == "Times-Roman")
            {
                FontName = "Times";
                FontStyle = "Regular";
            }

            if (_showProperties)
            {
                // A font that is not in the three-entry list is shown in a text box placed where
                // the combo box sits. The same swap is used for font sizes that are not in the
                // list.
                if (cmbFontType.Items.Contains(FontName))
                {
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
                txtName.Text = _cmbBoxName;
                txtTooltip.Text = _toolTip;
                if (_cmbBoxItems != null)
                {
                    for (int i = 0; i < _cmbBoxItems.Length; i++)
                    {
                        lstItems.Items.Add(_cmbBoxItems[i]);
                    }
                    // _selItemIndex must be -1 or within the item range. Any other value makes the
                    // ListBox throw.
                    lstItems.SelectedIndex = _selItemIndex;
                }
                cmbFontStyle.Text = FontStyle;
                if (cmbFontSize.Items.Contains(Convert.ToString(FontSize)))
                {
                    // A size of 0 is never found in the list of 6 to 18, so in practice this check
                    // is always true in this branch.
                    if (FontSize != 0)
                    {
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
                if (!string.IsNullOrEmpty(FontColor))
                {
                    // FontColor is read here as hex digits without the "#".
                    txtColor.BackColor = ColorTranslator.FromHtml("#" + FontColor);
                }
                chkEnterText.Checked = _enterText;
                //Disabling combo box controls in show properties mode
                txtName.Enabled = false;
                txtTooltip.Enabled = false;
                txtItem.Enabled = false;
                lstItems.Enabled = false;
                btnItemAdd.Enabled = false;
                btnItemDelete.Enabled = false;
                btnUp.Enabled = false;
                btnDown.Enabled = false;
                chkEnterText.Enabled = false;
                //font
                cmbFontStyle.Enabled = false;
                cmbFontType.Enabled = false;
                cmbFontSize.Enabled = false;
                txtColor.Enabled = false;
                btnColor.Enabled = false;
                //Moving OK button to the place of dialog's cancel button - in "Show Properties" mode
                btnOK.Location = btnCancel.Location;
                btnCancel.Visible = false; //Hiding Cancel button in "Show Properties" mode
                
                // Precedence for the position fields: a locked field always disables them, then a
                // signed document disables them, then a secured document allows them only with
                // AnyExceptExtractPage, and otherwise they follow designer mode.
                if (_locked)
                {
                    txtXPosition.Enabled = false;
                    txtYPosition.Enabled = false;
                    txtWidth.Enabled = false;
                    txtHeight.Enabled = false;
                }
                else if (_signedDoc)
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
            else
            {
                //Enabling combo box controls in create mode
                txtName.Enabled = true;
                txtTooltip.Enabled = true;
                txtItem.Enabled = true;
                lstItems.Enabled = true;
                btnItemAdd.Enabled = true;
                btnItemDelete.Enabled = true;
                btnUp.Enabled = true;
                btnDown.Enabled = true;
                chkEnterText.Enabled = true;
                //Obtaining height width of the pdf page
                ASCIIEncoding encoding;
                // The reader stays open for name checks until the form closes. It is only opened
                // in create mode, so CheckFieldExists depends on this branch having run.
                if (_secureWithOpenPwd)
                {
                    encoding = new ASCIIEncoding();
                    _reader = new PdfReader(_pdfName, encoding.GetBytes(_ownerPassword));
                }
                else
                {
                    _reader = new PdfReader(_pdfName);
                }
                iTextSharp.text.Rectangle rect = _reader.GetPageSizeWithRotation(_pageNo);
                _pageWidth = rect.Width;
                _pageHeight = rect.Height;

                //checking Doc is signed or not
                if (_reader.AcroFields.GetSignatureNames().Count > 0)
                {
                    _signedDoc = true;
                }
                else
                {
                    _signedDoc = false;
                }

                //setting default field name
                int i = 1, found;
                _fieldName = "Combo Box " + i;
                while ((found = CheckFieldExists(_fieldName)) == 1 || found == 2)
                {
                    i++;
                    _fieldName = "Combo Box " + i;
                }
                txtName.Text = _fieldName;
                this.ActiveControl = txtName;
                //Disabling items Add Button as item text box is empty
                btnItemAdd.Enabled = false;

                // Paste mode keeps the generated unique name and copies the other properties from
                // the source field. A font size that is not in the list falls back to index 3 (12)
                // instead of showing the text box.
                if (_isPaste)
                {
                    txtTooltip.Text = tooltip;
                    if (cmbFontType.Items.Contains(FontName))
                    {
                        cmbFontType.Text = FontName;
                        txtFontName.Visible = false;
                    }
                    else
                    {
                        cmbFontType.SelectedIndex = 0;
                    }
                    txtTooltip.Text = _toolTip;
                    if (_cmbBoxItems != null)
                    {
                        for (int i1 = 0; i1 < _cmbBoxItems.Length; i1++)
                        {
                            lstItems.Items.Add(_cmbBoxItems[i1]);
                        }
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
                        cmbFontSize.SelectedIndex = 3;
                    }
                    if (!string.IsNullOrEmpty(FontColor))
                    {
                        txtColor.BackColor = ColorTranslator.FromHtml("#" + FontColor);
                    }
                    chkEnterText.Checked = _enterText;
                }
            }
            // Outside properties mode, whose items cannot be changed, the list buttons match the
            // item count, overriding the create-mode enables above. Add is also disabled here
            // because the item box starts empty.
            if (!_showProperties && lstItems.Items.Count > 0)
            {
                btnUp.Enabled = true;
                btnDown.Enabled = true;
                btnItemDelete.Enabled = true;
            }
            else
            {
                btnItemAdd.Enabled = false;
                btnUp.Enabled = false;
                btnDown.Enabled = false;
                btnItemDelete.Enabled = false;
            }
        }

        #endregion
        #region Button Click Events
        /// <summary>
        /// Adds items to the Combo Box
        /// </summary>
        private void btnItemAdd_Click(object sender, EventArgs e)
        {
            if (txtItem.Text.Trim() == "")
            {
                txtItem.Focus();
                return;
            }
            lstItems.Items.Add(txtItem.Text);
            txtItem.Text = string.Empty;
            btnItemDelete.Enabled = true;
            // Index changed to selected items
            lstItems.SelectedIndex = lstItems.Items.Count - 1;
            txtItem.Focus();
        }
        /// <summary>
        /// Move up the selected item.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            int objSel = lstItems.SelectedIndex;
            // -1 means no item is selected. Removing and then reinserting the item keeps the same
            // object and shifts it one place.
            if (objSel < 0) return;
            object objItem = lstItems.SelectedItem;
            if (objSel > 0)
            {
                lstItems.Items.RemoveAt(objSel);
                lstItems.Items.Insert(objSel - 1, objItem);
                lstItems.SelectedIndex = objSel - 1;
            }
        }
        /// <summary>
        /// Move down the selected item.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            int objSel = lstItems.SelectedIndex;
            if (objSel < 0) return;
            object objItem = lstItems.SelectedItem;
            if (objSel < lstItems.Items.Count - 1)
            {
                lstItems.Items.RemoveAt(objSel);
                lstItems.Items.Insert(objSel + 1, objItem);
                lstItems.SelectedIndex = objSel + 1;
            }
        }
        /// <summary>
        /// To save properties
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (_designerMode)
            {
                try
                {
                    if (txtXPosition.Text.Trim() == string.Empty || txtYPosition.Text.Trim() == string.Empty || txtHeight.Text.Trim() == string.Empty || txtWidth.Text.Trim() == string.Empty)
                    {
                        MessageBox.Show("Field coordinates should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    else
                        // handle nonnumeric values in the coordinates.
                        if (!IsFloat(txtXPosition.Text.Trim()) || !IsFloat(txtYPosition.Text.Trim()) || !IsFloat(txtHeight.Text.Trim()) || !IsFloat(txtWidth.Text.Trim()))
                        {
                            MessageBox.Show("Field coordinates are either not specified or not in correct format.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            tabProp.SelectedTab = tabLocation;
                            DialogResult = DialogResult.None;
                            return;
                        }
                    // The page-limit checks below use the raw typed value, and the rounded value
                    // is stored later. A value at or past the page edge is reduced by 1 first. For
                    // example, X = 612 on a 612-wide page becomes 611 and passes, but X = 614
                    // becomes 613 and is rejected.
                    float typedX = float.Parse(txtXPosition.Text);
                    if (typedX >= _pageWidth)
                    {
                        typedX = typedX - 1;
                    }
                    float typedY = float.Parse(txtYPosition.Text);
                    if (typedY >= _pageHeight)
                    {
                        typedY = typedY - 1;
                    }
                    if (typedX > _pageWidth)
                    {
                        MessageBox.Show("X coordinate should be with in the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (typedY > _pageHeight)
                    {
                        MessageBox.Show("Y coordinate should be with in the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    txtXPosition.Text = Convert.ToString(Math.Round(float.Parse(txtXPosition.Text)));
                    txtYPosition.Text = Convert.ToString(Math.Round(float.Parse(txtYPosition.Text)));
                    txtWidth.Text = Convert.ToString(Math.Round(float.Parse(txtWidth.Text)));
                    txtHeight.Text = Convert.ToString(Math.Round(float.Parse(txtHeight.Text)));
                    //Checking Coordinates are with in the page or not
                    float newXPosition, newYPosition, calXPos, calYPos;
                    newXPosition = float.Parse(txtXPosition.Text.Trim());
                    newYPosition = float.Parse(txtYPosition.Text.Trim());
                    // The right and bottom edges are built from the rounded text values. For
                    // example, X 100 plus width 50 gives 150, which is then compared with the page
                    // width.
                    calXPos = float.Parse(txtXPosition.Text.Trim()) + float.Parse(txtWidth.Text.Trim());
                    calYPos = float.Parse(txtYPosition.Text.Trim()) + float.Parse(txtHeight.Text.Trim());
                    // An edge that lands on or past the page boundary is pulled back by 1 before
                    // the comparison. An edge exactly at the page width therefore becomes width -
                    // 1 and passes, while anything at width + 1 or more still fails.
                    if (calXPos >= _pageWidth)
                    {
                        calXPos = calXPos - 1;
                    }
                    if (calYPos >= _pageHeight)
                    {
                        calYPos = calYPos - 1;
                    }
                    if (newXPosition < 0 || newYPosition < 0 ||
                        calXPos >= _pageWidth ||
                        calYPos >= _pageHeight)
                    {
                        MessageBox.Show("Combo Box coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (float.Parse(txtWidth.Text) < 10 || float.Parse(txtHeight.Text) < 10)
                    {
                        MessageBox.Show("ComboBox width and height should not be less than 10.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (float.Parse(txtHeight.Text) > 150)
                    {
                        MessageBox.Show("Height of the Combo Box should not be greater than 150 Pixels. Please create a smaller Combo Box.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    _xPos = newXPosition.ToString();
                    _yPos = newYPosition.ToString();
                    _width = txtWidth.Text.Trim();
                    _height = txtHeight.Text.Trim();
                    // In view-properties mode only the location values are kept. Name, items and
                    // font are disabled in that mode and are not read back, and the duplicate-name
                    // check is skipped.
                    if (_showProperties)
                    {
                        DialogResult = DialogResult.OK;
                        return;
                    }
                    // if save button is clicked, create new field or modify existing
                    txtName.Text = txtName.Text.Trim();
                    if (txtName.Text == "")
                    {
                        MessageBox.Show("Combo Box name should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtName.Clear();
                        tabProp.SelectedTab = tabPropGeneral;
                        txtName.Select(txtName.Text.Length, 0);
                        txtName.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (lstItems.Items.Count <= 0)
                    {
                        MessageBox.Show("Combo Box items should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtItem.Clear();
                        tabProp.SelectedTab = tabPropOptions;
                        txtItem.Select(txtItem.Text.Length, 0);
                        txtItem.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                    // Result codes: 0 means the name is free, 1 means a combo box already has this
                    // name (allowed as a clone after confirmation), 2 means a field of another
                    // type has this name (rejected), and 3 means the check failed and the dialog
                    // is already closing. Code 3 falls through the switch and the save continues.
                    int fieldresult = CheckFieldExists(txtName.Text.Trim());
                    switch (fieldresult)
                    {
                        case 1:
                            // Because the dialog was shown with ShowDialog, setting DialogResult
                            // to None keeps it open after a failed check. Every early return in
                            // this handler does the same.
                            frmMessageBox fObj = new frmMessageBox();
                            fObj.mMessage = "A field with the same name already exists. If you continue, this newly defined field " + Environment.NewLine + "will be a clone of the existing field.";
                            fObj.mContinue = "&Continue";
                            fObj.mCancel = "C&ancel";
                            DialogResult dResult = new DialogResult();
                            dResult = fObj.ShowDialog();
                            if (dResult == DialogResult.Cancel)
                            {
                                tabProp.SelectedTab = tabPropGeneral;
                                txtName.Select(txtName.Text.Length, 0);
                                txtName.Focus();
                                DialogResult = DialogResult.None;
                                return;
                            }
                            break;
                        case 2:
                            MessageBox.Show("An existing field of different type has same name. Please choose a new name.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            txtName.Clear();
                            tabProp.SelectedTab = tabPropGeneral;
                            txtName.Select(txtName.Text.Length, 0);
                            txtName.Focus();
                            DialogResult = DialogResult.None;
                            return;

                    }
                    //save properties
                    _cmbBoxName = txtName.Text.Trim();
                    _toolTip = txtTooltip.Text.Trim();
                    // The font type, style and size lists are drop-down lists with a default
                    // selected on load, so SelectedItem is expected to be set here. If it were
                    // null, the exception is caught below and only a message is shown.
                    _fontName = cmbFontType.SelectedItem.ToString();
                    _fontSize = Convert.ToInt32(cmbFontSize.SelectedItem);
                    _fontsyle = cmbFontStyle.SelectedItem.ToString();
                    // The color is stored as decimal "R;G;B", for example "255;0;0". The load
                    // path, however, reads FontColor as an HTML hex string with "#" prepended, so
                    // the two formats differ.
                    _fontColor = Convert.ToString(txtColor.BackColor.R + ";" + txtColor.BackColor.G.ToString() + ";" + txtColor.BackColor.B.ToString());
                    if (chkEnterText.Checked)
                    {
                        _enterText = true;
                    }
                    else
                    {
                        _enterText = false;
                    }
                    _cmbBoxItems = new string[lstItems.Items.Count];
                    for (int i = 0; i < lstItems.Items.Count; i++)
                    {
                        _cmbBoxItems[i] = lstItems.Items[i].ToString();
                    }
                    // The index is -1 when no item is selected.
                    _selItemIndex = lstItems.SelectedIndex;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// To close the dialog box
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
        #region Other Events
        /// <summary>
        /// Checking lstItems of a combobox
        /// </summary>
        private void txtItem_KeyUp(object sender, KeyEventArgs e)
        {
            if (txtItem.Text == string.Empty)
            {
                btnItemAdd.Enabled = false;
            }
            else
            {
                // Add stays disabled for an exact duplicate of an existing item. The comparison is
                // case-insensitive, which is how FindStringExact behaves.
                int SelectedIndex = lstItems.FindStringExact(txtItem.Text);
                if (SelectedIndex < 0)
                {
                    btnItemAdd.Enabled = true;
                }
                else
                {
                    btnItemAdd.Enabled = false;
                }
            }
        }
        /// <summary>
        /// When an item is selected from the list
        /// </summary>
        private void lstItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This also runs with SelectedIndex -1 after a delete empties the list, which lands in
            // the final else. btnItemDelete_Click then disables both buttons.
            if (lstItems.Items.Count == 1)
            {
                btnUp.Enabled = false;
                btnDown.Enabled = false;
            }
            //if first item is selected in the list, up should be disabled
            else if (lstItems.SelectedIndex == 0)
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
        /// <summary>
        /// Deleting items selected of a combobox
        /// </summary>
        private void btnItemDelete_Click(object sender, EventArgs e)
        {
            if (lstItems.SelectedIndex >= 0)
            {
                lstItems.Items.RemoveAt(lstItems.SelectedIndex);
                // After a delete the last item is selected, or -1 when the list becomes empty.
                lstItems.SelectedIndex = lstItems.Items.Count - 1;
            }
            //disabling delete button when no items in the list.
            if (lstItems.Items.Count == 0)
            {
                btnItemAdd.Enabled = false;
                btnItemDelete.Enabled = false;
                btnUp.Enabled = false;
                btnDown.Enabled = false;
            }
        }
        /// <summary>
        /// To set focus to name text box for selecting the existing text when the dialog is activated
        /// </summary>
        private void frmComboBoxProp_Activated(object sender, EventArgs e)
        {
            // Runs on every activation, including returning from the duplicate-name prompt, and
            // puts the caret at the end of the name.
            txtName.Select(txtName.Text.Length, 0);
            txtName.Focus();
        }
        /// <summary>
        /// To close pdfreader on closing the dialog
        /// </summary>
        private void frmComboBoxProp_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_reader != null)
            {
                // Releases the reader opened in create mode. It stays null in view-properties
                // mode.
                _reader.Close();
            }
        }
        #endregion

        #region Private Funcitons
        /// <summary>
        /// check wheter only numeric values are typed
        /// </summary>
        private void txtAny_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsControl(e.KeyChar))  // allow for editing control characters
                return;
            // Only digits and "." are accepted, and no more than two characters can follow the dot
            // unless text is selected. The Handled flag is still set through the decimal check, so
            // "1.2.3" can be typed, and IsFloat catches it on OK.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar.ToString() != ".")
            {
                e.Handled = true;
            }

            TextBox objText = (TextBox)sender;
            string strVal = objText.Text;
            if (strVal.IndexOf(".") != -1)
            {
                string decimals = strVal.Substring(strVal.IndexOf(".") + 1);
                if ((decimals.Length >= 2) && (objText.SelectionLength == 0))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Check whether it is float
        /// </summary>
        private bool IsFloat(string input)
        {
            float dummy;
            return float.TryParse(input, out dummy);
        }
        /// <summary>
        /// Checking Field name already if any field exists with same name
        /// </summary>
        private int CheckFieldExists(string fieldName)
        {
            try
            {
                AcroFields aF = _reader.AcroFields;
                foreach (KeyValuePair<String, AcroFields.Item> de in aF.Fields)
                {   //Checking field is combo box or not and field name exists
                    // Any field that is not a combo box and has the same name returns 2. A combo
                    // box with the same name returns 1. The name comparison is case-sensitive.
                    if (aF.GetFieldType(de.Key.ToString()) == AcroFields.FIELD_TYPE_COMBO)
                    {
                        if (fieldName == de.Key.ToString())
                        {
                            return 1;
                        }
                        else
                        { continue; }
                    }
                    else
                    {
                        if (fieldName == de.Key.ToString())
                        {
                            return 2;
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure the form closes and 3 is returned, and callers treat 3 as a name that
                // is neither free nor a duplicate.
                this.Close();
                return 3;
            }
        }
        private void EnableFields(bool Enabled)
        {
            txtXPosition.Enabled = Enabled;
            txtYPosition.Enabled = Enabled;
            txtWidth.Enabled = Enabled;
            txtHeight.Enabled = Enabled;
        }
        #endregion

        private void btnColor_Click(object sender, EventArgs e)
        {
            ColorDialog colDlg = new ColorDialog();
            // The chosen color is kept only as the swatch's BackColor. It is read from there on
            // OK.
            if (colDlg.ShowDialog() == DialogResult.OK)
                txtColor.BackColor = colDlg.Color;
        }
    }
}
