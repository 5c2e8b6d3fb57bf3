using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text.pdf;

namespace SignTool
{
    public partial class frmElecSignatureProp : Form
    {
        public frmElecSignatureProp()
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
        /// To get or set the Signature Field name
        /// </summary>
        public string SigFieldName
        {
            get { return _sigFieldName; }
            set { _sigFieldName = value; }
        }
        /// <summary>
        /// To get the Signature Field tool tip
        /// </summary>
        public string SigFieldTooltip
        {
            get { return _toolTip; }
        }
        /// <summary>
        /// To get or set the fields locked on signing: "/All", "/Exclude", "/Include" (the PDF's
        /// lock action) or the option text in; "All fields", "All fields except these", "Just
        /// these fields" or empty for none out
        /// </summary>
        public string SigFieldReadOnlyOption
        {
            get { return _readOnlyOption; }
            set { _readOnlyOption = value; }
        }
        /// <summary>
        /// To get or set the comma-separated names of the fields the lock option lists
        /// </summary>
        public string SigFieldReadOnlyList
        {
            get { return _readOnlyList; }
            set { _readOnlyList = value; }
        }
        /// <summary>
        /// To get or set the pages of the Signature Field: "CURRENT", "ALL", "LAST" or "PAGES"
        /// </summary>
        public string SignatureFieldPage
        {
            get { return _sigFieldPage; }
            set { _sigFieldPage = value; }
        }
        /// <summary>
        /// To get or set the page numbers typed for "PAGES"
        /// </summary>
        public string SignatureFieldPagesText
        {
            get { return _pagesText; }
            set { _pagesText = value; }
        }
        /// <summary>
        /// To get or set the value to indicate whether the control is called in view field properties mode or not.
        /// </summary>
        public bool ShowProperties
        {
            set { _showProperties = value; }
        }
        /// <summary>
        /// To get or set the Signature Field X position
        /// </summary>
        public string FieldXPosition
        {
            get { return _xPos; }
            set { _xPos = value; }
        }
        /// <summary>
        /// To get or set the Signature Field Y position
        /// </summary>
        public string FieldYPosition
        {
            get { return _yPos; }
            set { _yPos = value; }
        }
        /// <summary>
        /// To get or set the Signature Field width
        /// </summary>
        public string FieldWidth
        {
            get { return _width; }
            set { _width = value; }
        }
        /// <summary>
        /// To get or set the Signature Field height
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
        /// To get or set the value indicating whether this form is called when the Signature Field was locked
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
        private void frmElecSignatureProp_Load(object sender, EventArgs e)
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
            cmbLock.SelectedIndex = 0;
            rbCurrentPage.Checked = true;

            if (!_showProperties)
            {
                //Obtaining height width of the pdf page and its fields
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
                foreach (KeyValuePair<String, AcroFields.Item> de in _reader.AcroFields.Fields)
                {
                    lstFields.Items.Add(de.Key);
                }
                this.ActiveControl = txtName;
            }
            txtName.Text = _sigFieldName;

            // A pasted field and view-properties mode show the lock and page options given;
            // a new field starts with no lock on the current page.
            if (_showProperties || _isPaste)
            {
                string option = _readOnlyOption;
                if (option == "/All")
                {
                    option = "All fields";
                }
                else if (option == "/Exclude")
                {
                    option = "All fields except these";
                }
                else if (option == "/Include")
                {
                    option = "Just these fields";
                }
                if (cmbLock.Items.Contains(option))
                {
                    cmbLock.SelectedItem = option;
                }
                if (!string.IsNullOrEmpty(_readOnlyList))
                {
                    foreach (string field in _readOnlyList.Split(','))
                    {
                        int index = lstFields.Items.IndexOf(field);
                        if (index < 0)
                        {
                            index = lstFields.Items.Add(field);
                        }
                        lstFields.SetItemChecked(index, true);
                    }
                }
                if (_sigFieldPage == "ALL")
                {
                    rbAllPages.Checked = true;
                }
                else if (_sigFieldPage == "LAST")
                {
                    rbLastPage.Checked = true;
                }
                else if (_sigFieldPage == "PAGES")
                {
                    rbPages.Checked = true;
                    txtPages.Text = _pagesText;
                }
            }
            lstFields.Enabled = cmbLock.SelectedIndex > 1;
            txtPages.Enabled = rbPages.Checked;

            if (_showProperties)
            {
                //Disabling signature field controls in show properties mode
                txtName.Enabled = false;
                txtTooltip.Enabled = false;
                grpPages.Enabled = false;
                cmbLock.Enabled = false;
                lstFields.Enabled = false;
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
        }
        /// <summary>
        /// The field list is used by "All fields except these" and "Just these fields" only
        /// </summary>
        private void cmbLock_SelectedIndexChanged(object sender, EventArgs e)
        {
            lstFields.Enabled = cmbLock.SelectedIndex > 1;
        }
        private void rbPages_CheckedChanged(object sender, EventArgs e)
        {
            txtPages.Enabled = rbPages.Checked;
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
                        MessageBox.Show("Signature Field coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabLocation;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (float.Parse(txtWidth.Text) < 10 || float.Parse(txtHeight.Text) < 10)
                    {
                        MessageBox.Show("Signature Field width and height should not be less than 10.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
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
                        MessageBox.Show("Signature Field name should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabPropGeneral;
                        txtName.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                    // The new field is added under this name as it is, so no field may have it.
                    if (_reader.AcroFields.GetFieldItem(txtName.Text) != null)
                    {
                        MessageBox.Show("A field with the same name already exists. Please choose a new name.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabPropGeneral;
                        txtName.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (rbPages.Checked && txtPages.Text.Trim() == "")
                    {
                        MessageBox.Show("Page numbers should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabPropGeneral;
                        txtPages.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                    if (cmbLock.SelectedIndex > 1 && lstFields.CheckedItems.Count == 0)
                    {
                        MessageBox.Show("Please select the fields to lock.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tabProp.SelectedTab = tabPropOptions;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    //save properties
                    _sigFieldName = txtName.Text;
                    _toolTip = txtTooltip.Text.Trim();
                    _readOnlyOption = cmbLock.SelectedIndex > 0 ? cmbLock.SelectedItem.ToString() : string.Empty;
                    List<string> lockFields = new List<string>();
                    if (cmbLock.SelectedIndex > 1)
                    {
                        foreach (object field in lstFields.CheckedItems)
                        {
                            lockFields.Add(field.ToString());
                        }
                    }
                    _readOnlyList = string.Join(",", lockFields.ToArray());
                    if (rbAllPages.Checked)
                    {
                        _sigFieldPage = "ALL";
                    }
                    else if (rbLastPage.Checked)
                    {
                        _sigFieldPage = "LAST";
                    }
                    else if (rbPages.Checked)
                    {
                        _sigFieldPage = "PAGES";
                    }
                    else
                    {
                        _sigFieldPage = "CURRENT";
                    }
                    _pagesText = txtPages.Text.Trim();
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
        private void frmElecSignatureProp_FormClosing(object sender, FormClosingEventArgs e)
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
        /// Allows only digits, "," and "-" in the page numbers
        /// </summary>
        private void txtPages_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(char.IsDigit(e.KeyChar) || e.KeyChar == ',' || e.KeyChar == '-' || char.IsControl(e.KeyChar)))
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
