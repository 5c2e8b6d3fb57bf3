using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using log4net;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Writes out and checks the files embedded in the document for the attachments panel.
        /// </summary>
        private PdfAttachments _attachments = new PdfAttachments();

        #region Win32

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageWin32(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "HideCaret")]
        private static extern bool HideCaretWin32(IntPtr hWnd);

        /// <summary>
        /// Sends a window message to a control. Where user32 is missing (Mono), the message is not
        /// sent and the control keeps its own layout, so the page is still drawn.
        /// </summary>
        private void SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            try
            {
                SendMessageWin32(hWnd, msg, wParam, lParam);
            }
            catch (DllNotFoundException)
            {
                WriteDebugLog("SendMessage :: user32 is not available");
            }
            catch (EntryPointNotFoundException)
            {
                WriteDebugLog("SendMessage :: user32 has no SendMessage");
            }
        }

        /// <summary>
        /// Hides the caret of a read-only field overlay while it is being moved. Where user32 is
        /// missing (Mono), the caret stays and the overlay is still wired for moving.
        /// </summary>
        private void HideCaret(TextBox txtBox)
        {
            try
            {
                HideCaretWin32(txtBox.Handle);
            }
            catch (DllNotFoundException)
            {
                WriteDebugLog("HideCaret :: user32 is not available");
            }
            catch (EntryPointNotFoundException)
            {
                WriteDebugLog("HideCaret :: user32 has no HideCaret");
            }
        }

        #endregion

        /// <summary>
        /// Writes a trace line to the application log.
        /// </summary>
        private void WriteDebugLog(string message)
        {
            log.Debug("PDOCSIGNER :: PDFSigner :: " + message);
        }

        #region Toolbar and menu handlers

        private void hToolElectronicSignature_Click(object sender, EventArgs e)
        {
            // The next drag on the page draws a signature field (StartRectForControls and
            // EndControlsDrawing).
            this.ResetAllFlags();
            this._sign = true;
            this._innerpic.Cursor = Cursors.Cross;
        }

        private void hToolTextBox_Click(object sender, EventArgs e)
        {
            this.ResetAllFlags();
            this._textBox = true;
            this._innerpic.Cursor = Cursors.Cross;
        }

        private void hToolRadioButton_Click(object sender, EventArgs e)
        {
            this.ResetAllFlags();
            this._radioButton = true;
            this._innerpic.Cursor = Cursors.Cross;
        }

        private void hToolCheckBox_Click(object sender, EventArgs e)
        {
            this.ResetAllFlags();
            this._checkBox = true;
            this._innerpic.Cursor = Cursors.Cross;
        }

        private void hToolListBox_Click(object sender, EventArgs e)
        {
            this.ResetAllFlags();
            this._listBox = true;
            this._innerpic.Cursor = Cursors.Cross;
        }

        private void hToolComboBox_Click(object sender, EventArgs e)
        {
            this.ResetAllFlags();
            this._comboBox = true;
            this._innerpic.Cursor = Cursors.Cross;
        }

        private void hToolDeleteField_Click(object sender, EventArgs e)
        {
            // frmDeleteField rewrites the file itself, so the document is marked changed here.
            if (this.DeleteFields())
            {
                this.ViewDeleteField();
                this.SetDirtyFlag();
            }
        }

        private void mnuFilePrint_Click(object sender, EventArgs e)
        {
            this.printDocument();
        }

        private void vToolPrint_Click(object sender, EventArgs e)
        {
            this.printDocument();
        }

        private void mnuFilePrintPreview_Click(object sender, EventArgs e)
        {
            this.ShowPrintPreview();
        }

        private void vToolPrintPreview_Click(object sender, EventArgs e)
        {
            this.ShowPrintPreview();
        }

        /// <summary>
        /// Shows or hides the list of signed and unsigned signature fields, the same way
        /// AttachPanel toggles the attachments list.
        /// </summary>
        private void vToolSignatureFields_Click(object sender, EventArgs e)
        {
            if (this._signList && this._signPanel)
            {
                this.vToolAttachments.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                this.vToolSignatureFields.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                this._signList = false;
                this._signPanel = false;
                this._signaturePanelTree = false;
                this._splitter1.Panel1Collapsed = true;
            }
            else
            {
                this.DrawSignaturePanel();
            }
        }

        private void vToolAttachments_Click(object sender, EventArgs e)
        {
            // After AttachPanel the left panel holds the attachments or nothing, never the
            // signature tree.
            this.AttachPanel();
            this._signaturePanelTree = false;
        }

        #endregion

        #region Flags and permissions

        /// <summary>
        /// Switches off every drawing tool, so that a click on a field control does not also start
        /// a new field.
        /// </summary>
        private void ResetAllFlags()
        {
            this._sign = false;
            this._comments = false;
            this._pencil = false;
            this._textBox = false;
            this._checkBox = false;
            this._radioButton = false;
            this._listBox = false;
            this._comboBox = false;
            this._innerpic.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Offers the Delete Field tool and the field data export only while the document has form
        /// fields, then applies the permissions again.
        /// </summary>
        private void ViewDeleteField()
        {
            try
            {
                this._reader = null;
                if (this._secureWithOpenPwd)
                {
                    this._reader = new PdfReader(this._pdfFile, this._encoding.GetBytes(this._openPwd));
                }
                else
                {
                    this._reader = new PdfReader(this._pdfFile);
                }
                this._hideDeleteFields = (this._reader.AcroFields.Fields.Count == 0);
                this._exportMetaDataToXml = !this._hideDeleteFields;
                this._reader.Close();
                this.SetPermissions();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (this._stamper != null)
                {
                    this._stamper.Close();
                }
                if (this._reader != null)
                {
                    this._reader.Close();
                }
            }
        }

        /// <summary>
        /// While _hideFormFields is set (the document is signed), the tools and menus that add or
        /// delete form fields are switched off. The electronic signature tool stays, as in
        /// SetPermissions.
        /// </summary>
        private void ViewFormFieldToolBar()
        {
            if (this._hideFormFields)
            {
                this.m_SecureOptions.ToolTextbox = false;
                this.m_SecureOptions.ToolCheckbox = false;
                this.m_SecureOptions.ToolRadioButton = false;
                this.m_SecureOptions.ToolListbox = false;
                this.m_SecureOptions.ToolCombobox = false;
                this.m_SecureOptions.ToolDeleteFields = false;
                this.m_SecureOptions.MenuInsertTextbox = false;
                this.m_SecureOptions.MenuInsertCheckbox = false;
                this.m_SecureOptions.MenuInsertRadioButton = false;
                this.m_SecureOptions.MenuInsertListbox = false;
                this.m_SecureOptions.MenuInsertCombobox = false;
            }
            this.SetOptions();
        }

        /// <summary>
        /// A signed document must not change under its signatures: page manipulation, securing
        /// and field deletion are switched off.
        /// </summary>
        private void PermissionsForSignedDocuments()
        {
            this.m_SecureOptions.MenuToolsInsertPages = false;
            this.m_SecureOptions.MenuToolsDeletePages = false;
            this.m_SecureOptions.MenuToolsReplacePages = false;
            this.m_SecureOptions.MenuFileSecureDoc = false;
            this.m_SecureOptions.MenuDeleteFields = false;
            this.m_SecureOptions.ToolDeleteFields = false;
            this.SetOptions();
        }

        #endregion

        #region Form field overlays

        /// <summary>
        /// Creates the overlay controls for the text, check box, radio button, list and combo
        /// fields on the page shown. Read-only widgets get no control, as in ReadListBox; the
        /// annotation Locked flag is passed on as the locked state.
        /// </summary>
        private void ReadFormFields()
        {
            try
            {
                this._reader = null;
                if (this._secureWithOpenPwd)
                {
                    this._reader = new PdfReader(this._pdfFile, this._encoding.GetBytes(this._openPwd));
                }
                else
                {
                    this._reader = new PdfReader(this._pdfFile);
                }
                AcroFields acroFlds = this._reader.AcroFields;
                int pageNumber = this.hToolcmbNavigation.SelectedIndex + 1;
                foreach (KeyValuePair<string, AcroFields.Item> kvp in acroFlds.Fields)
                {
                    string fieldName = kvp.Key;
                    int fieldType = acroFlds.GetFieldType(fieldName);
                    if (fieldType == AcroFields.FIELD_TYPE_LIST)
                    {
                        this.ReadListBox(acroFlds, fieldName);
                        continue;
                    }
                    if (fieldType == AcroFields.FIELD_TYPE_COMBO)
                    {
                        this.ReadComboBox(acroFlds, fieldName);
                        continue;
                    }
                    if (fieldType != AcroFields.FIELD_TYPE_TEXT && fieldType != AcroFields.FIELD_TYPE_CHECKBOX && fieldType != AcroFields.FIELD_TYPE_RADIOBUTTON)
                    {
                        continue;
                    }

                    // Position j belongs to widget j of the field; only widgets on this page get a
                    // control, and j is kept in the tag as the kid index.
                    FieldPositionList fieldPositions = acroFlds.GetFieldPositions(fieldName);
                    if (fieldPositions == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < fieldPositions.Count; j++)
                    {
                        if (fieldPositions[j].page != pageNumber)
                        {
                            continue;
                        }
                        // The merged dictionary holds the widget's entries together with those it
                        // inherits from its parent field (Ff, TU, DA, Q, Opt).
                        PdfDictionary merged = kvp.Value.GetMerged(j);
                        PdfDictionary widget = kvp.Value.GetWidget(j);
                        if (merged == null || widget == null)
                        {
                            continue;
                        }
                        PdfNumber fieldFlags = merged.GetAsNumber(PdfName.FF);
                        int flags = (fieldFlags != null) ? fieldFlags.IntValue : 0;
                        if ((flags & PdfFormField.FF_READ_ONLY) == PdfFormField.FF_READ_ONLY)
                        {
                            continue;
                        }
                        PdfNumber annotationFlags = widget.GetAsNumber(PdfName.F);
                        bool locked = (annotationFlags != null && (annotationFlags.IntValue & PdfAnnotation.FLAGS_LOCKED) == PdfAnnotation.FLAGS_LOCKED);
                        string toolTip = string.Empty;
                        PdfString tu = merged.GetAsString(PdfName.TU);
                        if (tu != null)
                        {
                            toolTip = tu.ToUnicodeString();
                        }

                        if (fieldType == AcroFields.FIELD_TYPE_TEXT)
                        {
                            string text = acroFlds.GetField(fieldName);
                            if (text == null)
                            {
                                text = string.Empty;
                            }
                            bool isMultiLine = ((flags & PdfFormField.FF_MULTILINE) == PdfFormField.FF_MULTILINE);
                            int alignment = 0;
                            PdfNumber quadding = merged.GetAsNumber(PdfName.Q);
                            if (quadding != null)
                            {
                                alignment = quadding.IntValue;
                            }
                            // The default appearance, e.g. "/Helv 12 Tf 0 0 1 rg", gives the font
                            // (name first, size second) and the colour before "rg", as in
                            // ReadListBox.
                            bool fontDataExists = false;
                            string[] fontdetails = null;
                            string colorName = string.Empty;
                            PdfString da = merged.GetAsString(PdfName.DA);
                            if (da != null)
                            {
                                fontdetails = da.ToUnicodeString().Split(' ');
                                fontDataExists = (fontdetails.Length > 1 && fontdetails[0].StartsWith("/"));
                                int indexOf = Array.IndexOf(fontdetails, "rg");
                                if (indexOf > 2)
                                {
                                    float red = float.Parse(fontdetails[indexOf - 3], CultureInfo.InvariantCulture) * 255;
                                    float green = float.Parse(fontdetails[indexOf - 2], CultureInfo.InvariantCulture) * 255;
                                    float blue = float.Parse(fontdetails[indexOf - 1], CultureInfo.InvariantCulture) * 255;
                                    colorName = Color.FromArgb(Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue)).Name;
                                }
                            }
                            this._innerpic.Controls.Add(this.CreateTextBoxControl(fieldName, text, fieldPositions[j].position, isMultiLine, toolTip, locked, fieldPositions[j].page, j, alignment, fontDataExists, fontdetails, colorName));
                        }
                        else
                        {
                            // The widget's appearance state is its checked value ("/Off" when
                            // off); the other state of its normal appearance is its export value.
                            string checkedValue = string.Empty;
                            PdfName appearanceState = widget.GetAsName(PdfName.AS);
                            if (appearanceState != null)
                            {
                                checkedValue = appearanceState.ToString();
                            }
                            string exportValue = string.Empty;
                            PdfDictionary appearance = widget.GetAsDict(PdfName.AP);
                            if (appearance != null)
                            {
                                PdfDictionary normal = appearance.GetAsDict(PdfName.N);
                                if (normal != null)
                                {
                                    foreach (PdfName state in normal.Keys)
                                    {
                                        if (!PdfName.Off.Equals(state))
                                        {
                                            exportValue = state.ToString();
                                        }
                                    }
                                }
                            }

                            if (fieldType == AcroFields.FIELD_TYPE_CHECKBOX)
                            {
                                this._innerpic.Controls.Add(this.CreateCheckBoxControl(fieldName, fieldPositions[j].position, toolTip, checkedValue, exportValue, locked, fieldPositions[j].page, j));
                            }
                            else
                            {
                                bool isUnison = ((flags & PdfFormField.FF_RADIOSINUNISON) == PdfFormField.FF_RADIOSINUNISON);
                                // A state named by a number stands for that entry of the field's
                                // /Opt array, as ShowRadioButtonProperties reads it.
                                string actualExportValue = (exportValue.Length > 0) ? exportValue.Substring(1) : string.Empty;
                                int optIndex;
                                PdfArray options = merged.GetAsArray(PdfName.OPT);
                                if (options != null && int.TryParse(actualExportValue, out optIndex) && optIndex >= 0 && optIndex < options.Size)
                                {
                                    PdfString option = options.GetAsString(optIndex);
                                    if (option != null)
                                    {
                                        actualExportValue = option.ToUnicodeString();
                                    }
                                }
                                this._innerpic.Controls.Add(this.CreateRadioButtonControl(fieldName, fieldPositions[j].position, toolTip, checkedValue, exportValue, isUnison, locked, fieldPositions[j].page, j, actualExportValue));
                            }
                        }
                    }
                }
                this._reader.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (this._stamper != null)
                {
                    this._stamper.Close();
                }
                if (this._reader != null)
                {
                    this._reader.Close();
                }
            }
        }

        /// <summary>
        /// Marks the field chosen in the signature list (_posX0.._posY1, PDF points) with a frame
        /// on the page and scrolls it into view. The mark is made once per list click.
        /// </summary>
        private void SelectField()
        {
            try
            {
                // Same conversion as the field overlays: crop offsets off, points to pixels, y
                // measured down from the top of the image.
                float cropBottom, cropLeft;
                this.CalculateCropValuesWithRotation(out cropBottom, out cropLeft);
                int left = (int)((this._posX0 - cropLeft) * this._imageDPI / 72);
                int top = this._innerpic.Height - (int)((this._posY1 - cropBottom) * this._imageDPI / 72);
                int width = (int)((this._posX1 - this._posX0) * this._imageDPI / 72);
                int height = (int)((this._posY1 - this._posY0) * this._imageDPI / 72);
                System.Drawing.Rectangle fieldRect = new System.Drawing.Rectangle(left - 2, top - 2, width + 4, height + 4);
                using (Graphics g = Graphics.FromImage(this._hBMP))
                {
                    using (Pen pen = new Pen(Color.Red, 2))
                    {
                        g.DrawRectangle(pen, fieldRect);
                    }
                }
                this._innerpic.Invalidate();
                this._splitter1.Panel2.AutoScrollPosition = new Point(Math.Max(0, fieldRect.Left - 20), Math.Max(0, fieldRect.Top - 20));
                this._listClick = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Insert and paste fields

        /// <summary>
        /// Opens the text field dialog for the rectangle _x1Pos.._y2Pos (crop-relative points,
        /// top-left origin) and adds the field. When pasting, the copied field's font, alignment,
        /// tooltip, line mode and default value fill the dialog. Returns false on cancel; any
        /// other non-OK result returns true without adding a field, as for list and combo boxes.
        /// </summary>
        private bool InsertTextboxproperties(string pageNo, iTextSharp.text.Rectangle pageSize, string fontFamilyname, int fontsize, string Colorname, int alignment,
                                             string ExistfontStyle, string toolTip, bool isMultiLine, bool _ispaste, string defaultValue)
        {
            frmTextFieldProp f = new frmTextFieldProp();
            f.ShowProperties = false;
            f.PDFFileName = _pdfFile;
            f.strOwnerPassword = _openPwd;
            f.SecurewithOpenPwd = _secureWithOpenPwd;
            f.PageNo = int.Parse(pageNo);
            f.PageWidth = pageSize.Width;
            f.PageHeight = pageSize.Height;
            f.FieldXPosition = Convert.ToString(_x1Pos);
            f.FieldYPosition = Convert.ToString(_y1Pos);
            f.FieldWidth = Convert.ToString(_x2Pos - _x1Pos);
            f.FieldHeight = Convert.ToString(_y2Pos - _y1Pos);
            f.TxtFldFontName = fontFamilyname;
            f.TxtFldFontSize = fontsize;
            f.TxtFldFontStyle = ExistfontStyle;
            f.TxtFldFontColor = Colorname;
            f.TxtFldAlignMent = alignment;
            f.TxtFldToolTip = toolTip;
            f.Multiline = isMultiLine;
            f.TxtFldDefaultValue = defaultValue;
            f._ispaste = _ispaste;
            f.DesignerMode = true;
            DialogResult dlgRes = f.ShowDialog();
            if (dlgRes == DialogResult.OK)
            {
                // As for list and combo boxes: the crop offsets are added back to get page
                // coordinates.
                float pageHeight = pageSize.Height;
                float xVal1 = float.Parse(f.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                float yVal1 = float.Parse(f.FieldYPosition, _ixsaLiaCulture) + (pageHeight - _CropTop);
                float xVal2 = float.Parse(f.FieldXPosition, _ixsaLiaCulture) + float.Parse(f.FieldWidth, _ixsaLiaCulture) + _cropLeft;
                float yVal2 = float.Parse(f.FieldYPosition, _ixsaLiaCulture) + float.Parse(f.FieldHeight, _ixsaLiaCulture) + (pageHeight - _CropTop);

                // The dialog returns the colour as "r;g;b" (0-255), which becomes the "rg"
                // operator of the default appearance.
                string[] color = f.TxtFldFontColor.Split(";".ToCharArray());
                string iTextFontColor = (float.Parse(color[0].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " ";
                iTextFontColor += (float.Parse(color[1].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " ";
                iTextFontColor += (float.Parse(color[2].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " rg ";

                string _tempiTextFont = f.TxtFldFontName;
                string fontstyle = f.TxtFldFontStyle;
                if (_tempiTextFont == "Times")
                {
                    _tempiTextFont = _tempiTextFont + "-" + fontstyle;
                }
                else
                {
                    if (fontstyle == "Italic")
                    {
                        _tempiTextFont += "-Oblique";
                    }
                    else if (fontstyle == "Bold")
                    {
                        _tempiTextFont += "-Bold";
                    }
                    else if (fontstyle == "Bold Italic")
                    {
                        _tempiTextFont += "-BoldOblique";
                    }
                }
                _tempiTextFont = _tempiTextFont.Replace(" ", string.Empty);
                string fontName = GetActualFontname(_tempiTextFont, fontstyle);
                if (_tempiTextFont == "Times-Regular")
                {
                    _tempiTextFont = "Times-Roman";
                }

                string colorName = Color.FromArgb(Convert.ToInt32(color[0]), Convert.ToInt32(color[1]), Convert.ToInt32(color[2])).Name;
                Color color1 = System.Drawing.ColorTranslator.FromHtml("#" + colorName);

                return AddTextBoxToPDFDocument(xVal1, yVal1, xVal2, yVal2, f.Multiline, f.TxtFldName, f.TxtFldDefaultValue, f.TxtFldToolTip, false, f.TxtFldAlignMent,
                    fontName, _tempiTextFont, fontstyle, f.TxtFldFontSize, iTextFontColor, color1, f.TxtFldDefaultValue);
            }
            else if (dlgRes == DialogResult.Cancel)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pastes a text field from a copied tag ("T;" + the text box tag: 1 line mode, 2 tooltip,
        /// 4-7 left/bottom/right/top, 10 kid index, 11 alignment, last the field name) at
        /// _x1Pos/_y1Pos with the source size, kept inside the page.
        /// </summary>
        private bool CopytextBox(string _Ctrltag)
        {
            string[] sProperties = _Ctrltag.Split(new char[] { (';') });
            bool multiLine = (sProperties[1] == "Multiline");
            string toolTip = sProperties[2];
            // The rectangle is parsed with the current culture, as the tag was written.
            float X1Pos = float.Parse(sProperties[4]);
            float Y1Pos = float.Parse(sProperties[5]);
            float X2Pos = float.Parse(sProperties[6]);
            float Y2Pos = float.Parse(sProperties[7]);
            int kidIndex = Convert.ToInt32(sProperties[10]);
            int alignment = Convert.ToInt32(sProperties[11]);
            string fieldName = _Ctrltag.Substring(_Ctrltag.LastIndexOf(";") + 1);

            PdfReader rdr = null;
            if (_secureWithOpenPwd)
                rdr = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            else
                rdr = new PdfReader(_pdfFile);

            AcroFields fields = rdr.AcroFields;
            AcroFields.Item fld = fields.GetFieldItem(fieldName);
            FieldPositionList fieldPositions = fields.GetFieldPositions(fieldName);

            string defaultValue = string.Empty;
            string fontColor = string.Empty;
            int FontSize = 0;
            string fontStyle = string.Empty;
            string fontFamilyname = string.Empty;
            if (fld != null)
            {
                PdfDictionary widget = fld.GetValue(0);
                // The default value may sit on the widget or on its parent field.
                PdfString dv = widget.GetAsString(PdfName.DV);
                if (dv == null)
                {
                    PdfDictionary parent = widget.GetAsDict(PdfName.PARENT);
                    if (parent != null)
                    {
                        dv = parent.GetAsString(PdfName.DV);
                    }
                }
                if (dv != null)
                {
                    defaultValue = dv.ToUnicodeString();
                }
                GetFontdataFromdictionary(ref fontColor, ref FontSize, ref fontStyle, ref fontFamilyname, fieldPositions, widget, fld, false, kidIndex);
            }

            string pageNo = hToolcmbNavigation.SelectedItem.ToString();
            iTextSharp.text.Rectangle pageSize = rdr.GetPageSizeWithRotation(Int32.Parse(pageNo));
            float pg_height = pageSize.Top - pageSize.Bottom;
            float pg_width = pageSize.Right - pageSize.Left;
            if (rdr != null)
                rdr.Close();

            // Size rounded up to whole points, placed at the paste point and pulled back inside
            // the page with a 5 point margin, as in CopyListBox.
            _x2Pos = (int)Math.Ceiling(X2Pos - X1Pos) + _x1Pos;
            _y2Pos = (int)Math.Ceiling(Y2Pos - Y1Pos) + _y1Pos;
            if (_x2Pos > pg_width)
            {
                float xoffset = _x2Pos - pg_width;
                _x1Pos = _x1Pos - xoffset - 5;
                _x2Pos = pg_width - 5;
            }
            if (_y2Pos > pg_height)
            {
                float yoffset = _y2Pos - pg_height;
                _y1Pos = _y1Pos - yoffset - 5;
                _y2Pos = pg_height - 5;
            }

            return InsertTextboxproperties(pageNo, pageSize, fontFamilyname, FontSize, fontColor, alignment, fontStyle, toolTip, multiLine, true, defaultValue);
        }

        /// <summary>
        /// Pastes a radio button from a copied tag ("R;" + the radio button tag: 2 checked, 3
        /// tooltip, 6-9 left/bottom/right/top, 13 actual export value).
        /// </summary>
        private bool CopyRadioButton(string _Ctrltag)
        {
            string[] _ctrlarrofData = _Ctrltag.Split(';');
            bool _checked = (_ctrlarrofData[2].ToUpper() == "TRUE");
            string _tooltip = _ctrlarrofData[3];
            string _exportValue = _ctrlarrofData[13];

            float _ctrlX1Pos = float.Parse(_ctrlarrofData[6].ToString());
            float _ctrlY1Pos = float.Parse(_ctrlarrofData[7].ToString());
            float _ctrlX2Pos = float.Parse(_ctrlarrofData[8].ToString());
            float _ctrlY2Pos = float.Parse(_ctrlarrofData[9].ToString());

            PdfReader rdr = null;
            if (_secureWithOpenPwd)
                rdr = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            else
                rdr = new PdfReader(_pdfFile);

            var _selectedPage = this.hToolcmbNavigation.SelectedItem.ToString();
            iTextSharp.text.Rectangle rect1 = rdr.GetPageSizeWithRotation(int.Parse(_selectedPage));
            float height = (rect1.Top - rect1.Bottom);
            float maxWidth = (rect1.Right - rect1.Left);
            if (rdr != null)
                rdr.Close();

            // Same placement as CopyCheckBox: source size at the paste point, kept on the page.
            _x2Pos = (int)Math.Ceiling(_ctrlX2Pos - _ctrlX1Pos) + _x1Pos;
            _y2Pos = (int)Math.Ceiling(_ctrlY2Pos - _ctrlY1Pos) + _y1Pos;
            if (_x2Pos > maxWidth)
            {
                float len = _x2Pos - maxWidth;
                _x1Pos = _x1Pos - len - 5;
                _x2Pos = maxWidth - 5;
            }
            if (_y2Pos > height)
            {
                float len = _y2Pos - height;
                _y1Pos = _y1Pos - len - 5;
                _y2Pos = height - 5;
            }

            return InsertRadioButton(_tooltip, _checked, true, _exportValue);
        }

        /// <summary>
        /// Pastes a combo box from a copied tag ("Combo;" + the combo tag: 1 "EditTrue" when text
        /// may be typed, 2 tooltip, 4-7 left/bottom/right/top, 10 kid index, last the field name)
        /// with the named field's items, export values, selection and font.
        /// </summary>
        private bool CopyComboBox(string _Ctrltag)
        {
            string[] sProperties = _Ctrltag.Split(new char[] { (';') });
            bool enterText = (sProperties[1] == "EditTrue");
            string toolTip = sProperties[2];
            float X1Pos = float.Parse(sProperties[4].ToString());
            float Y1Pos = float.Parse(sProperties[5].ToString());
            float X2Pos = float.Parse(sProperties[6].ToString());
            float Y2Pos = float.Parse(sProperties[7].ToString());
            int kidIndex = Convert.ToInt32(sProperties[10]);
            string fieldName = _Ctrltag.Substring(_Ctrltag.LastIndexOf(";") + 1);

            PdfReader rdr = null;
            if (_secureWithOpenPwd)
                rdr = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            else
                rdr = new PdfReader(_pdfFile);

            AcroFields fields = rdr.AcroFields;
            AcroFields.Item fld = fields.GetFieldItem(fieldName);
            FieldPositionList fieldPositions = fields.GetFieldPositions(fieldName);
            string[] choice_sel = fields.GetListSelection(fieldName);
            string[] choiceDisplay = fields.GetListOptionDisplay(fieldName);
            string[] choiceExport = fields.GetListOptionExport(fieldName);

            string fontColor = string.Empty;
            int FontSize = 0;
            string fontStyle = string.Empty;
            string fontFamilyname = string.Empty;
            if (fld != null)
            {
                PdfDictionary widget = fld.GetValue(0);
                GetFontdataFromdictionary(ref fontColor, ref FontSize, ref fontStyle, ref fontFamilyname, fieldPositions, widget, fld, false, kidIndex);
            }

            string pageNo = hToolcmbNavigation.SelectedItem.ToString();
            iTextSharp.text.Rectangle pageSize = rdr.GetPageSizeWithRotation(Int32.Parse(pageNo));
            float pg_height = pageSize.Top - pageSize.Bottom;
            float pg_width = pageSize.Right - pageSize.Left;
            if (rdr != null)
                rdr.Close();

            _x2Pos = (int)Math.Ceiling(X2Pos - X1Pos) + _x1Pos;
            _y2Pos = (int)Math.Ceiling(Y2Pos - Y1Pos) + _y1Pos;
            if (_x2Pos > pg_width)
            {
                float xoffset = _x2Pos - pg_width;
                _x1Pos = _x1Pos - xoffset - 5;
                _x2Pos = pg_width - 5;
            }
            if (_y2Pos > pg_height)
            {
                float yoffset = _y2Pos - pg_height;
                _y1Pos = _y1Pos - yoffset - 5;
                _y2Pos = pg_height - 5;
            }

            // The selected index is that of the first selected export value, 0 when none.
            int selectedIndex = 0;
            if (choice_sel != null && choice_sel.Length > 0 && choiceExport != null)
            {
                for (int j = 0; j < choiceExport.Length; j++)
                {
                    if (choiceExport[j] == choice_sel[0])
                    {
                        selectedIndex = j;
                        break;
                    }
                }
            }

            // Display text → export value, falling back to the display text, as in CopyListBox.
            Dictionary<object, object> dictKeyValuePair = null;
            if (choiceExport != null && choiceDisplay != null)
            {
                dictKeyValuePair = new Dictionary<object, object>();
                for (int j = 0; j < choiceDisplay.Length; j++)
                {
                    if (j < choiceExport.Length && choiceExport[j] != null)
                    {
                        dictKeyValuePair[choiceDisplay[j]] = choiceExport[j];
                    }
                    else
                    {
                        dictKeyValuePair[choiceDisplay[j]] = choiceDisplay[j];
                    }
                }
            }

            return InsertComboBoxProperties(pageNo, pg_height, choiceDisplay, choice_sel, choiceExport, selectedIndex, fontFamilyname, fontStyle, FontSize, fontColor, enterText, true, toolTip, dictKeyValuePair);
        }

        /// <summary>
        /// Adds a blank signature field in the rectangle just drawn: a unique name from the
        /// SignatureFieldNamePrefix preference, frmElecSignatureProp for its properties, then
        /// SignField. The model is CopyBlankSignatureField. Nothing in this program signs, so the
        /// drawn rectangle always becomes a blank field.
        /// </summary>
        private void DrawBlankSignFieldOrLiveSigning()
        {
            try
            {
                string readOnlystate = string.Empty;
                string readLstFields = string.Empty;
                string SigFieldTooltip = string.Empty;

                _blankSignFld = true;

                var reg = new UpdateRegistry();
                var appConfig = reg.GetRegistryValues();
                string NewSegnaturePrefix = ((string)appConfig["SignatureFieldNamePrefix"]).Trim();
                // "prefix 1", "prefix 2", ... until the name is not used in the document.
                int i = 1;
                string FieldName = (NewSegnaturePrefix == string.Empty) ? i.ToString() : NewSegnaturePrefix + " " + i.ToString();
                while (CheckFieldExists(FieldName))
                {
                    i++;
                    FieldName = (NewSegnaturePrefix == string.Empty) ? i.ToString() : NewSegnaturePrefix + " " + i.ToString();
                }

                _innerpic.Cursor = Cursors.Default;
                // A new field sits on the page it was drawn on until the dialog says otherwise.
                signFieldCustomPages = "CURRENT";
                signFieldcustompageNos = string.Empty;

                frmElecSignatureProp frmProp = new frmElecSignatureProp();
                frmProp.ShowProperties = false;
                frmProp.PageNo = Int32.Parse(hToolcmbNavigation.SelectedItem.ToString());
                frmProp.PDFFileName = _pdfFile;
                frmProp.strOwnerPassword = _openPwd;
                frmProp.SecurewithOpenPwd = _secureWithOpenPwd;
                frmProp.SigFieldName = FieldName;
                frmProp.SigFieldReadOnlyOption = readOnlystate;
                frmProp.SigFieldReadOnlyList = readLstFields;
                frmProp.SignatureFieldPage = signFieldCustomPages;
                frmProp.SignatureFieldPagesText = signFieldcustompageNos;
                frmProp.PageHeight = _pageRect.Height;
                frmProp.PageWidth = _pageRect.Width;
                frmProp._isPaste = false;
                frmProp.DesignerMode = true;
                frmProp.FieldXPosition = Convert.ToString(_x1Pos);
                frmProp.FieldYPosition = Convert.ToString(_y1Pos);
                frmProp.FieldWidth = (_x2Pos - _x1Pos).ToString();
                frmProp.FieldHeight = (_y2Pos - _y1Pos).ToString();
                DialogResult dr = frmProp.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    _x1Pos = float.Parse(frmProp.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                    _y1Pos = float.Parse(frmProp.FieldYPosition, _ixsaLiaCulture) + (_pageRect.Top - _pageRect.Bottom - _CropTop);
                    _x2Pos = (float.Parse(frmProp.FieldXPosition, _ixsaLiaCulture) + float.Parse(frmProp.FieldWidth, _ixsaLiaCulture)) + _cropLeft;
                    _y2Pos = (float.Parse(frmProp.FieldYPosition, _ixsaLiaCulture) + float.Parse(frmProp.FieldHeight, _ixsaLiaCulture)) + (_pageRect.Top - _pageRect.Bottom - _CropTop);

                    FieldName = frmProp.SigFieldName;
                    SigFieldTooltip = frmProp.SigFieldTooltip;
                    readOnlystate = frmProp.SigFieldReadOnlyOption;
                    readLstFields = frmProp.SigFieldReadOnlyList;
                    signFieldCustomPages = frmProp.SignatureFieldPage;
                    signFieldcustompageNos = frmProp.SignatureFieldPagesText;
                    frmProp.Close();
                }
                else
                {
                    // The rubber band is painted over and the tool is dropped.
                    frmProp.Close();
                    _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Refresh();
                    _sign = false;
                    return;
                }

                bool created = SignField(FieldName, SigFieldTooltip, readOnlystate, readLstFields, signFieldCustomPages, signFieldcustompageNos, false);
                if (created)
                {
                    ViewDeleteField();
                    SetDirtyFlag();

                    // A blank field leaves the document unsigned unless it already holds
                    // signatures.
                    PdfReader rdr = null;
                    if (_secureWithOpenPwd)
                        rdr = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                    else
                        rdr = new PdfReader(_pdfFile);
                    int signatures = rdr.AcroFields.GetSignatureNames().Count;
                    rdr.Close();
                    if (signatures > 0)
                    {
                        _isDocumentSigned = true;
                        _hideFormFields = true;
                        ViewFormFieldToolBar();
                        PermissionsForSignedDocuments();
                    }
                    if (_signaturePanelTree)
                    {
                        DrawSignaturePanel();
                    }
                }
                _sign = false;
                _innerpic.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                _sign = false;
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Signature field context menu

        /// <summary>
        /// The signature field menu: Properties opens frmElecSignatureProp through
        /// ShowSignatureProperties, Copy keeps the "S;name" tag for Paste, Delete removes the
        /// blank field from the document.
        /// </summary>
        private void contextMnuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // Closed before any dialog opens, as in contextMnuProperties_clicked.
                _contextMnuStrip.Close();
                if (e.ClickedItem == _rightClickSigProperties)
                {
                    _copyMnutag = string.Empty;
                    _reader = null;
                    if (_secureWithOpenPwd)
                        _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                    else
                        _reader = new PdfReader(_pdfFile);

                    var pageSize = _reader.GetPageSizeWithRotation(hToolcmbNavigation.SelectedIndex + 1);

                    _memoryStream = null;
                    using (_memoryStream = new MemoryStream())
                    {
                        try
                        {
                            _stamper = null;
                            _stamper = new PdfStamper(_reader, _memoryStream);
                        }
                        catch (iTextSharp.text.DocumentException)
                        {
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // ShowSignatureProperties closes the stamper, which writes the document
                        // into _memoryStream, and the reader.
                        ShowSignatureProperties(_stamper.AcroFields, e.ClickedItem.Tag.ToString(), pageSize);

                        if (_stamper != null)
                            _stamper.Close();
                        if (_reader != null)
                            _reader.Close();

                        try
                        {
                            // Only a changed field (the dialog set _dirty) rewrites the file.
                            if (_dirty)
                            {
                                File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
                                SaveFieldsAndRedraw();
                            }
                        }
                        catch
                        {
                            MessageBox.Show("Unable to update the signature Field to the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }

                if (e.ClickedItem == _rightClickSigCopyMnu)
                {
                    _copyMnutag = e.ClickedItem.Tag.ToString();
                }

                if (e.ClickedItem == _deleteMnu)
                {
                    // The field name is on the Properties item, which is shown with Delete.
                    string signFldName = _rightClickSigProperties.Tag.ToString();
                    _copyMnutag = string.Empty;
                    _reader = null;
                    if (_secureWithOpenPwd)
                        _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                    else
                        _reader = new PdfReader(_pdfFile);

                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        try
                        {
                            _stamper = null;
                            _stamper = new PdfStamper(_reader, outputStream);
                        }
                        catch (iTextSharp.text.DocumentException)
                        {
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        // As in frmDeleteField: the field goes, then the objects only it used.
                        _stamper.AcroFields.RemoveField(signFldName);
                        _reader.RemoveUnusedObjects();
                        _stamper.Close();
                        _reader.Close();
                        try
                        {
                            File.WriteAllBytes(_pdfFile, outputStream.ToArray());
                        }
                        catch
                        {
                            MessageBox.Show("Unable to update the signature Field to the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    SetDirtyFlag();
                    SaveFieldsAndRedraw();
                    if (_signaturePanelTree)
                    {
                        DrawSignaturePanel();
                    }
                    ViewDeleteField();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (_stamper != null)
                    _stamper.Close();
                if (_reader != null)
                    _reader.Close();
            }
        }

        #endregion

        #region Side panel: signature fields and attachments

        /// <summary>
        /// Gets the left panel of the splitter ready for a list next to the page.
        /// </summary>
        private void LoadListPanel()
        {
            _splitter1.Panel1.BackColor = Color.White;
            _splitter1.Panel1Collapsed = false;
            _splitter1.Panel2.AutoScroll = true;
            _splitter1.Panel2.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Builds the signature field list in the left panel. Roots, each only when it has
        /// entries: "Unsigned Signature Fields", then "Signatures". Leaves read "&lt;name&gt; on
        /// Page &lt;n&gt;" (ResourceSigner.Main_Tree_Onpage). A signature leaf carries its
        /// validity icon and the children Title, Time, "View signed version" and the
        /// verification result, in the order SignatureTreeView_AfterSelect reads them.
        /// </summary>
        private void DrawSignaturePanel()
        {
            try
            {
                vToolSignatureFields.BackColor = System.Drawing.Color.White;
                vToolAttachments.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                _signPanel = true;
                _attachPanel = false;
                _signList = true;
                _signaturePanelTree = true;
                _splitter1.Panel1.Controls.Clear();
                LoadListPanel();

                _reader = null;
                if (_secureWithOpenPwd)
                    _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                else
                    _reader = new PdfReader(_pdfFile);

                AcroFields acroFlds = _reader.AcroFields;
                IList<string> blankSignatureNames = acroFlds.GetBlankSignatureNames();
                IList<string> signatureNames = acroFlds.GetSignatureNames();

                List<string> unsignedTexts = new List<string>();
                foreach (string name in blankSignatureNames)
                {
                    FieldPositionList positions = acroFlds.GetFieldPositions(name);
                    if (positions != null && positions.Count > 0)
                    {
                        unsignedTexts.Add(name + ResourceSigner.Main_Tree_Onpage + positions[0].page);
                    }
                }

                // Signer and time come from the signature dictionary (/Name, /M).
                List<string> signedNames = new List<string>();
                List<string> signedTexts = new List<string>();
                List<string> signerNames = new List<string>();
                List<string> signingTimes = new List<string>();
                foreach (string name in signatureNames)
                {
                    FieldPositionList positions = acroFlds.GetFieldPositions(name);
                    if (positions == null || positions.Count == 0)
                    {
                        continue;
                    }
                    string signer = string.Empty;
                    string signingTime = string.Empty;
                    PdfDictionary signatureDict = acroFlds.GetSignatureDictionary(name);
                    if (signatureDict != null)
                    {
                        PdfString signerName = signatureDict.GetAsString(PdfName.Name);
                        if (signerName != null)
                        {
                            signer = signerName.ToUnicodeString();
                        }
                        PdfString signDate = signatureDict.GetAsString(PdfName.M);
                        if (signDate != null)
                        {
                            signingTime = PdfDate.Decode(signDate.ToString()).ToString();
                        }
                    }
                    signedNames.Add(name);
                    signedTexts.Add(name + ResourceSigner.Main_Tree_Onpage + positions[0].page);
                    signerNames.Add(signer);
                    signingTimes.Add(signingTime);
                }
                _reader.Close();

                ImageList treeImages = new ImageList();
                treeImages.Images.Add(Resource1.Signatures);
                treeImages.Images.Add(Resource1.unsigned);

                _signatureTreeView = new TreeView();
                _signatureTreeView.Dock = DockStyle.Fill;
                _signatureTreeView.HideSelection = false;
                _signatureTreeView.ImageList = treeImages;

                if (unsignedTexts.Count > 0)
                {
                    TreeNode unsignedRoot = new TreeNode("Unsigned Signature Fields", 0, 0);
                    foreach (string text in unsignedTexts)
                    {
                        unsignedRoot.Nodes.Add(new TreeNode(text, 1, 1));
                    }
                    unsignedRoot.Expand();
                    _signatureTreeView.Nodes.Add(unsignedRoot);
                }

                if (signedNames.Count > 0)
                {
                    TreeNode signedRoot = new TreeNode("Signatures", 0, 0);
                    for (int k = 0; k < signedNames.Count; k++)
                    {
                        // GetSignatureValidityIcon verifies the signature and leaves its result
                        // text in _signatureVerificationResult.
                        int imageIndex = 0;
                        Bitmap validityIcon = GetSignatureValidityIcon(signedNames[k]);
                        if (validityIcon != null)
                        {
                            treeImages.Images.Add(validityIcon);
                            imageIndex = treeImages.Images.Count - 1;
                        }
                        TreeNode signedNode = new TreeNode(signedTexts[k], imageIndex, imageIndex);
                        signedNode.Nodes.Add(new TreeNode("Signer Title: " + signerNames[k], imageIndex, imageIndex));
                        signedNode.Nodes.Add(new TreeNode("Signing Time: " + signingTimes[k], imageIndex, imageIndex));
                        signedNode.Nodes.Add(new TreeNode("View signed version", imageIndex, imageIndex));
                        signedNode.Nodes.Add(new TreeNode(_signatureVerificationResult, imageIndex, imageIndex));
                        signedRoot.Nodes.Add(signedNode);
                    }
                    signedRoot.Expand();
                    _signatureTreeView.Nodes.Add(signedRoot);
                }

                _signatureTreeView.AfterSelect += new TreeViewEventHandler(this.SignatureTreeView_AfterSelect);
                _signatureTreeView.PreviewKeyDown += new PreviewKeyDownEventHandler(this.SignatureTreeView_PreviewKeyDown);
                _signatureTreeView.KeyUp += new KeyEventHandler(this.SignatureTreeView_KeyUp);
                _splitter1.Panel1.Controls.Add(_signatureTreeView);
                _splitter1.Panel1Collapsed = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (_stamper != null)
                    _stamper.Close();
                if (_reader != null)
                    _reader.Close();
            }
        }

        /// <summary>
        /// Tells SignatureTreeView_AfterSelect the direction of an arrow-key move: 1 = up. This
        /// runs before the tree moves its selection; under Mono, KeyDown comes only after the
        /// selection has moved.
        /// </summary>
        private void SignatureTreeView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                _keyPress = 1;
            }
            else
            {
                _keyPress = 0;
            }
        }

        /// <summary>
        /// Once the key is released, a later mouse selection counts as a move down.
        /// </summary>
        private void SignatureTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            _keyPress = 0;
        }

        /// <summary>
        /// Removes the attachment selected in the list (_attachFileName) from the document's
        /// EmbeddedFiles, the inverse of AttachFile, and takes it off the list. Only offered while
        /// the document has no signatures, so the file is rewritten as a whole.
        /// </summary>
        private void RemoveFile()
        {
            string removedName = _attachFileName;
            _reader = null;
            if (_secureWithOpenPwd)
            {
                _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            }
            else
            {
                _reader = new PdfReader(_pdfFile);
            }

            PdfDictionary pdfNames = (PdfDictionary)PdfReader.GetPdfObject(_reader.Catalog.Get(PdfName.NAMES));
            PdfDictionary pdfEmbdDict = (PdfDictionary)PdfReader.GetPdfObject(pdfNames.Get(PdfName.EMBEDDEDFILES));
            PdfArray array = pdfEmbdDict.GetAsArray(PdfName.NAMES);
            // The Names array holds key and file specification pairs; every pair but the one
            // whose F entry is the selected name is kept.
            PdfArray keptFiles = new PdfArray();
            for (int i = 0; i + 1 < array.Size; i += 2)
            {
                PdfDictionary efDict = array.GetAsDict(i + 1);
                PdfString fileName = (PdfString)efDict.Get(PdfName.F);
                if (fileName == null || fileName.ToString() != removedName)
                {
                    keptFiles.Add(array[i]);
                    keptFiles.Add(array[i + 1]);
                }
            }
            pdfEmbdDict.Put(PdfName.NAMES, keptFiles);

            using (MemoryStream ms = new MemoryStream())
            {
                _stamper = null;
                try
                {
                    _stamper = new PdfStamper(_reader, ms);
                }
                catch (iTextSharp.text.DocumentException)
                {
                    MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The embedded file stream is used by nothing now and is left out of the output.
                _reader.RemoveUnusedObjects();
                _stamper.Close();
                _reader.Close();
                try
                {
                    File.WriteAllBytes(_pdfFile, ms.ToArray());
                }
                catch
                {
                    MessageBox.Show("Unable to delete the file from the document. The PDF file has been locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            foreach (TreeNode node in _attachTreeView.Nodes[0].Nodes)
            {
                if (node.Text == removedName)
                {
                    _attachTreeView.Nodes[0].Nodes.Remove(node);
                    break;
                }
            }
            _attachFileName = string.Empty;
            _btnDelete.Enabled = false;
            _btnView.Enabled = false;
            SetDirtyFlag();
        }

        #endregion
    }
}
