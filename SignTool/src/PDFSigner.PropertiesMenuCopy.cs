/*
 * Handles the form designer's right-click field menu. Properties reopens the PDF, stamps it into
 * memory, sends the field to the property dialog for its type, and writes the stamped bytes back
 * to the file when _dirty is set. Copy only stores the clicked item's semicolon-separated tag.
 * Paste sends the tag to a per-type routine chosen by the tag's first element, then redraws. The
 * two routines here read the source field from a fresh reader and size the new box from it,
 * anchored at the current _x1Pos/_y1Pos. They then hand off to SignField or
 * InsertListBoxProperties, sharing state through the form's _reader, _stamper and position fields.
 */
using ceTe.DynamicPDF.Rasterizer;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using log4net;
using SigUtil;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BCMath = Org.BouncyCastle.Math;
using Org.BouncyCastle.X509;
using iTextSharp.text.exceptions;


namespace SignTool
{
    public partial class PDFSigner : Form
    {
        /// <summary>
        /// The clicked item is compared by reference with the three menu items
        /// _rightClickProperties, _rightClickCopyMnu and _rightClickPasteMnu, so at most one branch
        /// runs per click.
        /// </summary>
        void contextMnuProperties_clicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The finally block below closes _stamper and _reader whenever they are non-null, so
            // the early returns inside still release them.
            try
            {
                // Closed before any dialog opens: Mono keeps it shown and live otherwise.
                _contextProperties.Close();
                // test edit properties text box clicked menu item
                if (e.ClickedItem == _rightClickProperties)
                {
                    _copyMnutag = string.Empty;
                    _reader = null;
                    // For a password-protected document, the open password is converted to bytes
                    // with _encoding before the reader can open it.
                    if (_secureWithOpenPwd)
                        _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                    else
                        _reader = new PdfReader(_pdfFile);

                    // The combo box index is zero-based while PDF pages are one-based, hence the
                    // +1; the first entry maps to page 1.
                    var pageSize = _reader.GetPageSizeWithRotation(hToolcmbNavigation.SelectedIndex + 1);

                    _memoryStream = null;
                    // The stamper writes its output into this stream; its bytes are read with
                    // ToArray inside the using block, before the stream is disposed.
                    using (_memoryStream = new MemoryStream())
                    {
                        try
                        {
                            _stamper = null;
                            // If the stamper cannot be built, a message is shown and the handler
                            // returns, so no property dialog opens and the file is left untouched.
                            _stamper = new PdfStamper(_reader, _memoryStream);
                        }
                        catch (DocumentException)
                        {
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        AcroFields fields = _stamper.AcroFields;

                        // This split is used only for the list-box test, which reads element 10,
                        // so that test needs a tag with at least 11 elements.
                        string[] ctrlcollection = e.ClickedItem.Tag.ToString().Split(new char[] { (';') });

                        // The field name is the text after the last semicolon. A tag such as
                        // "T;...;Name1" yields "Name1", and GetFieldType's result is compared with
                        // each AcroFields type constant in turn.
                        if (fields.GetFieldType(e.ClickedItem.Tag.ToString().Substring(e.ClickedItem.Tag.ToString().LastIndexOf(";") + 1)) == AcroFields.FIELD_TYPE_TEXT)
                        {
                            ShowTextBoxProperties(fields, e.ClickedItem.Tag.ToString(), pageSize);
                        }

                        if (fields.GetFieldType(e.ClickedItem.Tag.ToString().Substring(e.ClickedItem.Tag.ToString().LastIndexOf(";") + 1)) == AcroFields.FIELD_TYPE_CHECKBOX)
                        {
                            ShowCheckBoxProperties(fields, e.ClickedItem.Tag.ToString(), pageSize);
                        }

                        if (fields.GetFieldType(e.ClickedItem.Tag.ToString().Substring(e.ClickedItem.Tag.ToString().LastIndexOf(";") + 1)) == AcroFields.FIELD_TYPE_RADIOBUTTON)
                        {
                            ShowRadioButtonProperties(fields, e.ClickedItem.Tag.ToString(), pageSize);
                        }

                        // The list-box test takes the name from element 10 instead of the last
                        // element; for an 11-element tag the two are the same.
                        if (fields.GetFieldType(ctrlcollection[10]) == AcroFields.FIELD_TYPE_LIST)
                        {
                            ShowListBoxProperties(fields, e.ClickedItem.Tag.ToString(), pageSize);
                        }

                        if (fields.GetFieldType(e.ClickedItem.Tag.ToString().Substring(e.ClickedItem.Tag.ToString().LastIndexOf(";") + 1)) == AcroFields.FIELD_TYPE_COMBO)
                        {
                            ShowComboBoxProperties(fields, e.ClickedItem.Tag.ToString(), pageSize);
                        }

                        if (_stamper != null)
                        {
                            Thread.Sleep(500);
                            // Closing a PdfStamper is what writes the finished PDF into
                            // _memoryStream, so this must happen before the stream's bytes are
                            // taken below.
                            _stamper.Close();
                        }

                        if (_reader != null)
                            _reader.Close();

                        try
                        {
                            // The stamped bytes are written over _pdfFile only when _dirty is set;
                            // otherwise they are dropped and the file on disk is unchanged.
                            if (_dirty)
                            {
                                File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
                                SaveFieldsAndRedraw();
                            }
                        }
                        catch
                        {
                            // This catch covers both the file write and SaveFieldsAndRedraw, and
                            // reports any failure as a locked file.
                            MessageBox.Show("Unable to update the Comments to the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }

                // test copy text box selected menu item
                if (e.ClickedItem == _rightClickCopyMnu)
                {
                    // Copy only records the tag; nothing is read from the PDF until a paste
                    // happens.
                    _copyMnutag = e.ClickedItem.Tag.ToString();
                }

                // paste
                if (e.ClickedItem == _rightClickPasteMnu)
                {
                    // The first tag element picks the routine: "S", "T", "R", "Combo", "Check" or
                    // "L". Any other code leaves pasted false and only the cleanup below runs.
                    string tag = e.ClickedItem.Tag.ToString().Split(new char[] { (';') })[0];
                    bool pasted = false;
                    // Cleared first so that the signature panel is redrawn at the end only when
                    // this paste was a signature field.
                    _CopyBlankSignatureField = false;

                    if (tag == "S")
                    {
                        pasted = CopyBlankSignatureField(e.ClickedItem.Tag.ToString());
                        // Set after the call whatever it returned, so a cancelled signature paste
                        // still counts as a signature paste for the panel redraw.
                        _CopyBlankSignatureField = true;
                    }
                    if (tag == "T")
                        pasted = CopytextBox(e.ClickedItem.Tag.ToString());

                    if (tag == "R")
                        pasted = CopyRadioButton(e.ClickedItem.Tag.ToString());

                    if (tag == "Combo")
                        pasted = CopyComboBox(e.ClickedItem.Tag.ToString());

                    if (tag == "Check")
                        pasted = CopyCheckBox(e.ClickedItem.Tag.ToString());

                    if (tag == "L")
                        pasted = CopyListBox(e.ClickedItem.Tag.ToString());

                    // The dirty flag is set here only on a true result. CopyBlankSignatureField
                    // returns false in every path and calls SetDirtyFlag itself when it creates a
                    // field.
                    if (pasted)
                        SetDirtyFlag();

                    // Both stored tags are cleared after every paste attempt, whether or not it
                    // succeeded.
                    _pasteMnutag = string.Empty;
                    _copyMnutag = string.Empty;

                    this.Invalidate();
                    _innerpic.Cursor = Cursors.Default;

                    // Drawing-tool modes are switched off so the next click on the page is not
                    // taken as a text-box or pencil action.
                    _textBox = false;
                    _pencil = false;
                    SaveFieldsAndRedraw();

                    if (_signaturePanelTree && _CopyBlankSignatureField)
                    {
                        DrawSignaturePanel();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (_stamper != null)
                    _stamper.Close();

                if (_reader != null)
                    _reader.Close();
            }
        }

        #region CopyBlankSignatureField
        /// <summary>
        /// Pastes a blank signature field. It finds a free name, copies the source field's size and
        /// lock/page settings, and shows the signature dialog prefilled with them. If the user
        /// confirms, it creates the field through SignField; it returns false on every path.
        /// </summary>
        private bool CopyBlankSignatureField(string ctrlTag)
        {
            // Element 1 of the tag is the name of the field being copied.
            string oldFName = ctrlTag.Split(new char[] { (';') })[1].ToString();

            string readOnlystate = string.Empty;
            string readLstFields = String.Empty;
            String custompages = String.Empty;
            string SigFieldTooltip = String.Empty;

            // Set before SignField; the branch after creation tests it again to decide how to
            // check whether the document is signed.
            _blankSignFld = true;

            var reg = new UpdateRegistry();
            var appConfig = reg.GetRegistryValues();

            string NewSegnaturePrefix = (string)appConfig["SignatureFieldNamePrefix"];

            NewSegnaturePrefix = NewSegnaturePrefix.Trim();
            // The name is the trimmed prefix, a space and a counter, or the counter alone when the
            // prefix is empty. With prefix "Sig" and "Sig 1" and "Sig 2" already taken, the loop
            // ends at "Sig 3".
            string FieldName = NewSegnaturePrefix;
            int i = 1;
            if (NewSegnaturePrefix == string.Empty)
                FieldName = i.ToString();
            else
                FieldName = NewSegnaturePrefix + " " + i.ToString();

            while (CheckFieldExists(FieldName))
            {
                i++;
                if (NewSegnaturePrefix == string.Empty)
                    FieldName = i.ToString();
                else
                    FieldName = NewSegnaturePrefix + " " + i.ToString();

            }

            PdfReader rdr = null;
            if (_secureWithOpenPwd)
                rdr = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            else
                rdr = new PdfReader(_pdfFile);

            // Here the page number comes from parsing the selected item's text, not from
            // SelectedIndex + 1 as in the properties branch.
            var pageSize1 = rdr.GetPageSizeWithRotation(Int32.Parse(hToolcmbNavigation.SelectedItem.ToString()));

            var pageRotation = rdr.GetPageRotation(Int32.Parse(hToolcmbNavigation.SelectedItem.ToString()));
            _CropBox = rdr.GetCropBox(Int32.Parse(hToolcmbNavigation.SelectedItem.ToString()));
            var pageTop = pageSize1.Top;
            var pageBottom = pageSize1.Bottom;
            var pageRight = pageSize1.Right;
            var pageLeft = pageSize1.Left;

            _innerpic.Cursor = Cursors.Default;

            IList<String> sigNames = rdr.AcroFields.GetBlankSignatureNames();
            AcroFields.Item fld = rdr.AcroFields.GetFieldItem(oldFName);
            FieldPositionList positions = rdr.AcroFields.GetFieldPositions(oldFName);


            // The source field's first widget supplies width and height. The new box keeps that
            // size and is anchored at the current _x1Pos/_y1Pos, so at least one position must
            // exist.
            float width = positions[0].position.Right - positions[0].position.Left;
            float height = positions[0].position.Top - positions[0].position.Bottom;
            _x2Pos = _x1Pos + width;
            _y2Pos = _y1Pos + height;

            if (fld != null)
            {
                PdfDictionary widget = fld.GetWidget(0);
                if (widget != null)
                {
                    // Settings are read only when the first widget carries a lock dictionary;
                    // otherwise the dialog receives the empty strings and the current page-mode
                    // fields.
                    PdfDictionary lk = widget.GetAsDict(PdfName.LOCK);
                    if (lk != null)
                    {
                        PdfName act = (PdfName)lk.Get(PdfName.ACTION);
                        PdfDictionary pgs = widget.GetAsDict(PdfName.PAGES);
                        if (pgs != null)
                        {
                            PdfName pageelement = (PdfName)pgs.Get(PdfName.PAGEMODE);
                            if (pageelement != null)
                            {
                                custompages = pageelement.ToString();

                                // The page mode maps /Default to CURRENT, /AllPages to ALL,
                                // /LastPage to LAST and /PageLayout to PAGES plus a page-number
                                // string. Any other value leaves the class field
                                // signFieldCustomPages as it was.
                                if (custompages == "/Default")
                                    signFieldCustomPages = "CURRENT";
                                else if (custompages == "/AllPages")
                                    signFieldCustomPages = "ALL";
                                else if (custompages == "/LastPage")
                                    signFieldCustomPages = "LAST";
                                else if (custompages == "/PageLayout")
                                {
                                    signFieldCustomPages = "PAGES";
                                    PdfString pn = (PdfString)pgs.Get(PdfName.PAGEELEMENT);
                                    if (pn != null)
                                        signFieldcustompageNos = pn.ToString();
                                }
                            }
                        }
                        if (act != null)
                        {
                            // The action is kept with its leading slash, e.g. "/Include", and
                            // passed on to the dialog in that form.
                            readOnlystate = act.ToString();
                            if (act.ToString() == "/Include")
                            {
                                // The locked-field array becomes a comma-separated string of each
                                // element's string form; two entries A and B give "A,B".
                                PdfArray lockFields = (PdfArray)lk.Get(PdfName.FIELDS);
                                if (lockFields != null)
                                {
                                    readLstFields = string.Empty;
                                    for (int q = 0; q < lockFields.Size; q++)
                                    {
                                        if (readLstFields == string.Empty)
                                            readLstFields = "" + lockFields[q];
                                        else
                                            readLstFields = readLstFields + "," + lockFields[q];
                                    }
                                }
                            }


                            // /Exclude is flattened the same way, so the list's meaning depends on
                            // readOnlystate, which holds the action.
                            if (act.ToString() == "/Exclude")
                            {
                                PdfArray lockFields = (PdfArray)lk.Get(PdfName.FIELDS);
                                if (lockFields != null)
                                {
                                    readLstFields = string.Empty;
                                    for (int wq = 0; wq < lockFields.Size; wq++)
                                    {
                                        if (readLstFields == string.Empty)
                                            readLstFields = "" + lockFields[wq];
                                        else
                                            readLstFields = readLstFields + "," + lockFields[wq];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Closed before the dialog opens, so the modal dialog gets the file path rather than
            // an open reader.
            if (rdr != null)
                rdr.Close();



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
            // _isPaste and DesignerMode are set so the dialog works on the copied field's
            // settings; ShowProperties is turned off.
            frmProp._isPaste = true;

            frmProp.DesignerMode = true;
            frmProp.FieldXPosition = Convert.ToString(_x1Pos);
            frmProp.FieldYPosition = Convert.ToString(_y1Pos);
            // Width and height are passed as the differences of the stored corners, which equal
            // the source field's size computed above.
            frmProp.FieldWidth = (_x2Pos - _x1Pos).ToString();
            frmProp.FieldHeight = (_y2Pos - _y1Pos).ToString();
            DialogResult dr = frmProp.ShowDialog();
            if (dr == DialogResult.OK)
            {
                // The dialog works in crop-relative coordinates, so the crop offsets are added
                // back. Values are parsed with _ixsaLiaCulture so the decimal separator matches the
                // text the dialog returns.
                _x1Pos = float.Parse(frmProp.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                _y1Pos = float.Parse(frmProp.FieldYPosition, _ixsaLiaCulture) + (_pageRect.Top - _pageRect.Bottom - _CropTop);
                _x2Pos = (float.Parse(frmProp.FieldXPosition, _ixsaLiaCulture) + float.Parse(frmProp.FieldWidth, _ixsaLiaCulture)) + _cropLeft;
                _y2Pos = (float.Parse(frmProp.FieldYPosition, _ixsaLiaCulture) + float.Parse(frmProp.FieldHeight, _ixsaLiaCulture)) + (_pageRect.Top - _pageRect.Bottom - _CropTop);


                // The dialog returns the final field name in SigFieldName; this variable, not
                // FieldName, is what SignField receives.
                NewSegnaturePrefix = frmProp.SigFieldName;
                SigFieldTooltip = frmProp.SigFieldTooltip;
                readOnlystate = frmProp.SigFieldReadOnlyOption;
                readLstFields = frmProp.SigFieldReadOnlyList;
                signFieldCustomPages = frmProp.SignatureFieldPage;
                signFieldcustompageNos = frmProp.SignatureFieldPagesText;
                frmProp.Close();
            }
            else if (dr == DialogResult.Cancel)
            {
                frmProp.Close();
                // The handler is removed before it is added so it stays attached exactly once,
                // however many pastes are cancelled.
                _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                _innerpic.Refresh();
                _sign = false;
                // A cancelled dialog clears _sign and creates nothing.
                return false;
            }

            // All settings confirmed in the dialog are passed on; the call's return value decides
            // whether the document state is refreshed.
            bool created = SignField(NewSegnaturePrefix, SigFieldTooltip, readOnlystate, readLstFields, signFieldCustomPages, signFieldcustompageNos, false);

            if (created)
            {
                ViewDeleteField();
                SetDirtyFlag();

                // If _blankSignFld is false at this point, the document is treated as signed at
                // once. Otherwise the file is reopened and checked for fields that already hold a
                // signature.
                if (!_blankSignFld)
                {
                    _isDocumentSigned = true;
                    _hideFormFields = true;
                    ViewFormFieldToolBar();
                    PermissionsForSignedDocuments();

                }
                else
                {
                    if (_secureWithOpenPwd)
                        rdr = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                    else
                        rdr = new PdfReader(_pdfFile);

                    IList<String> names = rdr.AcroFields.GetSignatureNames();
                    // GetSignatureNames lists only signature fields that contain a signature, so a
                    // document with blank fields alone stays unsigned here.
                    if (names.Count > 0)
                    {
                        _isDocumentSigned = true;
                        _hideFormFields = true;
                        ViewFormFieldToolBar();
                        PermissionsForSignedDocuments();
                    }
                    if (rdr != null)
                        rdr.Close();
                }
            }
            // The result is always false, so the paste handler never sets the dirty flag for this
            // path; SetDirtyFlag above covers a created field.
            return false;
        }
    #endregion
        #region CopyListBox

        /// <summary>
        /// Rebuilds a list box from a copied tag, using elements 1–10 for multiselect, tooltip, locked
        /// and coordinates, and using the named field's options, selection and font. The result is
        /// passed to InsertListBoxProperties.
        /// </summary>
        private bool CopyListBox(string _Ctrltag)
        {
            string Name = string.Empty;
            string Tooltip = string.Empty;
            string Multiselect = string.Empty;
            string copiedToolTip = string.Empty;
            string custompagetype = String.Empty;
            bool multiSelect = false;
            PdfString value = null;
            int x = 0;
            // Tag layout used here: [1] "MultiSelect" marker, [2] tooltip, [3] locked text,
            // [4]–[7] x1, y1, x2, y2, [10] widget (kid) index, and the last element is the field
            // name.
            string[] sProperties = _Ctrltag.Split(new char[] { (';') });
            string val = sProperties[9].ToString();
            if (sProperties[1].ToString() == "MultiSelect")
            {
                multiSelect = true;
            }
            string lockedText = sProperties[3].ToUpper().ToString();
            bool locked = lockedText == "TRUE" ? true : false;
            // These coordinates are parsed with the current culture, not _ixsaLiaCulture.
            float X1Pos = float.Parse(sProperties[4].ToString());
            float X2Pos = float.Parse(sProperties[6].ToString());
            float Y1Pos = float.Parse(sProperties[5].ToString());
            float Y2Pos = float.Parse(sProperties[7].ToString());
            float width = X2Pos - X1Pos;
            float height = Y2Pos - Y1Pos;
            copiedToolTip = sProperties[2].ToString();
            // The kid index is passed to GetFontdataFromdictionary so that font data is read from
            // the widget the tag refers to.
            int kidIndex = Convert.ToInt32(sProperties[10]);
            PdfReader rdr = null;

            if (_secureWithOpenPwd)
                rdr = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            else
                rdr = new PdfReader(_pdfFile);

            AcroFields fields = rdr.AcroFields;
            // As in the properties branch, the field name is the text after the last semicolon.
            string fieldName = _Ctrltag.ToString().Substring(_Ctrltag.ToString().LastIndexOf(";") + 1);

            AcroFields.Item fld = fields.GetFieldItem(fieldName);
            FieldPositionList positions = fields.GetFieldPositions(fieldName);
            if (fld != null)
            {
                PdfDictionary widget = fld.GetWidget(0);
                if (widget != null)
                {
                    // The default value is taken from the first widget's /DV, with the parent
                    // dictionary's /DV used when the widget has none.
                    value = widget.GetAsString(PdfName.DV);
                }
                if (value == null)
                {
                    PdfDictionary parent = widget.GetAsDict(PdfName.PARENT);
                    if (parent != null)
                    {
                        value = parent.GetAsString(PdfName.DV);
                    }
                }
            }

            // roundedWidth holds the rounded-up width and roundedHeight the
            // rounded-up height. For example, a width of 80.2 becomes 81, so _x2Pos = _x1Pos + 81.
            int roundedWidth = (int)Math.Ceiling(width);
            int roundedHeight = (int)Math.Ceiling(height);
            string ypos = Math.Ceiling(positions[0].position.Bottom).ToString();
            string xpos = Convert.ToString(roundedHeight);

            _x2Pos = roundedWidth + _x1Pos;
            _y2Pos = roundedHeight + _y1Pos;

            string pageNo = hToolcmbNavigation.SelectedItem.ToString();

            var pageSize = rdr.GetPageSizeWithRotation(Int32.Parse(pageNo));
            var pageRotation = rdr.GetPageRotation(Int32.Parse(pageNo));
            float pg_height = pageSize.Top - pageSize.Bottom;
            float pg_width = pageSize.Right - pageSize.Left;

            _x2Pos = roundedWidth + _x1Pos;
            _y2Pos = roundedHeight + _y1Pos;

            // Selection, display and export arrays all come from the copied field; the display and
            // export arrays are passed on unchanged.
            string[] choice_sel = fields.GetListSelection(fieldName);
            string[] choiceDisplay = fields.GetListOptionDisplay(fieldName);
            string[] choiceExport = fields.GetListOptionExport(fieldName);
            // A box that would run past the right edge is shifted left by the overflow and the
            // margin. For example, with a page width of 612 and _x2Pos of 650, _x1Pos moves 43 left
            // and _x2Pos becomes 607. This keeps a 5-point margin and the box's width.
            if (_x2Pos > pg_width)
            {
                float xoffset = _x2Pos - pg_width;
                _x1Pos = _x1Pos - xoffset - 5;
                _x2Pos = pg_width - 5;

            }

            // The bottom edge is handled like the right edge. With a page height of 792 and _y2Pos
            // of 800, _y1Pos moves 13 down and _y2Pos becomes 787.
            if (_y2Pos > pg_height)
            {
                float yoffset = _y2Pos - pg_height;
                _y1Pos = _y1Pos - yoffset - 5;
                _y2Pos = pg_height - 5;
            }

            if (rdr != null)
                rdr.Close();

            if (value != null)
            {
                for (int k = 0; k < choiceExport.Length; k++)
                {
                    if (choiceExport[k] == value.ToUnicodeString())
                        break;
                }
            }

            // x becomes the index of the first selected value within the export list. With exports
            // ["a","b","c"] and selection ["b"], x is 1; it stays 0 if nothing is selected or
            // nothing matches.
            if (choice_sel != null)
            {
                for (int j = 0; j < choiceExport.Length; j++)
                {
                    if (choiceExport[j] == choice_sel[0].ToString())
                    {
                        x = j;
                        break;
                    }
                }
            }

            // Each display text maps to its export value, or to itself when the export entry is
            // null. A repeated display text keeps the later entry, since the indexer overwrites.
            Dictionary<object, object> dictKeyValuePair = null;
            if (choiceExport != null)
            {
                dictKeyValuePair = new Dictionary<object, object>();

                for (int j = 0; j < choiceDisplay.Length; j++)
                {

                    if (choiceExport[j] != null)
                    {
                        dictKeyValuePair[choiceDisplay[j]] = choiceExport[j];
                    }
                    else
                    {
                        dictKeyValuePair[choiceDisplay[j]] = choiceDisplay[j];
                    }

                }

            }
            #region font properties
            string fontColor = string.Empty;
            int FontSize = 0;
            string fontStyle = string.Empty;
            string fontFamilyname = string.Empty;


            FieldPositionList fieldPositions = fields.GetFieldPositions(fieldName);
            AcroFields.Item fld1 = fields.GetFieldItem(fieldName);

            Color defaultColor = System.Drawing.Color.Black;
            string FontName = string.Empty;

            if (fld1 != null)
            {
                PdfDictionary widget = fld1.GetValue(0);


                // GetFontdataFromdictionary fills the four ref values. An empty colour falls back
                // to "000000", which is black once "#" is prefixed.
                GetFontdataFromdictionary(ref fontColor, ref FontSize, ref fontStyle, ref fontFamilyname, fieldPositions, widget, fld1, false, kidIndex);
                if (string.IsNullOrEmpty(fontColor))
                {
                    fontColor = "000000";
                }
                Color HeadingFcolor = System.Drawing.ColorTranslator.FromHtml("#" + fontColor);
            }
            if (_FieldFontNames.ContainsValue(fontFamilyname))
            {
                List<string> fontFamilyname1 = (from item1 in _FieldFontNames
                                                where item1.Value == fontFamilyname
                                                select item1.Key).ToList();
                string fF = fontFamilyname1[0].ToString();
            }

            #endregion font properties
            // The list box is inserted on the current page with the copied font, options, selected
            // index x and tooltip. Its result becomes this method's result, so the paste handler
            // sets the dirty flag only when the insert succeeds.
            return InsertListBoxProperties(pageNo, pg_height, fontFamilyname, fontStyle, fontColor, FontSize, x, choiceDisplay, choice_sel, multiSelect, true, copiedToolTip, choiceExport, dictKeyValuePair);
        }
        #endregion
    }
}
