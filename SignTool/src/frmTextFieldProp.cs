using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text.pdf;

namespace SignTool
{
    public partial class frmTextFieldProp : Form
    {
        public frmTextFieldProp()
        {
            InitializeComponent();
        }
        #region Properties
        /// <summary>
        ///To get or set the PDF File Name
        /// </summary>
        public string PDFFileName
        {
            set { _pdfName = value; }
        }
        /// <summary>
        /// To get or set the page number of the PDF
        /// </summary>
        public int PageNo
        {
            set { _pageNo = value; }
        }
        /// <summary>
        /// To get or set the PDF Owner Password
        /// </summary>
        public string strOwnerPassword
        {
            set { _ownerPassword = value; }
        }
        /// <summary>
        /// To get or set the value to indicate whether to secure with the open password.
        /// </summary>
        public bool SecurewithOpenPwd
        {
            set { _secureWithOpenPwd = value; }
        }
        /// <summary>
        /// To get or set the Text Field name
        /// </summary>
        public string TxtFldName
        {
            get { return _txtFldName; }
            set { _txtFldName = value; }
        }
        /// <summary>
        /// To get or set the Text Field tool tip
        /// </summary>
        public string TxtFldToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }
        /// <summary>
        /// To get or set the Text Field default value
        /// </summary>
        public string TxtFldDefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }
        /// <summary>
        /// To get or set whether the Text Field is multi-line
        /// </summary>
        public bool Multiline
        {
            get { return _multiline; }
            set { _multiline = value; }
        }
        /// <summary>
        /// To get or set the text alignment: 0 left, 1 center, 2 right
        /// </summary>
        public int TxtFldAlignMent
        {
            get { return _alignment; }
            set { _alignment = value; }
        }
        /// <summary>
        /// To get or set the value to indicate whether the control is called in view field properties mode or not.
        /// </summary>
        public bool ShowProperties
        {
            set { _showProperties = value; }
        }
        /// <summary>
        /// To get or set the Text Field X position
        /// </summary>
        public string FieldXPosition
        {
            get { return _xPos; }
            set { _xPos = value; }
        }
        /// <summary>
        /// To get or set the Text Field Y position
        /// </summary>
        public string FieldYPosition
        {
            get { return _yPos; }
            set { _yPos = value; }
        }
        /// <summary>
        /// To get or set the Text Field width
        /// </summary>
        public string FieldWidth
        {
            get { return _width; }
            set { _width = value; }
        }
        /// <summary>
        /// To get or set the Text Field height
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
        /// To get or set the value indicating whether this form is called when the Text Field was locked
        /// </summary>
        public bool FieldsLocked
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
        public string TxtFldFontName
        {
            get { return _fontName; }
            set { _fontName = value; }
        }
        /// <summary>
        /// To get or set the Font Style
        /// </summary>
        public string TxtFldFontStyle
        {
            get { return _fontsyle; }
            set { _fontsyle = value; }
        }
        /// <summary>
        /// To get or set the Font Color: hex digits without "#" in, "R;G;B" out
        /// </summary>
        public string TxtFldFontColor
        {
            get { return _fontColor; }
            set { _fontColor = value; }
        }
        /// <summary>
        /// To get or set the Font Size
        /// </summary>
        public int TxtFldFontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
        #endregion
        #region Form Events
        //Loading default values
        private void frmTextFieldProp_Load(object sender, EventArgs e)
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
            cmbAlignment.SelectedIndex = 0;
            txtColor.BackColor = ColorTranslator.FromHtml("#000000");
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

            if (TxtFldFontName == "Times-Roman")
            {
                TxtFldFontName = "Times";
                TxtFldFontStyle = "Regular";
            }

            if (_showProperties)
            {
                if (cmbFontType.Items.Contains(TxtFldFontName))
                {
                    cmbFontType.Text = TxtFldFontName;
                    txtFontName.Visible = false;
                }
                else
                {
                    txtFontName.Top = cmbFontType.Top;
                    txtFontName.Text = TxtFldFontName;
                    txtFontName.Visible = true;
                    cmbFontType.Visible = false;
                }
                txtName.Text = _txtFldName;
                txtTooltip.Text = _toolTip;
                txtDefaultValue.Text = _defaultValue;
                cmbFontStyle.Text = TxtFldFontStyle;
                if (cmbFontSize.Items.Contains(Convert.ToString(TxtFldFontSize)))
                {
                    cmbFontSize.SelectedIndex = cmbFontSize.FindStringExact(Convert.ToString(TxtFldFontSize));
                    txtFontSize.Visible = false;
                }
                else
                {
                    txtFontSize.Top = cmbFontSize.Top;
                    txtFontSize.Text = Convert.ToString(TxtFldFontSize);
                    txtFontSize.Visible = true;
                    txtFontSize.Enabled = false;
                    cmbFontSize.Visible = false;
                }
                if (!string.IsNullOrEmpty(TxtFldFontColor))
                {
                    txtColor.BackColor = ColorTranslator.FromHtml("#" + TxtFldFontColor);
                }
                chkMultiline.Checked = _multiline;
                if (_alignment >= 0 && _alignment < cmbAlignment.Items.Count)
                {
                    cmbAlignment.SelectedIndex = _alignment;
                }
                //Disabling text field controls in show properties mode
                txtName.Enabled = false;
                txtTooltip.Enabled = false;
                txtDefaultValue.Enabled = false;
                chkMultiline.Enabled = false;
                cmbAlignment.Enabled = false;
                //font
                cmbFontStyle.Enabled = false;
                cmbFontType.Enabled = false;
                cmbFontSize.Enabled = false;
                txtColor.Enabled = false;
                btnColor.Enabled = false;
                //Moving OK button to the place of dialog's cancel button - in "Show Properties" mode
                btnOK.Location = btnCancel.Location;
                btnCancel.Visible = false; //Hiding Cancel button in "Show Properties" mode

                if (_locked)
                {
                    EnableFields(false);
                }
                else if (_signedDoc)
                {
                    EnableFields(false);
                }
                else if (_securedDoc)
                {
                    EnableFields(_anyExceptExtractPages);
                }
                else
                {
                    EnableFields(_designerMode);
                }
            }
            else
            {
                //Obtaining height width of the pdf page
                // The password bytes are UTF-8, as PDFSigner opens the file with.
                if (_secureWithOpenPwd)
                {
                    _reader = new PdfReader(_pdfName, new UTF8Encoding().GetBytes(_ownerPassword));
                }
                else
                {
                    _reader = new PdfReader(_pdfName);
                }
                iTextSharp.text.Rectangle rect = _reader.GetPageSizeWithRotation(_pageNo);
                _pageWidth = rect.Width;
                _pageHeight = rect.Height;

                //setting default field name
                int i = 1;
                _fieldName = "Text Field " + i;
                while (CheckFieldExists(_fieldName) != 0)
                {
                    i++;
                    _fieldName = "Text Field " + i;
                }
                txtName.Text = _fieldName;
                this.ActiveControl = txtName;

                // Paste mode keeps the generated unique name and copies the other properties from
                // the source field.
                if (_ispaste)
                {
                    if (cmbFontType.Items.Contains(TxtFldFontName))
                    {
                        cmbFontType.Text = TxtFldFontName;
                    }
                    txtTooltip.Text = _toolTip;
                    txtDefaultValue.Text = _defaultValue;
                    cmbFontStyle.Text = TxtFldFontStyle;
                    if (cmbFontSize.Items.Contains(Convert.ToString(TxtFldFontSize)))
                    {
                        cmbFontSize.SelectedIndex = cmbFontSize.FindStringExact(Convert.ToString(TxtFldFontSize));
                    }
                    if (!string.IsNullOrEmpty(TxtFldFontColor))
                    {
                        txtColor.BackColor = ColorTranslator.FromHtml("#" + TxtFldFontColor);
                    }
                    chkMultiline.Checked = _multiline;
                    if (_alignment >= 0 && _alignment < cmbAlignment.Items.Count)
                    {
                        cmbAlignment.SelectedIndex = _alignment;
                    }
                }
            }
        }
        #endregion
        #region Button Click Events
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
                    if (!IsFloat(txtXPosition.Text.Trim()) || !IsFloat(txtYPosition.Text.Trim()) || !IsFloat(txtHeight.Text.Trim()) || !IsFloat(txtWidth.Text.Trim()))
                    {
                        MessageBox.Show("Field coordinates are either not specified or not in correct format.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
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
                    calXPos = newXPosition + float.Parse(txtWidth.Text.Trim());
                    calYPos = newYPosition + float.Parse(txtHeight.Text.Trim());
                    if (calXPos >= _pageWidth)
                    {
                        calXPos = calXPos - 1;
                    }
                    if (calYPos >= _pageHeight)
                    {
                        calYPos = calYPos - 1;
                    }
                    if (newXPosition < 0 || newYPosition < 0 || calXPos >= _pageWidth || calYPos >= _pageHeight)
                    {
                        MessageBox.Show("Text Field coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (float.Parse(txtWidth.Text) < 10 || float.Parse(txtHeight.Text) < 10)
                    {
                        MessageBox.Show("Text Field width and height should not be less than 10.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    _xPos = newXPosition.ToString();
                    _yPos = newYPosition.ToString();
                    _width = txtWidth.Text.Trim();
                    _height = txtHeight.Text.Trim();
                    // In view-properties mode only the location values are kept.
                    if (_showProperties)
                    {
                        DialogResult = DialogResult.OK;
                        return;
                    }
                    txtName.Text = txtName.Text.Trim();
                    if (txtName.Text == "")
                    {
                        MessageBox.Show("Text Field name should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabPropGeneral;
                        txtName.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                    switch (CheckFieldExists(txtName.Text))
                    {
                        case 1:
                            frmMessageBox fObj = new frmMessageBox();
                            fObj.mMessage = "A field with the same name already exists. If you continue, this newly defined field " + Environment.NewLine + "will be a clone of the existing field.";
                            fObj.mContinue = "&Continue";
                            fObj.mCancel = "C&ancel";
                            if (fObj.ShowDialog() == DialogResult.Cancel)
                            {
                                tabProp.SelectedTab = tabPropGeneral;
                                txtName.Focus();
                                DialogResult = DialogResult.None;
                                return;
                            }
                            break;
                        case 2:
                            MessageBox.Show("An existing field of different type has same name. Please choose a new name.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            tabProp.SelectedTab = tabPropGeneral;
                            txtName.Focus();
                            DialogResult = DialogResult.None;
                            return;
                    }
                    //save properties
                    _txtFldName = txtName.Text;
                    _toolTip = txtTooltip.Text.Trim();
                    _defaultValue = txtDefaultValue.Text;
                    _multiline = chkMultiline.Checked;
                    _alignment = cmbAlignment.SelectedIndex;
                    _fontName = cmbFontType.SelectedItem.ToString();
                    _fontSize = Convert.ToInt32(cmbFontSize.SelectedItem);
                    _fontsyle = cmbFontStyle.SelectedItem.ToString();
                    // The color goes out as decimal "R;G;B", as frmComboBoxProp gives it.
                    _fontColor = txtColor.BackColor.R + ";" + txtColor.BackColor.G + ";" + txtColor.BackColor.B;
                    DialogResult = DialogResult.OK;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    DialogResult = DialogResult.None;
                }
            }
        }
        /// <summary>
        /// To close the dialog box
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void btnColor_Click(object sender, EventArgs e)
        {
            ColorDialog colDlg = new ColorDialog();
            if (colDlg.ShowDialog() == DialogResult.OK)
                txtColor.BackColor = colDlg.Color;
        }
        #endregion
        #region Other Events
        /// <summary>
        /// To close pdfreader on closing the dialog
        /// </summary>
        private void frmTextFieldProp_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_reader != null)
            {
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
        /// Checking Field name: 0 free, 1 a text field has it, 2 a field of another type has it
        /// </summary>
        private int CheckFieldExists(string fieldName)
        {
            AcroFields aF = _reader.AcroFields;
            foreach (KeyValuePair<String, AcroFields.Item> de in aF.Fields)
            {
                if (fieldName == de.Key.ToString())
                {
                    if (aF.GetFieldType(de.Key.ToString()) == AcroFields.FIELD_TYPE_TEXT)
                    {
                        return 1;
                    }
                    return 2;
                }
            }
            return 0;
        }
        private void EnableFields(bool Enabled)
        {
            txtXPosition.Enabled = Enabled;
            txtYPosition.Enabled = Enabled;
            txtWidth.Enabled = Enabled;
            txtHeight.Enabled = Enabled;
        }
        #endregion
    }
}
