using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text.pdf;

namespace SignTool
{
    public partial class frmCheckBoxProp : Form
    {
        public frmCheckBoxProp()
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
        /// To get or set the Check Box name
        /// </summary>
        public string ChkBoxName
        {
            set { _chkBoxName = value; }
        }
        /// <summary>
        /// To get or set the Check Box tool tip
        /// </summary>
        public string ChkBoxToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }
        /// <summary>
        /// To get or set the Check Box export value
        /// </summary>
        public string ChkBoxExportValue
        {
            set { _exportValue = value; }
        }
        /// <summary>
        /// To get or set whether the Check Box is checked by default
        /// </summary>
        public bool ChkBoxCheckedState
        {
            get { return _checkedState; }
            set { _checkedState = value; }
        }
        /// <summary>
        /// To get the Check Box entered in the dialog, its parts joined by "~#~": name, tooltip,
        /// export value, checked, x, y, width, height, checked by default
        /// </summary>
        public List<string> CheckBoxList
        {
            get { return _checkBoxList; }
        }
        /// <summary>
        /// To get or set the value to indicate whether the control is called in view field properties mode or not.
        /// </summary>
        public bool ShowProperties
        {
            set { _showProperties = value; }
        }
        /// <summary>
        /// To get or set the Check Box X position
        /// </summary>
        public string FieldXPosition
        {
            get { return _xPos; }
            set { _xPos = value; }
        }
        /// <summary>
        /// To get or set the Check Box Y position
        /// </summary>
        public string FieldYPosition
        {
            get { return _yPos; }
            set { _yPos = value; }
        }
        /// <summary>
        /// To get or set the Check Box width
        /// </summary>
        public string FieldWidth
        {
            get { return _width; }
            set { _width = value; }
        }
        /// <summary>
        /// To get or set the Check Box height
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
        /// To get or set the value indicating whether this form is called when the Check Box was locked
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
        #endregion
        #region Form Events
        //Loading default values
        private void frmCheckBoxProp_Load(object sender, EventArgs e)
        {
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

            if (_showProperties)
            {
                txtName.Text = _chkBoxName;
                txtTooltip.Text = _toolTip;
                txtExportValue.Text = _exportValue;
                chkDefault.Checked = _checkedState;
                //Disabling check box controls in show properties mode
                txtName.Enabled = false;
                txtTooltip.Enabled = false;
                txtExportValue.Enabled = false;
                chkDefault.Enabled = false;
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
                _fieldName = "Check Box " + i;
                while (CheckFieldExists(_fieldName) != 0)
                {
                    i++;
                    _fieldName = "Check Box " + i;
                }
                txtName.Text = _fieldName;
                this.ActiveControl = txtName;

                // Paste mode keeps the generated unique name and copies the other properties from
                // the source field.
                if (_ispaste)
                {
                    txtTooltip.Text = _toolTip;
                    txtExportValue.Text = _exportValue;
                    chkDefault.Checked = _checkedState;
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
                        MessageBox.Show("Check Box coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (float.Parse(txtWidth.Text) < 5 || float.Parse(txtHeight.Text) < 5)
                    {
                        MessageBox.Show("Check Box width and height should not be less than 5.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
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
                        MessageBox.Show("Check Box name should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabPropGeneral;
                        txtName.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                    // "Off" names the unchecked state, so it cannot be the checked state's name.
                    if (txtExportValue.Text.Trim() == "Off")
                    {
                        MessageBox.Show("Not a valid export value. Please provide a valid export value.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabPropOptions;
                        txtExportValue.Focus();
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
                    _toolTip = txtTooltip.Text.Trim();
                    _checkedState = chkDefault.Checked;
                    _checkBoxList.Clear();
                    _checkBoxList.Add(string.Join(_endSeperator, new string[] { txtName.Text, _toolTip, txtExportValue.Text.Trim(), _checkedState.ToString(),
                        _xPos, _yPos, _width, _height, _checkedState.ToString() }));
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
        #endregion
        #region Other Events
        /// <summary>
        /// To close pdfreader on closing the dialog
        /// </summary>
        private void frmCheckBoxProp_FormClosing(object sender, FormClosingEventArgs e)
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
        /// Allows only letters and digits in the export value
        /// </summary>
        private void txtExportValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(char.IsLetterOrDigit(e.KeyChar) || char.IsControl(e.KeyChar)))
            {
                e.Handled = true;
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
        /// Checking Field name: 0 free, 1 a check box has it, 2 a field of another type has it
        /// </summary>
        private int CheckFieldExists(string fieldName)
        {
            AcroFields aF = _reader.AcroFields;
            foreach (KeyValuePair<String, AcroFields.Item> de in aF.Fields)
            {
                if (fieldName == de.Key.ToString())
                {
                    if (aF.GetFieldType(de.Key.ToString()) == AcroFields.FIELD_TYPE_CHECKBOX)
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
