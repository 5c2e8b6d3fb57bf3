/*
 * Handles mouse events on the combo-box and signature-field overlays placed over the PDF page
 * picture, and writes and reads signature fields with iTextSharp. A left click wires the clicked
 * overlay to _pickBox when _securedDoc is set and no field is signed yet. A right click unwires
 * every control and opens a context menu, passing the overlay's semicolon-separated Tag on through
 * the menu items' Tags. SignField rebuilds the PDF in memory with a new signature field at the
 * _x1Pos/_y1Pos/_x2Pos/_y2Pos box and overwrites _pdfFile with it. SetValidityIcons reads that
 * file back to add clickable overlays for blank signature fields on the current page and to paint
 * validity icons for signed ones into _hBMP, storing in each overlay's Tag the values
 * pic_MouseDown later splits.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using iTextSharp.text.pdf;
using System.Text.RegularExpressions;

namespace SignTool
{
	public partial class PDFSigner : System.Windows.Forms.Form
	{
        /// <summary>
        /// The combo's Tag is read as a semicolon-separated list: element 2 equal to "True" stops a
        /// left click from wiring the combo, and a right click needs at least eleven elements; a
        /// shorter Tag throws and ends in the message box below.
        /// </summary>
        private void cmbBox_MouseDown(object sender, MouseEventArgs e)
        {


            try
            {

                ixsaLiaCombo combo = (ixsaLiaCombo)sender;

                // ResetAllFlags runs on every click, before the button is checked.
                ResetAllFlags();
                string[] tagValues = combo.Tag.ToString().Split(';');

                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (tagValues[2] != "True")
                    {
                        // Once GetSignedFieldCount reports any signed field, the combo stays
                        // unwired from _pickBox.
                        if (GetSignedFieldCount() > 0)
                        {
                            return;
                        }
                        if (_securedDoc)
                        {
                            // _pickBox is given _innerpic as InnerPic before the combo is wired to
                            // it.
                            _pickBox.InnerPic = _innerpic;
                            _pickBox.WireControl(combo);
                        }
                    }
                }

                else
                {


                    //Right Click display context menu
                    SaveFormFieldRectangles();
                    // Stores the field rectangles first, then drops every pick-box wiring and
                    // repaints _innerpic before the menu opens.
                    _pickBox.UnWireAllWiredControls();
                    _innerpic.Refresh();
                    string actFieldName = tagValues[10];
                    _rightClickProperties.Visible = true;

                    // Copy is offered only when no field is signed and
                    // m_SecureOptions.ToolCombobox is set; Paste is hidden for a combo in every
                    // case.
                    if (GetSignedFieldCount() > 0 || !m_SecureOptions.ToolCombobox)
                    {
                        _rightClickCopyMnu.Visible = false;
                    }
                    else
                    {
                        _rightClickCopyMnu.Visible = true;
                    }
                    _rightClickPasteMnu.Visible = false;
                    // The copy item's Tag is the combo's Tag with "Combo;" in front, so every
                    // element there sits one index higher than in the properties item's Tag, which
                    // gets the Tag unchanged.
                    _rightClickCopyMnu.Tag = "Combo;" + combo.Tag.ToString();
                    _rightClickProperties.Tag = combo.Tag.ToString();
                    // e.X and e.Y are in the combo's client coordinates, so the menu opens at the
                    // click point on the combo.
                    _contextProperties.Show(combo, new Point(e.X, e.Y));
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }


        }

        private void cmbBox_LostFocus(object sender, EventArgs e)
        {
            // Focus loss drops the wiring of every wired control, not only this combo.
            _pickBox.UnWireAllWiredControls();

        }

        #region "Signature Field"

        /// <summary>
        /// Returns true only after the new file bytes are written to _pdfFile; each failure path
        /// shows a message box and returns false.
        /// </summary>
        private bool SignField(string signFldName, string signToolTip, string fieldReadOnlyOption, string fieldReadOnlyList, string fieldPageNumbers, string fieldPagenoTxt,bool fieldExist)
        {
            bool signFldAdded = false;
            string pageNo = String.Empty;

            try
            {
                SaveAllFormFields();

                WriteDebugLog("Enter SignField");

                pageNo = String.Empty;

                _innerpic.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // The selection box is used in page units without scaling; its Y values are
                // measured from the top of the page and are flipped into PDF coordinates below.
                float fieldLeft = _x1Pos;
                float fieldRight = _x2Pos;
                float fieldTop = _y1Pos;
                float fieldBottom = _y2Pos;

                pageNo = String.Empty;

                _reader = null;

                // With _secureWithOpenPwd set, the open password is turned into bytes with
                // _encoding before the reader opens the file.
                if (_secureWithOpenPwd)
                {
                    _reader = new iTextSharp.text.pdf.PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    _reader = new iTextSharp.text.pdf.PdfReader(_pdfFile);
                }

                _memoryStream = null;
                _memoryStream = new MemoryStream();


                int pageRotation = _reader.GetPageRotation(hToolcmbNavigation.SelectedIndex + 1);

                _stamper = null;

                try
                {
                    // The fourth argument true opens the stamper in append mode, so the new field
                    // is written as an incremental update after the file's existing bytes; '\0'
                    // keeps the document's PDF version.
                    _stamper = new PdfStamper(_reader, _memoryStream, '\0', true);
                }

                catch (iTextSharp.text.DocumentException)
                {
                    System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return false;
                }

                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return false;
                }


                // create a empty signature field and attachit to the writer

                PdfFormField signature = PdfFormField.CreateSignature(_stamper.Writer);


                // The page number is the navigation combo's selected item text parsed as an int;
                // text that is not a number throws into the outer catch.
                pageNo = hToolcmbNavigation.SelectedItem.ToString();
                // The size comes back with the page rotation applied, so width and height are
                // swapped on a page rotated by 90 or 270 degrees.
                iTextSharp.text.Rectangle psize = _reader.GetPageSizeWithRotation(int.Parse(pageNo));
                int rotation = _reader.GetPageRotation(int.Parse(pageNo));

                float actualWidth = psize.Right - psize.Left;
                float actualHeight = psize.Top - psize.Bottom;

                float excessWidth;

                // A box running past the right edge is shifted left and keeps its width: with
                // width 612, left 500 and right 650 the excess is 38, giving left 462 and right
                // 612.
                if (fieldRight > actualWidth)
                {
                    excessWidth = fieldRight - actualWidth;
                    fieldLeft = fieldLeft - excessWidth;
                    fieldRight = actualWidth;
                }
                // A bottom past the page is clamped without moving the top, so the box gets
                // shorter instead.
                if (fieldBottom > actualHeight)
                {
                    fieldBottom = actualHeight;
                }


                iTextSharp.text.Rectangle position = null;

                // Y is flipped by subtracting from the page height: with height 792, top 100 and
                // bottom 150 the rectangle gets 692 and 642 for its two Y values.
                position = new iTextSharp.text.Rectangle(fieldLeft, actualHeight - fieldTop, fieldRight, actualHeight - fieldBottom);


                // HIGHLIGHT_INVERT makes the widget invert its contents while it is clicked.
                signature.SetWidget(position, PdfAnnotation.HIGHLIGHT_INVERT);

                // The annotation Print flag: the field is printed with the page.
                signature.Flags = PdfAnnotation.FLAGS_PRINT;
                // Sets the field's default appearance (DA) string; a font size of 0 in it means
                // the size is chosen automatically.
                signature.Put(PdfName.DA, new PdfString("/Helv 0 Tf 0 g", PdfObject.TEXT_UNICODE));             
                // The widget's MK rotation follows the page rotation, so its appearance turns with
                // the page.
                signature.MKRotation = rotation;

                // The TU entry, the field's tooltip, is written only when a tooltip is given.
                if (signToolTip != String.Empty)
                {
                    signature.Put(PdfName.TU, new PdfString(signToolTip, PdfObject.TEXT_UNICODE));
                }

                PdfDictionary lockDict;
                PdfArray array;
                string[] buffer;
                PdfArray fieldArray;
                string[] fieldList;


                // Builds the signature field's Lock dictionary: "All fields" locks all fields,
                // "All fields except these" uses Exclude and "Just these fields" uses Include with
                // a Fields list; any other value adds no lock.
                if (fieldReadOnlyOption != String.Empty)
                {
                    lockDict = new PdfDictionary();

                    if (fieldReadOnlyOption == "All fields")
                    {
                        lockDict.Put(PdfName.ACTION, PdfName.ALL);
                        lockDict.Put(PdfName.TYPE, PdfName.SIGFIELDLOCK);
                        signature.Put(PdfName.LOCK, lockDict);
                    }

                    // With an empty field list the Exclude and Include cases add nothing, so the
                    // lock dictionary is dropped and the field gets no Lock entry.
                    if (fieldReadOnlyOption == "All fields except these" && fieldReadOnlyList != String.Empty)
                    {
                        array = new PdfArray();
                        // The list is split on commas without trimming, so "a, b" stores "a" and "
                        // b" as the two field names.
                        buffer = Regex.Split(fieldReadOnlyList, ",");
                        foreach (string field in buffer)
                        {
                            array.Add(new PdfString(field, PdfObject.TEXT_UNICODE));
                        }
                        lockDict.Put(PdfName.FIELDS, new PdfArray(array));
                        lockDict.Put(PdfName.ACTION, PdfName.EXCLUDE);
                        lockDict.Put(PdfName.TYPE, PdfName.SIGFIELDLOCK);
                        signature.Put(PdfName.LOCK, lockDict);
                    }

                    if (fieldReadOnlyOption == "Just these fields" && fieldReadOnlyList != String.Empty)
                    {
                        fieldArray = new PdfArray();
                        fieldList = Regex.Split(fieldReadOnlyList, ",");
                        foreach (string field in fieldList)
                        {
                            fieldArray.Add(new PdfString(field, PdfObject.TEXT_UNICODE));
                        }
                        lockDict.Put(PdfName.FIELDS, new PdfArray(fieldArray));
                        lockDict.Put(PdfName.ACTION, PdfName.INCLUDE);
                        lockDict.Put(PdfName.TYPE, PdfName.SIGFIELDLOCK);
                        signature.Put(PdfName.LOCK, lockDict);
                    }
                }


                // Maps the page option onto a Pages dictionary on the field: CURRENT, ALL, LAST
                // and PAGES each set a different PAGEMODE, and PAGES also stores fieldPagenoTxt as
                // text; any other value adds nothing.
                if (fieldPageNumbers != String.Empty)
                {
                    PdfDictionary pageLockDict = new PdfDictionary();

                    if (fieldPageNumbers == "CURRENT")
                    {
                        pageLockDict.Put(PdfName.PAGEMODE, PdfName.DEFAULT);
                        signature.Put(PdfName.PAGES, pageLockDict);
                    }

                    else if (fieldPageNumbers == "ALL")
                    {

                        pageLockDict.Put(PdfName.PAGEMODE, PdfName.ALLPAGES);
                        signature.Put(PdfName.PAGES, pageLockDict);
                    }
                    else if (fieldPageNumbers == "LAST")
                    {
                        pageLockDict.Put(PdfName.PAGEMODE, PdfName.LASTPAGE);
                        signature.Put(PdfName.PAGES, pageLockDict);
                    }
                    else if (fieldPageNumbers == "PAGES")
                    {
                        pageLockDict.Put(PdfName.PAGEMODE, PdfName.PAGELAYOUT);
                        pageLockDict.Put(PdfName.PAGEELEMENT, new PdfString(fieldPagenoTxt, PdfObject.TEXT_UNICODE));
                        signature.Put(PdfName.PAGES, pageLockDict);
                    }
                }


                // The field is named and bound to the same parsed page that AddAnnotation places
                // it on.
                signature.FieldName = signFldName;
                signature.Page = int.Parse(pageNo);

                _stamper.AddAnnotation(signature, int.Parse(pageNo));

                System.Threading.Thread.Sleep(500);

               

                // Closing the stamper writes the complete output into _memoryStream, so it has to
                // happen before ToArray below.
                if (_stamper != null)
                    _stamper.Close();


                // The reader was opened from _pdfFile, and it is closed before that same path is
                // overwritten.
                if (_reader != null)
                    _reader.Close();


                try
                {
                    _innerpic.Cursor = System.Windows.Forms.Cursors.Default;

                    // Runs a garbage collection and waits for pending finalizers before the write,
                    // but only when the file already exists.
                    if (System.IO.File.Exists(_pdfFile))
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }

                    // The whole file is replaced by the stamper output, which holds the original
                    // bytes followed by the appended update.
                    System.IO.File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
                    SaveFieldsAndRedraw();
                    _memoryStream.Dispose();
                    signFldAdded = true;

                    WriteDebugLog("Exit SignField");
                }

                catch
                {
                    // A failed write or redraw leaves signFldAdded false; the memory stream is
                    // still disposed before returning.
                    System.Windows.Forms.MessageBox.Show("Unable to update the signature Field to the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again. ", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    _memoryStream.Dispose();
                    return false;
                }
            }

            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + x.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }

            finally
            {
                // Runs on every path, including the early returns after a stamper failure, so the
                // stamper and reader are closed there too.
                if (_stamper != null)
                    _stamper.Close();


                if (_reader != null)
                    _reader.Close();

            }

            return signFldAdded;
        }

        /// <summary>
        /// Reads _pdfFile fresh for each call; blank signature fields on the current page get
        /// PictureBox overlays in _innerpic, and signed fields get their validity icon drawn into
        /// _hBMP.
        /// </summary>
        private void SetValidityIcons()
        {
            this._reader = null;

            bool readOnly = false;

            try
            {
                PictureBox pbSignature = null;

                if (_secureWithOpenPwd)
                {
                    this._reader = new iTextSharp.text.pdf.PdfReader(this._pdfFile, this._encoding.GetBytes(this._openPwd));
                }
                else
                {
                    this._reader = new iTextSharp.text.pdf.PdfReader(this._pdfFile);
                }


                // PDF points (72 per inch) are turned into pixels at _imageDPI: a 12-point gap at
                // 144 DPI gives 24 pixels; cropBottomDB converts _cropBottom the same way.
                float dis = (_pageRect.Height - _CropTop);

                float heightDH = _imageDPI * dis / 72;
                float cropBottomDB = _imageDPI * _cropBottom / 72;

                // Blank-field overlays are added only when _signedVersion is false; signed-field
                // icons below are drawn in either case.
                if (!_signedVersion)
                {
                    IList<string> blankSignatureNames = _reader.AcroFields.GetBlankSignatureNames();

                    if (blankSignatureNames.Count > 0)
                    {
                        for (int i = 0; i < blankSignatureNames.Count; i++)
                        {
                            // Only the first widget position is used, so a field with several
                            // widgets is placed by its first one.
                            iTextSharp.text.pdf.FieldPositionList poslist = _reader.AcroFields.GetFieldPositions(blankSignatureNames[i].ToString());

                            if (poslist.Count > 0)
                            {
                                // SelectedIndex is zero-based and pages are one-based, so only
                                // fields whose first widget is on the shown page are handled.
                                if (hToolcmbNavigation.SelectedIndex + 1 == poslist[0].page)
                                {
                                    pbSignature = new PictureBox();
                                    hToolcmbNavigation.SelectedIndex = (poslist[0].page) - 1;

                                    _sigX0 = 0;
                                    _sigX1 = 0;
                                    _sigY0 = 0;
                                    _sigY1 = 0;

                                    // The cast to int comes before the division by 72: left 100.2
                                    // rounds up to 101, times 144 DPI gives 14544, divided by 72
                                    // gives 202 pixels.
                                    _sigX0 = (int)(((Math.Ceiling(poslist[0].position.Left)) - _cropLeft) * _imageDPI) / 72;
                                    // Y values get the offset _ActualPageHeight - _CropTop added
                                    // before conversion, so they are measured from the cropped
                                    // top.
                                    _sigY0 = (int)(((Math.Ceiling(poslist[0].position.Bottom)) + (_ActualPageHeight - _CropTop)) * _imageDPI) / 72;
                                    _sigX1 = (int)(((Math.Ceiling(poslist[0].position.Right)) - _cropLeft) * _imageDPI) / 72;
                                    _sigY1 = (int)(((Math.Ceiling(poslist[0].position.Top)) + (_ActualPageHeight - _CropTop)) * _imageDPI) / 72;

                                    // A field that SignFieldReadOnly reports as read-only gets no
                                    // overlay at all.
                                    if (!SignFieldReadOnly(this._reader, blankSignatureNames[i].ToString()))
                                    {


                                        pbSignature.Name = blankSignatureNames[i].ToString();

                                        AcroFields.Item signatureField = _reader.AcroFields.GetFieldItem(blankSignatureNames[i].ToString());

                                        if (signatureField != null)
                                        {
                                            PdfDictionary signature = signatureField.GetMerged(0);

                                            if (signature != null)
                                            {
                                                PdfNumber ff = signature.GetAsNumber(PdfName.F);

                                                // FLAGS_LOCKED is bit 8 of the annotation /F flags, the
                                                // Locked bit. The result goes into the first tag
                                                // element, which pic_MouseDown checks against
                                                // "True". readOnly is not reset between fields, so a
                                                // field with no merged dictionary keeps the previous
                                                // field's value.
                                                if (ff != null && (ff.IntValue & PdfAnnotation.FLAGS_LOCKED) == PdfAnnotation.FLAGS_LOCKED)
                                                {
                                                    readOnly = true;
                                                }
                                                else
                                                {
                                                    readOnly = false;
                                                }
                                            }
                                        }

                                        // Flips Y and insets the box by one pixel: with
                                        // _innerpic.Height 1000, _sigY0 200 and _sigY1 260 the top
                                        // is 1000 - 60 - 200 + 1 = 741 plus the crop offsets, the
                                        // width is two pixels narrower and the height 59.
                                        Rectangle spotloc = new Rectangle(_sigX0 + 1, (_innerpic.Height - (_sigY1 - _sigY0) - _sigY0) + 1 + (int)heightDH + (int)cropBottomDB, (_sigX1 - _sigX0) - 2, (_sigY1 - _sigY0) - 1);

                                        if (pbSignature.Image == null)
                                        {
                                            Bitmap img2 = new Bitmap(spotloc.Width, spotloc.Height);
                                            using (var graphics = Graphics.FromImage(img2))
                                            {
                                            }
                                            pbSignature.Image = img2;
                                        }

                                        pbSignature.Bounds = spotloc;

                                        // The overlay always shows the Resource1.unsigned image.
                                        Bitmap blankSignature = Resource1.unsigned;

                                        MemoryStream m6 = new System.IO.MemoryStream();

                                        blankSignature.Save(m6, System.Drawing.Imaging.ImageFormat.Png);

                                        Image i6 = Image.FromStream(m6);

                                        Rectangle rec = new Rectangle(_sigX0, (_innerpic.Height - (_sigY1 - _sigY0) - _sigY0) + (int)heightDH + (int)cropBottomDB, i6.Width, i6.Height);

                                        i6.Dispose();
                                        m6.Dispose();

                                        // The blank bitmap made above is replaced, so it is disposed.
                                        pbSignature.Image.Dispose();
                                        pbSignature.Image = blankSignature;

                                        pbSignature.Size = new Size(spotloc.Width, spotloc.Height);
                                        pbSignature.BackColor = System.Drawing.Color.Transparent;
                                        // Wires the overlay to pic_MouseDown, pic_LostFocus and
                                        // pic_MouseUp of this form.
                                        pbSignature.MouseDown += new MouseEventHandler(this.pic_MouseDown);
                                        pbSignature.LostFocus += new EventHandler(this.pic_LostFocus);
                                        pbSignature.MouseUp += new MouseEventHandler(pic_MouseUp);

                                        // Overrides the Transparent back color set above with a
                                        // fill at alpha 128, about half opacity.
                                        pbSignature.BackColor = Color.FromArgb(128, 154, 204, 245);

                                        string tagString = String.Empty;
                                        int count = 0;

                                        // Scans the radio buttons already in _innerpic; one whose
                                        // Tag element 8 names this field yields a count one above
                                        // its element 7, and each radio Tag needs at least nine
                                        // elements.
                                        for (int j = 0; j < _innerpic.Controls.Count; j++)
                                        {
                                            if (_innerpic.Controls[j] is System.Windows.Forms.RadioButton)
                                            {
                                                RadioButton rad = (RadioButton)_innerpic.Controls[j];

                                                string[] tagstr = rad.Tag.ToString().Split(';');

                                                string actFieldName = tagstr[8];

                                                count = int.Parse(tagstr[7]);

                                                if (actFieldName == blankSignatureNames[i].ToString())
                                                {
                                                    count = count + 1;
                                                    // Tag layout read back by pic_MouseDown: read-only
                                                    // flag, left, bottom, right, top, page, overlay
                                                    // Bounds, count and field name, separated by
                                                    // semicolons.
                                                    tagString = readOnly + ";" + poslist[0].position.Left + ";" + poslist[0].position.Bottom + ";" + poslist[0].position.Right + ";" + poslist[0].position.Top + ";" + poslist[0].page + ";" + pbSignature.Bounds + ";" + count + ";" + blankSignatureNames[i].ToString();
                                                }
                                            }
                                        }

                                        // With no matching radio button the tag is built with a
                                        // count of 0.
                                        if (tagString == "")
                                        {
                                            count = 0;
                                            tagString = readOnly + ";" + poslist[0].position.Left + ";" + poslist[0].position.Bottom + ";" + poslist[0].position.Right + ";" + poslist[0].position.Top + ";" + poslist[0].page + ";" + pbSignature.Bounds + ";" + count + ";" + blankSignatureNames[i].ToString();
                                        }


                                        pbSignature.Tag = tagString;


                                        this._innerpic.Controls.Add(pbSignature);
                                    }
                                }
                            }
                        }
                    }
                }

                // Signed fields are listed separately from blank ones and get an icon drawn into
                // the page bitmap instead of an overlay.
                IList<string> signatureNames = _reader.AcroFields.GetSignatureNames();

                if (signatureNames.Count > 0)
                {
                    for (int i = 0; i < signatureNames.Count; i++)
                    {
                        iTextSharp.text.pdf.FieldPositionList poslist = _reader.AcroFields.GetFieldPositions(signatureNames[i].ToString());

                        if (poslist.Count > 0)
                        {
                            if (hToolcmbNavigation.SelectedIndex + 1 == poslist[0].page)
                            {
                                hToolcmbNavigation.SelectedIndex = (poslist[0].page) - 1;

                                _sigX0 = 0;
                                _sigX1 = 0;
                                _sigY0 = 0;
                                _sigY1 = 0;

                                _sigX0 = (int)(((Math.Ceiling(poslist[0].position.Left)) - _cropLeft) * _imageDPI) / 72;
                                _sigY0 = (int)(((Math.Ceiling(poslist[0].position.Bottom)) + (_ActualPageHeight - _CropTop)) * _imageDPI) / 72;
                                _sigX1 = (int)(((Math.Ceiling(poslist[0].position.Right)) - _cropLeft) * _imageDPI) / 72;
                                _sigY1 = (int)(((Math.Ceiling(poslist[0].position.Top)) + (_ActualPageHeight - _CropTop)) * _imageDPI) / 72;

                                Bitmap image;
                                // A null icon skips the field.
                                image = GetSignatureValidityIcon(signatureNames[i].ToString());

                                if (image != null)
                                {
                                    MemoryStream stream = new System.IO.MemoryStream();
                                    image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                                    Image img1 = Image.FromStream(stream);

                                    // The icon is drawn at the field's left and flipped top at its
                                    // own size, not scaled to the field's box.
                                    Rectangle rec = new Rectangle(_sigX0, (_innerpic.Height - (_sigY1 - _sigY0) - _sigY0) + (int)heightDH + (int)cropBottomDB, img1.Width, img1.Height);

                                    // Drawing goes into _hBMP itself, so the icon becomes part of
                                    // the page image rather than a separate control.
                                    Graphics g = Graphics.FromImage(_hBMP);

                                    try
                                    {
                                        g.DrawImage(img1, rec);
                                    }
                                    finally
                                    {
                                        if (g != null)
                                        {
                                            g.Dispose();
                                        }
                                        // The icon is decoded from the stream, so both are
                                        // disposed only after the draw.
                                        img1.Dispose();
                                        stream.Dispose();
                                        image.Dispose();
                                    }
                                }


                            }
                        }
                    }
                }

                // The reader is closed here and again in the finally block.
                if (this._reader != null)
                    this._reader.Close();

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            finally
            {
                if (_stamper != null)
                    _stamper.Close();


                if (_reader != null)
                    _reader.Close();

            }
        }

        private void pic_MouseUp(object sender, MouseEventArgs e)
        {
            // The save button and menu item are enabled only when _pickBox reports that the
            // control was moved.
            if (_pickBox.IsControlMoved)
            {
                hToolSave.Enabled = true;
                mnuFileSave.Enabled = true;
            }
        }

        /// <summary>
        /// Left click wires matching overlays to _pickBox; any other button opens the signature
        /// field menu at the click point.
        /// </summary>
        private void pic_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {

                PictureBox pic = (PictureBox)sender;

                ResetAllFlags();

                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    bool readonlyFld = false;
                    // Element 6 of the Tag is the overlay's Bounds text, which is what links the
                    // clicked box to the overlays in _innerpic; every PictureBox there needs a Tag
                    // with at least seven elements.
                    string[] tag = pic.Tag.ToString().Split(';');

                    for (int j = 0; j < _innerpic.Controls.Count; j++)
                    {
                        Control ctl = _innerpic.Controls[j];

                        if (ctl is System.Windows.Forms.PictureBox)
                        {
                            string[] tag1 = ctl.Tag.ToString().Split(';');
                            // An overlay with the same Bounds text whose read-only flag is not
                            // "True" is wired, so a read-only overlay is never wired by this loop.
                            if ((tag[6] == tag1[6]) && tag1[0] != "True")
                            {

                                pic.Cursor = System.Windows.Forms.Cursors.Default;

                                if (tag1[0] != "True")
                                    readonlyFld = false;

                                else
                                    readonlyFld = true;

                                // Once any field is signed, the click returns without wiring
                                // anything.
                                if (GetSignedFieldCount() > 0)
                                {
                                    return;
                                }
                                if (_securedDoc)
                                {
                                    _pickBox.InnerPic = _innerpic;
                                    _pickBox.WireControl(ctl);
                                }
                            }
                        }
                    }
                }
                else
                {
                    pic = (PictureBox)sender;
                    SaveFormFieldRectangles();
                    _rightClickProperties.Tag = pic.Tag.ToString();
                    string[] tagValues = pic.Tag.ToString().Split(';');

                    // The values were joined with the current culture's number format, and
                    // float.Parse reads them with the same culture; for a Tag built by
                    // SetValidityIcons, element 1 is the field's left and element 4 its top.
                    float left = float.Parse(tagValues[1]);
                    float bottom = float.Parse(tagValues[4]);

                    ShowMenuOnSignatureField(e.X, e.Y, left, bottom, pic);

                    // After the menu call, every wired control is unwired and _sign is cleared.
                    _pickBox.UnWireAllWiredControls();
                    _sign = false;
                }
            }

            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        private void pic_LostFocus(object sender, EventArgs e)
        {
            // Focus loss clears _sign and drops the wiring of every wired control.
            _sign = false;
            _pickBox.UnWireAllWiredControls();
        }

        #endregion

    }
}
