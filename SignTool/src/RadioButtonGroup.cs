/*
 * Collects where to place a new radio button in an existing group, relative to a previous button,
 * and which export value it gets. The caller sets the previous button's position and size strings,
 * the page size, the reader, the field name and the export values already in use, then shows the
 * form. Load seeds the direction and distance. btnOK_Click validates the input, checks the export
 * value against the PDF's existing widgets through CheckExportValueExist and GetExportValues and
 * against the caller's list, then shifts one coordinate. Any rejection sets DialogResult.None so
 * the dialog stays open; afterwards the caller reads the updated properties.
 */
namespace SignTool
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;
    using iTextSharp.text.pdf;

    public partial class RadioButtonGroup : Form
    {
        /// <summary>
        /// Accepted export value, empty until a successful OK stores it; exposed read-only through
        /// ExportValue.
        /// </summary>
        private string _exportValue = string.Empty;
        /// <summary>
        /// Previous button's X as text, parsed with the invariant culture in btnOK_Click; after a
        /// Left or Right move it holds the new button's X.
        /// </summary>
        private string _xPos;
        /// <summary>
        /// Previous button's Y as text; after an Above or Below move it holds the new button's Y.
        /// </summary>
        private string _yPos;
        /// <summary>
        /// Button width as text; used for Left and Right moves and for the right-edge page check.
        /// </summary>
        private string _width;
        /// <summary>
        /// Button height as text; used for Above and Below moves and for the bottom-edge page
        /// check.
        /// </summary>
        private string _height;
        /// <summary>
        /// Name of the radio field in the PDF; both PDF lookups match on it exactly.
        /// </summary>
        private string _fieldName;
        /// <summary>
        /// Upper bound for Below moves only; Above moves are checked against 1 instead.
        /// </summary>
        private float _pageHeight;
        /// <summary>
        /// Upper bound for Right moves only; Left moves are checked against 1 instead.
        /// </summary>
        private float _pageWidth;
        /// <summary>
        /// Export values the caller already knows, compared exactly to the chosen value; its count
        /// also decides how the first duplicate message is built.
        /// </summary>
        private List<string> _exportValueList = new List<string>();
        private frmRadioButtonProp _prop = new frmRadioButtonProp();
        /// <summary>
        /// Result of the Checked by default box, written on a successful OK.
        /// </summary>
        private bool _checkbyDefault;
        /// <summary>
        /// PDF the duplicate checks read; if it is null, both helpers throw inside their own try,
        /// show an error and report nothing found.
        /// </summary>
        private PdfReader _reader;
        /// <summary>
        /// Start text of the first duplicate message; it is replaced when _exportValueList has
        /// exactly one entry.
        /// </summary>
        private string _exportList = string.Empty;
        /// <summary>
        /// Read only in Load, so it must be set before the form is shown; true hides the placement
        /// controls.
        /// </summary>
        public bool _IsCopyPaste;

        public RadioButtonGroup()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Must parse as an invariant-culture float before OK; after a Left or Right move the
        /// getter returns the new X.
        /// </summary>
        public string FieldXPosition
        {
            get
            {
                return this._xPos;
            }

            set
            {
                this._xPos = value;
            }
        }

        /// <summary>
        /// Same parsing rule as FieldXPosition; after an Above or Below move the getter returns the
        /// new Y.
        /// </summary>
        public string FieldYPosition
        {
            get
            {
                return this._yPos;
            }
            
            set
            {
                this._yPos = value;
            }
        }

        /// <summary>
        /// Added or subtracted once per horizontal move; on Right it is counted twice in the page
        /// check.
        /// </summary>
        public string FieldWidth
        {
            get
            {
                return this._width;
            }
           
            set
            {
                this._width = value;
            }
        }

        /// <summary>
        /// Added or subtracted once per vertical move; on Below it is counted twice in the page
        /// check.
        /// </summary>
        public string FieldHeight
        {
            get
            {
                return this._height;
            }

            set
            {
                this._height = value;
            }
        }

        /// <summary>
        /// Write-only; btnOK_Click compares it only with a Right move's far edge.
        /// </summary>
        public float PageWidth
        {
            set { this._pageWidth = value; }
        }

        /// <summary>
        /// Write-only; btnOK_Click compares it only with a Below move's far edge.
        /// </summary>
        public float PageHeight
        {
            set { this._pageHeight = value; }
        }

        /// <summary>
        /// Key used to find the radio field in the reader's AcroFields and its appearance states.
        /// </summary>
        public string FieldName
        {
            get
            {
                return this._fieldName;
            }

            set
            {
                this._fieldName = value;
            }
        }      

        /// <summary>
        /// Holds "Yes" when the box was left blank, otherwise the trimmed text.
        /// </summary>
        public string ExportValue
        {
            get
            {
                return this._exportValue;
            }
        }

        /// <summary>
        /// A value set here is not copied into chkDefault, and a successful OK replaces it with the
        /// checkbox state.
        /// </summary>
        public bool CheckByDefault
        {
            get
            {
                return this._checkbyDefault;
            }

            set
            {
                this._checkbyDefault = value;
            }
        }

        /// <summary>
        /// Needed before OK for the PDF duplicate checks.
        /// </summary>
        public PdfReader Reader
        {
            set
            {
                this._reader = value;
            }
        }

        /// <summary>
        /// Replaces the list outright; it must not be null, because btnOK_Click reads its Count
        /// inside the try and a null would end in the error message.
        /// </summary>
        public List<string> ExportValueList
        {
            set
            {
                this._exportValueList = value;
            }
        }

        /// <summary>
        /// Used as-is in the first duplicate message unless the list has exactly one entry.
        /// </summary>
        public string RadiobuttonExportList
        {
            set
            {
                this._exportList = value;
            }
        }

        /// <summary>
        /// In copy-paste mode the placement controls are hidden and the rest move up. The order
        /// matters: the buttons take lblExportValue.Top before that label moves. With the designer
        /// tops, chkDefault goes to 66, the buttons to 97, and the export row to 39; Height becomes
        /// 97 + 28 + 30 = 155.
        /// </summary>
        private void frmRadioButtonGroup_Load(object sender, EventArgs e)
        {
            if (this._IsCopyPaste)
            {
                this.lblDistance.Visible = false;
                this.lblDirection.Visible = false;
                this.lblPixels.Visible = false;
                this.txtDistance.Visible = false;
                this.cmbDirection.Visible = false;
                this.lblRadioBtnPosition.Visible = false;
                this.chkDefault.Top = this.lblPixels.Top;
                this.btnOK.Top = this.lblExportValue.Top;
                this.btnCancel.Top = this.lblExportValue.Top;
                
                this.lblExportValue.Top = this.lblDirection.Top;
                this.txtExportValue.Top = this.lblExportValue.Top;

                this.Height = this.btnOK.Top + this.btnOK.Height + 30;
            }

            // Both values are set even when hidden, so in copy-paste mode OK still parses the grid
            // distance and applies a Below move.
            this.cmbDirection.SelectedIndex = 0;
            this.txtDistance.Text = this.GetGridSize().ToString();
        }

        /// <summary>
        /// Checks run in a fixed order: distance present, export value length, empty or "Off"
        /// value, duplicate in the PDF, duplicate in the caller's list, page bounds. Only then are
        /// the export value and default flag stored and DialogResult set to OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                string exportValue = string.Empty;

                // A non-blank but unparsable distance passes here and fails later in float.Parse,
                // which the catch reports.
                if (this.txtDistance.Text.Trim() == string.Empty)
                {
                    MessageBox.Show("The distance from the previous radio button value should not be empty.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.txtDistance.Clear();
                    this.txtDistance.Focus();
                    // Only DialogResult.OK, set at the end of this handler, closes the form.
                    // Setting None keeps the dialog open so the user can correct the input.
                    // Every rejecting path does the same and returns.
                    this.DialogResult = DialogResult.None;
                    return;
                }
                else if (this.txtExportValue.Text.Trim().Length > 30)
                {
                    MessageBox.Show("Radio button export value length should not be greater than 30.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.txtExportValue.Select(this.txtExportValue.Text.Length, 0);
                    this.txtExportValue.Focus();
                    this.DialogResult = DialogResult.None;
                    return;
                }
                else if (this.txtExportValue.Text == "")
                {
                    frmMessageBox confirmMsgbox = new frmMessageBox();
                    confirmMsgbox.mMessage = "Empty export value corresponds to Yes. Do you want to proceed?";
                    confirmMsgbox.mContinue = "&Ok";
                    confirmMsgbox.mCancel = "&Cancel";
                    DialogResult dlgResult = DialogResult.None;
                    // Only Cancel keeps the form open; any other result from the custom box goes
                    // on with "Yes".
                    dlgResult = confirmMsgbox.ShowDialog();
                    if (dlgResult == DialogResult.Cancel)
                    {
                        this.txtExportValue.Select(this.txtExportValue.Text.Length, 0);
                        this.txtExportValue.Focus();
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }
                else if (this.txtExportValue.Text.Trim() == "Off")
                {
                    MessageBox.Show("Not a valid export value. Please provide a valid export value.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.txtExportValue.Select(this.txtExportValue.Text.Length, 0);
                    this.txtExportValue.Focus();
                    this.DialogResult = DialogResult.None;
                    return;
                }

                // Same blank-to-"Yes" rule that CheckExportValueExist applies on its own.
                if (this.txtExportValue.Text.Trim() == "")
                {
                    exportValue = "Yes";
                }
                else
                {
                    exportValue = this.txtExportValue.Text.Trim();
                }

                // Checks the widgets already in the PDF; a failure inside it counts as no
                // duplicate.
                if (this.CheckExportValueExist())
                {
                    DialogResult currentResult = DialogResult.None;

                    string specificMessage = string.Empty;

                    specificMessage = specificMessage + this._exportList;

                    // Example: list ["A"] with GetExportValues returning "B,C" gives "B,C,A"; if
                    // it returns empty and the value is "A", the message shows "A,A".
                    if (this._exportValueList.Count == 1)
                    {
                        string getExportValuesAsString = this.GetExportValues();
                        if (getExportValuesAsString != string.Empty)
                        {
                            specificMessage = getExportValuesAsString + "," + this._exportValueList[0];
                        }
                        else
                        {
                            specificMessage = exportValue + "," + this._exportValueList[0];
                        }
                    }

                    currentResult = MessageBox.Show("A Radio Button with the same name and export value already exists. The export values already used in this group are '" + specificMessage + "'. Provide another export value.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Question);
                    // On OK the dialog stays open; any other result falls through to the list
                    // check below.
                    if (currentResult == DialogResult.OK)
                    {
                        this.txtExportValue.Select(this.txtExportValue.Text.Length, 0);
                        this.txtExportValue.Focus();
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }

                // Second duplicate check, against the caller's list; an exact, case-sensitive
                // match on any entry stops the OK.
                for (int loopPos = 0; loopPos < this._exportValueList.Count; loopPos++)
                {
                    if (this._exportValueList[loopPos] == exportValue)
                    {
                        DialogResult buttonResult = DialogResult.None;

                        string message = string.Empty;
                        // Joins the whole list with commas and no trailing comma; for example
                        // ["A","B"] gives "A,B".
                        if (this._exportValueList.Count == 1)
                        {
                            message = this._exportValueList[loopPos];
                        }
                        else
                        {
                            for (int loopExportValues = 0; loopExportValues < this._exportValueList.Count; loopExportValues++)
                            {
                                if (loopExportValues == this._exportValueList.Count - 1)
                                {
                                    message = message + this._exportValueList[loopExportValues];
                                }
                                else
                                {
                                    message = message + this._exportValueList[loopExportValues] + ",";
                                }
                            }
                        }

                        // PDF values go first; for example "C" plus "A,B" gives "C,A,B".
                        string getExportValuesAsString = this.GetExportValues();
                        if (getExportValuesAsString != string.Empty)
                        {
                            message = getExportValuesAsString + "," + message;
                        }

                        buttonResult = MessageBox.Show("A Radio Button with the same name and export value already exists. The export values already used in this group are '" + message + "'. Provide another export value.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Question);
                        // Both branches do the same thing, so any answer keeps the dialog open.
                        if (buttonResult == DialogResult.OK)
                        {
                            this.txtExportValue.Select(this.txtExportValue.Text.Length, 0);
                            this.txtExportValue.Focus();
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                        else
                        {
                            this.txtExportValue.Select(this.txtExportValue.Text.Length, 0);
                            this.txtExportValue.Focus();
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                    }
                }

                // Indexes follow the designer's item order: 0 Below, 1 Right, 2 Above, 3 Left.
                // Only one coordinate changes.
                if (this.cmbDirection.SelectedIndex == 3)
                {
                    // Left: x − (distance + width). For x=100, width=20, distance=10 the new x is
                    // 70; a result below 1 is rejected.
                    float xPos = float.Parse(this._xPos, CultureInfo.InvariantCulture) - (float.Parse(this.txtDistance.Text, CultureInfo.InvariantCulture) + float.Parse(this._width, CultureInfo.InvariantCulture));
                    if (xPos < 1)
                    {
                        MessageBox.Show("Radio Button coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    else
                    {
                        this._xPos = xPos.ToString();
                    }
                }
                else if (this.cmbDirection.SelectedIndex == 2)
                {
                    // Above: y − height − distance, so smaller y is higher in these values; a
                    // result below 1 is rejected.
                    float yPos = float.Parse(this._yPos, CultureInfo.InvariantCulture) - float.Parse(this._height, CultureInfo.InvariantCulture) - float.Parse(this.txtDistance.Text, CultureInfo.InvariantCulture);
                    if (yPos < 1)
                    {
                        MessageBox.Show("Radio Button coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    else
                    {
                        // Recomputes the same value as yPos, this time from the trimmed distance
                        // text.
                        this._yPos = (float.Parse(this._yPos, CultureInfo.InvariantCulture) - float.Parse(this._height, CultureInfo.InvariantCulture) - float.Parse(this.txtDistance.Text.Trim(), CultureInfo.InvariantCulture)).ToString();
                    }
                }
                else if (this.cmbDirection.SelectedIndex == 1)
                {
                    // The check uses the new button's right edge. For x=100, width=20, distance=10
                    // it tests 150 against the page width and stores 130, whose right edge is 130
                    // + 20 = 150.
                    float xPos = float.Parse(this._xPos, CultureInfo.InvariantCulture) + float.Parse(this._width, CultureInfo.InvariantCulture) + float.Parse(this.txtDistance.Text.Trim(), CultureInfo.InvariantCulture) + float.Parse(this._width, CultureInfo.InvariantCulture);
                    if (xPos > this._pageWidth)
                    {
                        MessageBox.Show("Radio Button coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    else
                    {
                        this._xPos = (float.Parse(this._xPos, CultureInfo.InvariantCulture) + float.Parse(this._width, CultureInfo.InvariantCulture) + float.Parse(this.txtDistance.Text.Trim(), CultureInfo.InvariantCulture)).ToString();
                    }
                }
                else if (this.cmbDirection.SelectedIndex == 0)
                {
                    // Below mirrors Right on the vertical axis: it tests y + 2·height + distance
                    // against the page height and stores y + height + distance.
                    float ypos = float.Parse(this._yPos, CultureInfo.InvariantCulture) + float.Parse(this._height, CultureInfo.InvariantCulture) + float.Parse(this.txtDistance.Text.Trim(), CultureInfo.InvariantCulture) + float.Parse(this._height, CultureInfo.InvariantCulture);
                    if (ypos > this._pageHeight)
                    {
                        MessageBox.Show("Radio Button coordinates should be within the page limits.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    else
                    {
                        this._yPos = (float.Parse(this._yPos, CultureInfo.InvariantCulture) + float.Parse(this._height, CultureInfo.InvariantCulture) + float.Parse(this.txtDistance.Text.Trim(), CultureInfo.InvariantCulture)).ToString();
                    }
                }

                // Reached only after every check has passed.
                this._exportValue = exportValue;

                // Copies the checkbox into the flag the caller reads through CheckByDefault.
                if (this.chkDefault.Checked)
                {
                    this._checkbyDefault = true;
                }
                else
                {
                    this._checkbyDefault = false;
                }
            }
            catch (Exception ex)
            {
                // Parsing errors and any other exception end up here; the method returns without
                // setting OK, and the coordinates changed so far stay as they are.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The only place that closes the form with OK.
            this.DialogResult = DialogResult.OK;
        }        

        /// <summary>
        /// Lets typed letters, digits and control keys such as Backspace through. Text that does
        /// not arrive by key press is not filtered here, so btnOK_Click still checks the length and
        /// the "Off" value.
        /// </summary>
        private void txtExportValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if(!(char.IsLetterOrDigit(e.KeyChar) || char.IsControl(e.KeyChar)))
            {
                e.Handled=true;
            }
        }

        /// <summary>
        /// Control keys pass at once. Other keys must be a digit or '.', and any key is blocked
        /// once the text already has two or more characters after its first '.' and nothing is
        /// selected. For example, in "12.34" typing '5' anywhere is blocked unless some text is
        /// selected to replace.
        /// </summary>
        private void txtDistance_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
            {
                return;
            }

            if (!(char.IsDigit(e.KeyChar) || e.KeyChar == '.'))
            {
                e.Handled = true;
            }

            string text = this.txtDistance.Text;
            if (text.IndexOf(".") != -1)
            {
                string substring = text.Substring(text.IndexOf(".") + 1);
                if (substring.Length >= 2 && this.txtDistance.SelectionLength == 0)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Example: a registry GridSize of 5 gives a default distance of 10. A missing key or a
        /// value that is not an integer throws from here, and Load does not catch it.
        /// </summary>
        private int GetGridSize()
        {
            UpdateRegistry updtReg = new UpdateRegistry();
            Dictionary<string, object> htRegistryVal = updtReg.GetRegistryValues();
            return 2 * int.Parse(htRegistryVal["GridSize"].ToString());
        }

        /// <summary>
        /// Finds the radio field named _fieldName and compares the candidate export value with the
        /// on-state names in each widget's normal appearance. A widget dictionary is taken with
        /// GetValue when there are several positions and with GetWidget when there is one. If the
        /// dictionary has Kids, each kid's appearance is read; otherwise the dictionary's own.
        /// Returns true on the first match, and false when nothing matches or an exception occurs.
        /// </summary>
        private bool CheckExportValueExist()
        {
            try
            {
                AcroFields af = this._reader.AcroFields;
                foreach (KeyValuePair<string, AcroFields.Item> datafield in af.Fields)
                {
                    if (af.GetFieldType(datafield.Key.ToString()) == AcroFields.FIELD_TYPE_RADIOBUTTON && this._fieldName == datafield.Key.ToString())
                    {
                        FieldPositionList afList = af.GetFieldPositions(datafield.Key.ToString());
                        if (afList.Count > 0)
                        {
                            for (int widget = 0; widget < afList.Count; widget++)
                            {
                                AcroFields.Item radioBtnItem = af.GetFieldItem(datafield.Key.ToString());

                                string val = string.Empty;
                                string exportValue = string.Empty;

                                // Same blank-to-"Yes" rule as btnOK_Click, so a blank box is
                                // checked as "Yes".
                                if (this.txtExportValue.Text.Trim() != string.Empty)
                                {
                                    exportValue = this.txtExportValue.Text.Trim();
                                }
                                else
                                {
                                    exportValue = "Yes";
                                }

                                if (radioBtnItem != null)
                                {
                                    PdfDictionary dict = null;

                                    if (afList.Count > 1)
                                    {
                                        dict = radioBtnItem.GetValue(widget);
                                    }
                                    else
                                    {
                                        dict = radioBtnItem.GetWidget(widget);
                                    }
                                    if (dict != null)
                                    {
                                        if (dict.Get(PdfName.KIDS) != null)
                                        {
                                            PdfArray arr = dict.GetAsArray(PdfName.KIDS);
                                            if (arr != null)
                                            {
                                                for (int radioKids = 0; radioKids < arr.Size; radioKids++)
                                                {
                                                    PdfDictionary dic = arr.GetAsDict(radioKids);

                                                    if (dic != null)
                                                    {
                                                        // Keys of the /N dictionary are the appearance state
                                                        // names; their string form starts with a slash,
                                                        // which Substring(1) drops.
                                                        PdfDictionary n = dic.GetAsDict(PdfName.AP).GetAsDict(PdfName.N);
                                                        foreach (PdfName key in n.Keys)
                                                        {
                                                            if (key.ToString() != "/Off")
                                                            {
                                                                val = string.Empty;
                                                                val = key.ToString();

                                                                int optIndex;
                                                                // A numeric state name is an index into the /Opt
                                                                // array of the parent dictionary; for example "/1"
                                                                // with /Opt ["A","B"] compares "B". Without /Opt
                                                                // that state is skipped.
                                                                if (int.TryParse(val.Substring(1), out optIndex))
                                                                {
                                                                    PdfArray optArray = dict.GetAsArray(PdfName.OPT);
                                                                    if (optArray == null)
                                                                    {
                                                                        continue;
                                                                    }

                                                                    string optValue = optArray[optIndex].ToString();
                                                                    if (optValue == exportValue)
                                                                    {
                                                                        return true;
                                                                    }

                                                                    continue;
                                                                }

                                                                // Non-numeric state names are compared directly as
                                                                // export values.
                                                                if (val.Substring(1) == exportValue)
                                                                {
                                                                    return true;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    widget++;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Single-widget case: the on-state names come from the
                                            // dictionary's own normal appearance.
                                            PdfDictionary n = dict.GetAsDict(PdfName.AP).GetAsDict(PdfName.N);
                                            foreach (PdfName key in n.Keys)
                                            {
                                                if (key.ToString() != "/Off")
                                                {
                                                    val = string.Empty;
                                                    val = key.ToString();

                                                    if (val.Substring(1) == exportValue)
                                                    {
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Builds a comma-separated list of the field's export values for the duplicate messages.
        /// Appearance states other than "Off" are gathered only when the first widget has a
        /// /Parent. If the parent has /Opt and a state is numeric, the /Opt entries are returned
        /// instead. On an exception it shows an error and returns what was built so far.
        /// </summary>
        private string GetExportValues()
        {
            string exportList = string.Empty;

            try
            {
                string[] states = this._reader.AcroFields.GetAppearanceStates(this._fieldName);
                if (states != null)
                {
                    for (int index = 0; index < states.Length; index++)
                    {
                        // States are compared without a slash here, unlike the PdfName keys in
                        // CheckExportValueExist.
                        if (states[index] != "Off")
                        {
                            int number;
                            AcroFields.Item radioBtnItem = this._reader.AcroFields.GetFieldItem(this._fieldName);
                            if (radioBtnItem != null)
                            {
                                PdfDictionary dict = radioBtnItem.GetWidget(0);
                                if (dict != null)
                                {
                                    PdfDictionary parentDict = null;
                                    parentDict = dict.GetAsDict(PdfName.PARENT);
                                    if (parentDict != null)
                                    {
                                        PdfArray optArray = parentDict.GetAsArray(PdfName.OPT);
                                        if (optArray != null)
                                        {
                                            if (int.TryParse(states[index], out number))
                                            {
                                                exportList = string.Empty;

                                                // An entry is skipped only when it equals the whole
                                                // list built so far; for example ["A","A","B"] gives
                                                // "A,B". The break ends the state loop once /Opt has
                                                // been used.
                                                for (int loopCount = 0; loopCount < optArray.Size; loopCount++)
                                                {
                                                    if (exportList != optArray[loopCount].ToString())
                                                    {
                                                        if (exportList == string.Empty)
                                                        {
                                                            exportList = optArray[loopCount].ToString();
                                                        }
                                                        else
                                                        {
                                                            exportList = exportList + "," + optArray[loopCount].ToString();
                                                        }
                                                    }
                                                }

                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // No /Opt: the state names themselves are the export
                                            // values; for example states "Off", "A", "B" give
                                            // "A,B".
                                            if (exportList == string.Empty)
                                            {
                                                exportList = states[index];
                                            }
                                            else
                                            {
                                                exportList = exportList + "," + states[index];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return exportList;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return exportList;
            }
        }
    }
}
