using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using iTextSharp.text;
using log4net;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        #region "Private Methods for Signing\PDF Saving"

        #region "List Box Saving"

        /// <summary>
        /// This function saves all the List Box Values
        /// </summary>
        /// <returns></returns>
        private bool SaveAllListBoxValues()
        {
            // Returns true when there is nothing to save or after the file has been rewritten, and
            // false when the stamper cannot be created or any step throws; each error is shown in
            // a message box and not rethrown.
            try
            {
                // With an empty canvas nothing is opened or written, and the method still reports
                // success.
                if (_innerpic.Controls.Count > 0)
                {
                    // _reader and _memoryStream are shared fields; the finally block below closes
                    // whatever _reader holds on every exit path.
                    _reader = null;

                    if (this._secureWithOpenPwd)
                    {
                        // The open password is turned into bytes with _encoding; a wrong password
                        // makes the PdfReader constructor throw, and the outer catch reports it.
                        _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                    }
                    else
                    {
                        _reader = new PdfReader(_pdfFile);
                    }

                    _memoryStream = null;
                    // The stamper writes into memory, and _pdfFile is overwritten only after both
                    // the stamper and the reader have been closed.
                    using (_memoryStream = new MemoryStream())
                    {
                        _stamper = null;
                        try
                        {
                            // A version char of '\0' keeps the source PDF version, and true opens
                            // the stamper in append mode. The changes are then added as an
                            // incremental update after the existing bytes, so the earlier
                            // revisions, signed ones included, stay byte-for-byte unchanged.
                            _stamper = new PdfStamper(_reader, _memoryStream, '\0', true);
                        }
                        catch (iTextSharp.text.DocumentException dex)
                        {
                            // _stamper is still null here because its construction failed, so the
                            // finally block only closes the reader; nothing is written.
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.",
                                                "ixsaLia Forms Designer",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                            return false;
                        }
                        catch (Exception exp)
                        {
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exp.Message,
                                                "ixsaLia Forms Designer",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                            return false;
                        }

                        // Only ListBox controls are handled; every other control on the canvas is
                        // skipped.
                        for (int i = 0; i < _innerpic.Controls.Count; i++)
                        {
                            if (_innerpic.Controls[i] is ListBox)
                            {
                                var lb = (ListBox)_innerpic.Controls[i];
                                // The field name is the text after the last semicolon of the Tag:
                                // a Tag ending in ';Colors' gives 'Colors'. With no semicolon,
                                // LastIndexOf returns -1, so the whole Tag is used; a null Tag
                                // throws into the outer catch.
                                string fieldName = lb.Tag.ToString().Substring(lb.Tag.ToString().LastIndexOf(";") + 1);
                                List<string> sTemp = new List<string>();
                                // The foreach casts each selected item to ListBoxItem, so every
                                // item in the list must be of that type; its ItemValue is what
                                // gets written.
                                foreach (ListBoxItem item in lb.SelectedItems)
                                {
                                    sTemp.Add(item.ItemValue);
                                }

                                // Sets the field's selection to the collected values; when nothing
                                // is selected, the array passed is empty.
                                _stamper.AcroFields.SetListSelection(fieldName, sTemp.ToArray());
                                sTemp.Clear();
                            }
                        }

                        // The stamper has to be closed before the stream is read, because
                        // PdfStamper finishes writing the output document on Close.
                        if (_stamper != null)
                        {
                            Thread.Sleep(500);
                            _stamper.Close();
                        }

                        if (_reader != null)
                        {
                            _reader.Close();
                        }

                        // MemoryStream.ToArray still returns the data if closing the stamper also
                        // closed the stream. The file receives the full output: the existing bytes
                        // plus the appended update.
                        File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
                        // The flag is cleared only after a successful write, so a failure at any
                        // earlier step leaves the list values marked as unsaved.
                        _listBoxDirty = false;
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                // Any failure while reading the tags, setting the fields or writing the file ends
                // up here, and the method then falls through to return false.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exp.Message,
                                "ixsaLia Forms Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on every exit, including the early returns inside the using block, so the
                // reader opened above is closed even when stamping fails.
                if (_stamper != null)
                {
                    _stamper.Close();
                }
                if (_reader != null)
                {
                    _reader.Close();
                }
            }

            return false;
        }
        #endregion

        #region "Combo Box Saving"
        /// <summary>
        /// This function saves all the Combo Box values
        /// </summary>
        /// <returns></returns>
        private bool SaveAllComboBoxValues()
        {
            // Follows the same flow as SaveAllListBoxValues, but for the combo control type: each
            // combo's current Text is written as its field's value, and _comboBoxDirty is cleared
            // once the file has been rewritten.
            try
            {
                // An empty canvas means there is nothing to save, and true is returned.
                if (_innerpic.Controls.Count > 0)
                {
                    _reader = null;

                    if (this._secureWithOpenPwd)
                    {
                        _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                    }
                    else
                    {
                        _reader = new PdfReader(_pdfFile);
                    }

                    _memoryStream = null;
                    using (_memoryStream = new MemoryStream())
                    {
                        _stamper = null;
                        try
                        {
                            _stamper = new PdfStamper(_reader, _memoryStream, '\0', true);
                        }
                        catch (iTextSharp.text.DocumentException dex)
                        {
                            // Both construction failures are reported and return false before
                            // anything is written; the finally block still closes the reader.
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.",
                                                "ixsaLia Forms Designer",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                            return false;
                        }
                        catch (Exception exp)
                        {
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exp.Message,
                                                "ixsaLia Forms Designer",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                            return false;
                        }

                        for (int i = 0; i < _innerpic.Controls.Count; i++)
                        {
                            // Controls of any other type are skipped; the field name again comes
                            // from the text after the last semicolon of the Tag.
                            if (_innerpic.Controls[i] is ixsaLiaCombo)
                            {
                                var cmb = (ixsaLiaCombo)_innerpic.Controls[i];
                                string fieldName = cmb.Tag.ToString().Substring(cmb.Tag.ToString().LastIndexOf(";") + 1);

                                _stamper.AcroFields.SetField(fieldName, cmb.Text);
                            }
                        }

                        // As in the list-box save, Close must come before reading the stream,
                        // because Close finishes the output.
                        if (_stamper != null)
                        {
                            Thread.Sleep(500);
                            _stamper.Close();
                        }

                        if (_reader != null)
                        {
                            _reader.Close();
                        }

                        File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
                        // Cleared only after the write, so a failure keeps the combo edits flagged
                        // as unsaved.
                        _comboBoxDirty = false;
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exp.Message,
                                "ixsaLia Forms Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (_stamper != null)
                {
                    _stamper.Close();
                }
                if (_reader != null)
                {
                    _reader.Close();
                }
            }

            return false;
        }
        #endregion

        #region "Save All Form fields"
        /// <summary>
        /// This function saves all the form fields
        /// </summary>
        /// <returns></returns>
        private bool SaveAllFormFields()
        {           

            return false;
        }
        #endregion

        #endregion

        #region "Form Fields Rectangle and Movement"
        /// <summary>
        /// This function converts the string values to Rectangle points
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        private System.Drawing.Rectangle ConvertStringToRectangle(string rect)
        {
            // Parses the Bounds text stored in a control's Tag back into a rectangle.
            // Rectangle.ToString gives text such as '{X=10,Y=20,Width=100,Height=30}'; the commas
            // become spaces, and the regex takes the first four digit runs in order, here 10, 20,
            // 100 and 30, as X, Y, Width and Height.
            var obj = new System.Drawing.RectangleConverter();
            rect = rect.Replace(",", " ");
            string pts = obj.ConvertToString(rect);
            // A minus sign counts as a non-digit and is skipped, so the parsed values are never
            // negative. Text with fewer than four digit runs leaves the groups empty, and
            // int.Parse then throws a FormatException.
            var match = System.Text.RegularExpressions.Regex.Match(pts, @"\D*(\d+)\D*(\d+)\D*(\d+)\D*(\d+)");
            return new System.Drawing.Rectangle(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value), int.Parse(match.Groups[4].Value));
        }
        /// <summary>
        /// This function saves the form fields rectangle
        /// </summary>
        private void SaveFormFieldRectangles()
        {
            // Any reader or stamper still held in the shared fields is closed and cleared first,
            // because this method puts fresh ones for the current file into both fields.
            if (_reader != null)
            {
                _reader.Close();
                _reader = null;
            }
            if (_stamper != null)
            {
                _stamper.Close();
                _stamper = null;
            }
            // Nothing is saved unless the pick box reports a move. Exceptions are not caught here;
            // they reach the caller with IsControlMoved still set.
            if (_pickBox.IsControlMoved == true)
            {
                // _dirty is set before any work starts, so it stays set even if the save below
                // fails.
                _dirty = true;

                float fieldLLX = 0.0f;
                float fieldLLY = 0.0f;
                float fieldURX = 0.0f;
                float fieldURY = 0.0f;

                iTextSharp.text.Rectangle fieldRect = null;
                bool isSigned = false;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    if (_secureWithOpenPwd)
                    {
                        _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                    }
                    else
                    {
                        _reader = new PdfReader(_pdfFile);
                    }

                    // GetSignatureNames lists the signature fields that hold a signature, so only
                    // a document that is already signed counts as signed here.
                    if (_reader.AcroFields.GetSignatureNames().Count > 0)
                    {
                        isSigned = true;
                    }
                    else
                    {
                        isSigned = false;
                    }

                    System.Drawing.Rectangle ri = new System.Drawing.Rectangle();
                    // isSigned is passed as the append flag. A signed document gets an incremental
                    // update after its signed bytes, while an unsigned one is written out in full.
                    _stamper = new PdfStamper(_reader, memoryStream, '\0', isSigned);
                    AcroFields formFields = _stamper.AcroFields;
                    bool isFilled = false;

                    // Page 1 is only a starting value; each matching branch overwrites it from the
                    // Tag before it is used.
                    int ctrlPageNo = 1;

                    // Each branch reads the Tag slots for its control type and asks SetRectangle
                    // for a new PDF rectangle. The first matching type wins, so the branch order
                    // decides how a control of a derived type is read.
                    for (int i = 0; i < _innerpic.Controls.Count; i++)
                    {
                        #region "Finding all the control rectangle points and convert them into PDF rectangle points"
                        if (_innerpic.Controls[i] is TextBox)
                        {
                            var fieldText = (TextBox)_innerpic.Controls[i];
                            string[] tNameList = fieldText.Tag.ToString().Split(';');

                            // The slots follow the layout UpdateControlTags writes for a TextBox:
                            // 3 left, 4 bottom, 5 right, 6 top, 7 page, 8 Bounds. So fieldURY
                            // holds the bottom and fieldLLY the top, and fieldLLY - fieldURY below
                            // is the height: a top of 700 and a bottom of 680 give 20.
                            fieldLLX = float.Parse(tNameList[3].ToString());
                            fieldURY = float.Parse(tNameList[4].ToString());
                            fieldURX = float.Parse(tNameList[5].ToString());
                            fieldLLY = float.Parse(tNameList[6].ToString());

                            ctrlPageNo = int.Parse(tNameList[7]);
                            ri = ConvertStringToRectangle(tNameList[8]);
                            fieldRect = SetRectangle(_innerpic.Controls[i], ri,
                                                                fieldURX - fieldLLX,
                                                                fieldLLY - fieldURY,
                                                                ctrlPageNo, 2, 2, 2, 2);
                            isFilled = true;
                        }
                        else if (_innerpic.Controls[i] is MyRadioButton)
                        {
                            var fieldRadio = (RadioButton)_innerpic.Controls[i];
                            string[] tNameList2 = fieldRadio.Tag.ToString().Split(';');

                            // Radio buttons keep the rectangle in slots 5 to 8 (left, bottom,
                            // right, top), the page in slot 9 and the Bounds in slot 10; the
                            // height is again fieldLLY - fieldURY.
                            fieldLLX = float.Parse(tNameList2[5].ToString());
                            fieldURY = float.Parse(tNameList2[6].ToString());
                            fieldURX = float.Parse(tNameList2[7].ToString());
                            fieldLLY = float.Parse(tNameList2[8].ToString());

                            ctrlPageNo = int.Parse(tNameList2[9]);
                            ri = ConvertStringToRectangle(tNameList2[10]);
                            fieldRect = SetRectangle(_innerpic.Controls[i], ri,
                                                                fieldURX - fieldLLX,
                                                                fieldLLY - fieldURY,
                                                                ctrlPageNo, 2, 1, 1, 2);
                            isFilled = true;
                        }
                        else if (_innerpic.Controls[i] is MyCheckBox)
                        {
                            var fieldChk = (CheckBox)_innerpic.Controls[i];
                            string[] tNameList3 = fieldChk.Tag.ToString().Split(';');

                            // Check boxes keep left, bottom, right and top in slots 4 to 7,
                            // matching the variable names, so the height is fieldURY - fieldLLY;
                            // the page is slot 8 and the Bounds slot 9.
                            fieldLLX = float.Parse(tNameList3[4].ToString());
                            fieldLLY = float.Parse(tNameList3[5].ToString());
                            fieldURX = float.Parse(tNameList3[6].ToString());
                            fieldURY = float.Parse(tNameList3[7].ToString());

                            ctrlPageNo = int.Parse(tNameList3[8]);
                            ri = ConvertStringToRectangle(tNameList3[9]);
                            fieldRect = SetRectangle(_innerpic.Controls[i], ri,
                                                                fieldURX - fieldLLX,
                                                                fieldURY - fieldLLY,
                                                                ctrlPageNo, 2, 2, 2, 2);
                            isFilled = true;
                        }
                        else if (_innerpic.Controls[i] is ListBox)
                        {
                            var fieldListBox = (ListBox)_innerpic.Controls[i];
                            string[] tNameList4 = fieldListBox.Tag.ToString().Split(';');

                            // List boxes and the combo control share one layout: slots 3 to 6 hold
                            // left, bottom, right and top, slot 7 the page and slot 8 the Bounds.
                            // The list box takes a larger bottom inset of 4 pixels.
                            fieldLLX = float.Parse(tNameList4[3].ToString());
                            fieldLLY = float.Parse(tNameList4[4].ToString());
                            fieldURX = float.Parse(tNameList4[5].ToString());
                            fieldURY = float.Parse(tNameList4[6].ToString());

                            ctrlPageNo = int.Parse(tNameList4[7]);
                            ri = ConvertStringToRectangle(tNameList4[8]);
                            fieldRect = SetRectangle(_innerpic.Controls[i], ri,
                                                                fieldURX - fieldLLX,
                                                                fieldURY - fieldLLY,
                                                                ctrlPageNo, 4, 2, 2, 2);
                            isFilled = true;
                        }
                        else if (_innerpic.Controls[i] is ixsaLiaCombo)
                        {
                            var fieldCmb = (ixsaLiaCombo)_innerpic.Controls[i];
                            string[] tNameList5 = fieldCmb.Tag.ToString().Split(';');

                            fieldLLX = float.Parse(tNameList5[3].ToString());
                            fieldLLY = float.Parse(tNameList5[4].ToString());
                            fieldURX = float.Parse(tNameList5[5].ToString());
                            fieldURY = float.Parse(tNameList5[6].ToString());

                            ctrlPageNo = int.Parse(tNameList5[7]);
                            ri = ConvertStringToRectangle(tNameList5[8]);
                            fieldRect = SetRectangle(_innerpic.Controls[i], ri,
                                                                fieldURX - fieldLLX,
                                                                fieldURY - fieldLLY,
                                                                ctrlPageNo, 2, 2, 2, 2);
                            isFilled = true;
                        }
                        else if (_innerpic.Controls[i] is PictureBox)
                        {
                            var fieldPic = (PictureBox)_innerpic.Controls[i];
                            string[] tNameList6 = fieldPic.Tag.ToString().Split(';');
                            // Picture boxes use a shorter Tag: slots 1 to 4 hold the rectangle,
                            // slot 5 the page and slot 6 the Bounds. Insets of -1 widen the
                            // converted area by one pixel at the top, left and right instead of
                            // shrinking it.
                            fieldLLX = float.Parse(tNameList6[1]);
                            fieldLLY = float.Parse(tNameList6[2]);
                            fieldURX = float.Parse(tNameList6[3].ToString());
                            fieldURY = float.Parse(tNameList6[4].ToString());

                            ctrlPageNo = int.Parse(tNameList6[5]);
                            ri = ConvertStringToRectangle(tNameList6[6]);
                            fieldRect = SetRectangle(_innerpic.Controls[i], ri,
                                                                fieldURX - fieldLLX,
                                                                fieldURY - fieldLLY,
                                                                ctrlPageNo, 0, -1, -1, -1);
                            isFilled = true;
                        }
                        else
                        {
                            // Controls of any other type have no field rectangle and are left
                            // alone.
                            isFilled = false;
                        }
                        #endregion

                        #region "Update form fields with the rectangle points"
                        // fieldRect is null when SetRectangle found no change from the stored
                        // Bounds or when CheckFormFieldsWHValues rejected the size, so those
                        // controls are not written.
                        if (isFilled && fieldRect != null)
                        {

                            hToolSave.Enabled = true;
                            mnuFileSave.Enabled = true;
                            SetControlsRectangle(_innerpic.Controls[i], formFields, fieldRect, ctrlPageNo);
                            // Both values are reset so that the next control cannot reuse this
                            // control's rectangle.
                            isFilled = false;
                            fieldRect = null;
                        }
                        #endregion
                    }

                    // The stamper closes before memoryStream is read, since Close finishes the
                    // output; the reader is closed after the stamper, which uses it while writing.
                    if (_stamper != null)
                    {
                        Thread.Sleep(500);
                        _stamper.Close();
                    }

                    if (_reader != null)
                    {
                        _reader.Close();
                    }

                    // The whole file is replaced, and the move flag is cleared afterwards, so a
                    // later call saves nothing until another move happens.
                    File.WriteAllBytes(_pdfFile, memoryStream.ToArray());
                    _pickBox.IsControlMoved = false;
                }

            }
        }
        /// <summary>
        /// This function checks the form fields wdith and height
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="ctrlRect"></param>
        /// <param name="oldRect"></param>
        /// <returns></returns>
        private iTextSharp.text.Rectangle CheckFormFieldsWHValues(Control ctrl, iTextSharp.text.Rectangle ctrlRect, System.Drawing.Rectangle oldRect)
        {
            // Returns the rectangle when it meets its control type's size rule, in PDF points, and
            // null otherwise. SetRectangle passes that null on, so SaveFormFieldRectangles skips
            // the control and its field keeps its old Rect.
            if (ctrl is ListBox)
            {
                if (ctrlRect.Width >= 18 && ctrlRect.Height >= 18)
                {
                    return ctrlRect;
                }
            }
            else if (ctrl is PictureBox)
            {
                if (ctrlRect.Width >= 15 && ctrlRect.Height >= 15)
                {
                    return ctrlRect;
                }
            }
            else if (ctrl is ixsaLiaCombo)
            {
                // For the combo control, only the width has a minimum; the height has an upper
                // bound of 150 points, which matches the cap SetRectangle applies when the height
                // changes.
                if (ctrlRect.Width >= 12 && ctrlRect.Height <= 150)
                {
                    return ctrlRect;
                }
            }
            else
            {
                // Text boxes, radio buttons, check boxes and any other control need at least 12 by
                // 12 points: a rectangle 11.5 wide and 20 high is rejected.
                if (ctrlRect.Width >= 12 && ctrlRect.Height >= 12)
                {
                    return ctrlRect;
                }
            }
            return null;
        }
        /// <summary>
        /// This function sets the rectangle using rotation
        /// </summary>
        /// <param name="control"></param>
        /// <param name="oldRect"></param>
        /// <param name="pdfRectWidth"></param>
        /// <param name="pdfRectHeight"></param>
        /// <param name="pageNumber"></param>
        /// <param name="iBottomDiff"></param>
        /// <param name="iTopDiff"></param>
        /// <param name="iLeftDiff"></param>
        /// <param name="iRightDiff"></param>
        /// <returns></returns>
        private iTextSharp.text.Rectangle SetRectangle(Control control, System.Drawing.Rectangle oldRect,
            float pdfRectWidth, float pdfRectHeight,
            int pageNumber, int iBottomDiff, int iTopDiff, int iLeftDiff, int iRightDiff)
        {
            // Returns null when the control's current Bounds equal oldRect, the Bounds stored in
            // its Tag, meaning it was neither moved nor resized. Otherwise it returns the new
            // rectangle in PDF points, or null if that rectangle is too small.
            iTextSharp.text.Rectangle dro = null;
            float pdfLeftX = 0.0f;
            // iBottomDiff, iTopDiff, iLeftDiff and iRightDiff are how far the control reaches past
            // the field on each side; they are taken off before the conversion.
            float pdfLeftY = 0.0f;
            float pdfRightX = 0.0f;
            float pdfRightY = 0.0f;
            System.Drawing.Rectangle ri = control.Bounds;

            if (oldRect != ri)
            {
                float actualPageHt = 0.0f;
                // Pixels become points by multiplying by 72 and dividing by _imageDPI. Screen y
                // grows downward, so the pixel bottom, less its inset, gives the PDF lower edge:
                // with ri.Bottom 302, inset 2 and _imageDPI 144, tops is 300 * 72 / 144 = 150.
                var tops = (ri.Bottom - iBottomDiff) * 72 / _imageDPI;
                var bottoms = (ri.Top + iTopDiff) * 72 / _imageDPI;
                var lefts = (ri.Left + iLeftDiff) * 72 / _imageDPI;
                var rights = (ri.Right - iRightDiff) * 72 / _imageDPI;

                // The height comes from the rotated page box, so the flip from screen y to PDF y
                // matches the page as rotated. A 792-point page with tops 150 puts the lower edge
                // at 792 - 150 = 642.
                actualPageHt = _reader.GetPageSizeWithRotation(pageNumber).Top - _reader.GetPageSizeWithRotation(pageNumber).Bottom;
                var pageRight = _reader.GetPageSizeWithRotation(pageNumber).Right;
                var pageLeft = _reader.GetPageSizeWithRotation(pageNumber).Left;

                // On a pure move the width is unchanged, so the right edge is the new left plus
                // the stored PDF width, which keeps the field's exact point width instead of
                // recomputing it from pixels. After a resize, the converted right pixel edge is
                // used.
                if (oldRect.Width == ri.Width)
                {
                    pdfRightX = lefts + pdfRectWidth;
                }
                else
                {
                    pdfRightX = rights;
                }


                // An unchanged height likewise keeps the stored PDF height above the new lower
                // edge: a lower edge of 642 and a height of 20 give an upper edge of 662.
                if (oldRect.Height == ri.Height)
                {
                    pdfRightY = (actualPageHt - tops) + pdfRectHeight;
                }
                else
                {
                    // A resized combo is capped at 150 points high: a lower edge of 600 and a
                    // converted upper edge of 780 give 180, so 30 is taken off and the upper edge
                    // becomes 750.
                    if (control is ixsaLiaCombo)
                    {
                        pdfRightY = (actualPageHt - bottoms);
                        if ((pdfRightY - (actualPageHt - tops)) > 150)
                        {
                            var ht = (pdfRightY - (actualPageHt - tops)) - 150;
                            pdfRightY -= ht;
                        }
                    }
                    else
                        pdfRightY = (actualPageHt - bottoms);
                }

                // Built as lower-left x, lower-left y, upper-right x and upper-right y in PDF
                // points; the crop and rotation adjustments are made later, in
                // SetControlsRectangle.
                dro = new iTextSharp.text.Rectangle(lefts, actualPageHt - tops, pdfRightX, pdfRightY);

                // A rectangle below the minimum size comes back as null, which the caller treats
                // like an unmoved control.
                dro = CheckFormFieldsWHValues(control, dro, oldRect);

                control = null;
            }

            return dro;
        }

        /// <summary>
        /// This function sets the control rectangle values to the form fields
        /// </summary>
        /// <param name="control"></param>
        /// <param name="ac"></param>
        /// <param name="ctrlRect"></param>
        /// <param name="controlPageNo"></param>
        private void SetControlsRectangle(Control control, AcroFields ac, iTextSharp.text.Rectangle ctrlRect, int controlPageNo)
        {
            // fldName stays empty and ptrIndex stays 0 when the control matches none of the types
            // below.
            string fldName = string.Empty;
            int ptrIndex = 0;
            // Called before any geometry is computed; the rotation branches below read
            // _pageRotation, _pageRect, _ActualPageHeight, _CropTop and _cropLeft.
            GetCropValuesWithRotation();
            if (control is TextBox)
            {
                TextBox fText = (TextBox)control;
                string[] tNameList = fText.Tag.ToString().Split(';');
                // For each control type, the Tag supplies the field name and ptrIndex, the index
                // of this control's widget among the field's kids; TextBox keeps them in slots 11
                // and 9.
                fldName = tNameList[11];

                float FieldsLLX = float.Parse(tNameList[3].ToString());
                float FieldsLLY = float.Parse(tNameList[4].ToString());
                float FieldsURX = float.Parse(tNameList[5].ToString());
                float FieldsURY = float.Parse(tNameList[6].ToString());

                ptrIndex = int.Parse(tNameList[9]);
            }
            else if (control is MyRadioButton)
            {
                MyRadioButton fRadio = (MyRadioButton)control;
                string[] tNameList2 = fRadio.Tag.ToString().Split(';');
                // Radio buttons keep the field name in slot 13 and the widget index in slot 11,
                // since a PDF radio group is one field with one widget per button.
                fldName = tNameList2[13];

                float lBound = float.Parse(tNameList2[5].ToString());
                float tBound = float.Parse(tNameList2[6].ToString());
                float rBound = float.Parse(tNameList2[7].ToString());
                float bBound = float.Parse(tNameList2[8].ToString());

                ptrIndex = int.Parse(tNameList2[11]);
            }
            else if (control is MyCheckBox)
            {
                MyCheckBox fChk = (MyCheckBox)control;
                string[] tNameList3 = fChk.Tag.ToString().Split(';');
                // Check boxes keep the field name in slot 11 and the widget index in slot 10.
                fldName = tNameList3[11];

                float FieldsLLX = float.Parse(tNameList3[4].ToString());
                float FieldsLLY = float.Parse(tNameList3[5].ToString());
                float FieldsURX = float.Parse(tNameList3[6].ToString());
                float FieldsURY = float.Parse(tNameList3[7].ToString());

                ptrIndex = int.Parse(tNameList3[10]);
            }
            else if (control is ListBox)
            {
                ListBox fListBox = (ListBox)control;
                string[] tNameList4 = fListBox.Tag.ToString().Split(';');
                // List boxes, like the combo control below, keep the field name in slot 10 and the
                // widget index in slot 9.
                fldName = tNameList4[10];

                float FieldsLLX = float.Parse(tNameList4[3].ToString());
                float FieldsLLY = float.Parse(tNameList4[4].ToString());
                float FieldsURX = float.Parse(tNameList4[5].ToString());
                float FieldsURY = float.Parse(tNameList4[6].ToString());

                ptrIndex = int.Parse(tNameList4[9]);
            }
            else if (control is ixsaLiaCombo)
            {
                ixsaLiaCombo fCmb = (ixsaLiaCombo)control;
                string[] tNameList5 = fCmb.Tag.ToString().Split(';');
                fldName = tNameList5[10];

                float FieldsLLX = float.Parse(tNameList5[3].ToString());
                float FieldsLLY = float.Parse(tNameList5[4].ToString());
                float FieldsURX = float.Parse(tNameList5[5].ToString());
                float FieldsURY = float.Parse(tNameList5[6].ToString());

                ptrIndex = int.Parse(tNameList5[9]);
            }
            else if (control is PictureBox)
            {
                PictureBox fPic = (PictureBox)control;
                string[] tNameList6 = fPic.Tag.ToString().Split(';');
                // Picture boxes keep the field name in slot 8 and the widget index in slot 7.
                fldName = tNameList6[8];

                var fldLoc0X = float.Parse(tNameList6[1]);
                var fldLoc0Y = float.Parse(tNameList6[2]);
                float FieldsURX = float.Parse(tNameList6[3].ToString());
                float FieldsURY = float.Parse(tNameList6[4].ToString());

                ptrIndex = int.Parse(tNameList6[7]);
            }
            // GetFieldPositions gives one entry per widget of the field, each with its page. Only
            // entries on controlPageNo are processed, and none are when the name matches no field
            // and the result is null.
            FieldPositionList itemLoc = ac.GetFieldPositions(fldName);
            if (itemLoc != null && itemLoc.Count > 0)
            {
                for (int i = 0; i < itemLoc.Count; i++)
                {
                    if (controlPageNo == itemLoc[i].page)
                    {
                        var item = ac.GetFieldItem(fldName);
                        if (item != null)
                        {
                            PdfDictionary valWidget = null;
                            PdfDictionary valField = null;
                            PdfArray kids = null;

                            // When the field has several widgets, GetValue(i) returns the merged
                            // dictionary for widget i; when it has one, GetWidget(i) returns the
                            // widget itself.
                            if (itemLoc.Count > 1)
                            {
                                valWidget = item.GetValue(i);
                            }
                            else
                            {
                                valWidget = item.GetWidget(i);
                            }
                            if (valWidget != null)
                            {
                                float[] newPts = new float[4];

                                // If this dictionary has a Kids array, only the kid at ptrIndex is
                                // moved; otherwise the field's first widget is changed directly.
                                kids = valWidget.GetAsArray(PdfName.KIDS);
                                var widParent = valWidget.GetAsDict(PdfName.PARENT);

                                if (kids != null)
                                {
                                    PdfArray vRect = null;

                                    #region "Kids and the field itself both rectangle should be changed. So moving here other wise the next one will not be moved back to original point"
                                    //Setting the Kids rectangle points
                                    for (int j = 0; j < kids.Size; j++)
                                    {
                                        valField = kids.GetAsDict(j);
                                        vRect = valField.GetAsArray(PdfName.RECT);
                                        var q = vRect[0];
                                        var v1 = float.Parse(vRect[0].ToString());
                                        var v2 = float.Parse(vRect[1].ToString());
                                        var v3 = float.Parse(vRect[2].ToString());
                                        var v4 = float.Parse(vRect[3].ToString());
                                        // Kids at other indexes keep their Rect.
                                        if (ptrIndex == j)
                                        {
                                            // Bit 8 of the annotation flags F is the Locked flag.
                                            // A locked kid keeps its place and the loop stops.
                                            var _f = valField.GetAsNumber(PdfName.F);
                                            if (_f != null && (_f.IntValue & PdfFormField.FLAGS_LOCKED) == PdfFormField.FLAGS_LOCKED)
                                            {
                                                break;
                                            }
                                            hToolSave.Enabled = true;
                                            mnuFileSave.Enabled = true;
                                            var oldrect = valField.GetAsArray(PdfName.RECT);
                                            // Rect is removed from the dictionary fetched above,
                                            // and the new Rect is put on the kid at ptrIndex.
                                            valWidget.Remove(PdfName.RECT);

                                            // Each rotation maps the unrotated point rectangle
                                            // back onto the page, adding _cropLeft and correcting
                                            // by _ActualPageHeight - _CropTop to account for the
                                            // crop. At 90 degrees x and y trade places: x comes
                                            // from _pageRect.Top less the rectangle's y values,
                                            // and y comes from its left and right.
                                            if (_pageRotation == 90)
                                            {
                                                newPts[0] = _pageRect.Top + (_ActualPageHeight - _CropTop) - ctrlRect.Bottom;
                                                newPts[1] = ctrlRect.Left + _cropLeft;
                                                newPts[2] = _pageRect.Top + (_ActualPageHeight - _CropTop) - ctrlRect.Top;
                                                newPts[3] = ctrlRect.Right + _cropLeft;
                                            }
                                            else if (_pageRotation == 180)
                                            {
                                                // At 180 degrees x is mirrored against
                                                // _pageRect.Right: with Right 612, Left 100 and
                                                // _cropLeft 0, newPts[0] is 512. y uses the same
                                                // top-based flip as at 90 degrees.
                                                newPts[0] = _pageRect.Right - (ctrlRect.Left + _cropLeft);
                                                newPts[1] = _pageRect.Top + (_ActualPageHeight - _CropTop) - ctrlRect.Bottom;
                                                newPts[2] = _pageRect.Right - (ctrlRect.Right + _cropLeft);
                                                newPts[3] = _pageRect.Top + (_ActualPageHeight - _CropTop) - ctrlRect.Top;
                                            }
                                            else if (_pageRotation == 270)
                                            {
                                                // At 270 degrees x comes from the rectangle's y
                                                // values less the crop offset, and y is mirrored
                                                // against _pageRect.Right.
                                                newPts[0] = ctrlRect.Bottom - (_ActualPageHeight - _CropTop);
                                                newPts[1] = _pageRect.Right - (ctrlRect.Left + _cropLeft);
                                                newPts[2] = ctrlRect.Top - (_ActualPageHeight - _CropTop);
                                                newPts[3] = _pageRect.Right - (ctrlRect.Right + _cropLeft);
                                            }
                                            else // 0 deg
                                            {
                                                // With no rotation only the crop offsets apply:
                                                // _cropLeft 10, Left 100, _ActualPageHeight 792 and
                                                // _CropTop 742 give an x of 110 and a y equal to the
                                                // bottom minus 50.
                                                newPts[0] = ctrlRect.Left + _cropLeft;
                                                newPts[1] = ctrlRect.Bottom - (_ActualPageHeight - _CropTop);
                                                newPts[2] = ctrlRect.Right + _cropLeft;
                                                newPts[3] = ctrlRect.Top - (_ActualPageHeight - _CropTop);
                                            }

                                            // At 180 and 270 degrees the mirrored values come out
                                            // in reverse order, so the first x is the larger one;
                                            // PDF accepts a Rect given by any two opposite
                                            // corners.
                                            var myRect = new PdfArray(newPts);
                                            valField.Put(PdfName.RECT, myRect);

                                            //Updating the Controls tags
                                            UpdateControlTags(control, ctrlRect);
                                            // The Tag now holds the new rectangle and the current
                                            // Bounds, so SetRectangle treats the control as
                                            // unmoved until it is dragged again. break ends only
                                            // the kids loop; the loop over positions goes on.
                                            break;
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    {
                                        // Without Kids, the field's first widget is rewritten
                                        // whichever position index matched; a locked widget keeps
                                        // its Rect.
                                        valWidget = item.GetWidget(0);
                                        var _f = valWidget.GetAsNumber(PdfName.F);
                                        if (_f == null || (_f.IntValue & PdfFormField.FLAGS_LOCKED) != PdfFormField.FLAGS_LOCKED)
                                        {
                                            // Uses the same transform as the Kids branch, but the
                                            // Rect is replaced on the widget itself, and the Tag
                                            // is refreshed afterwards.
                                            valWidget.Remove(PdfName.RECT);

                                            if (_pageRotation == 90)
                                            {
                                                newPts[0] = _pageRect.Top + (_ActualPageHeight - _CropTop) - ctrlRect.Bottom;
                                                newPts[1] = ctrlRect.Left + _cropLeft;
                                                newPts[2] = _pageRect.Top + (_ActualPageHeight - _CropTop) - ctrlRect.Top;
                                                newPts[3] = ctrlRect.Right + _cropLeft;
                                            }
                                            else if (_pageRotation == 180)
                                            {
                                                newPts[0] = _pageRect.Right - (ctrlRect.Left + _cropLeft);
                                                newPts[1] = _pageRect.Top + (_ActualPageHeight - _CropTop) - ctrlRect.Bottom;
                                                newPts[2] = _pageRect.Right - (ctrlRect.Right + _cropLeft);
                                                newPts[3] = _pageRect.Top + (_ActualPageHeight - _CropTop) - ctrlRect.Top;
                                            }
                                            else if (_pageRotation == 270)
                                            {
                                                newPts[0] = ctrlRect.Bottom - (_ActualPageHeight - _CropTop);
                                                newPts[1] = _pageRect.Right - (ctrlRect.Left + _cropLeft);
                                                newPts[2] = ctrlRect.Top - (_ActualPageHeight - _CropTop);
                                                newPts[3] = _pageRect.Right - (ctrlRect.Right + _cropLeft);
                                            }
                                            else
                                            {
                                                newPts[0] = ctrlRect.Left + _cropLeft;
                                                newPts[1] = ctrlRect.Bottom - (_ActualPageHeight - _CropTop);
                                                newPts[2] = ctrlRect.Right + _cropLeft;
                                                newPts[3] = ctrlRect.Top - (_ActualPageHeight - _CropTop);
                                            }

                                            var myRect = new PdfArray(newPts);
                                            valWidget.Put(PdfName.RECT, myRect);

                                            //Updating the Controls tags
                                            UpdateControlTags(control, ctrlRect);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This control updates the control tags
        /// </summary>
        /// <param name="control"></param>
        /// <param name="ctrlRect"></param>
        private void UpdateControlTags(Control control, iTextSharp.text.Rectangle ctrlRect)
        {
            // Rebuilds the Tag with the new PDF left, bottom, right and top and the control's
            // current Bounds in their slots, copying the other slots. Numbers are written in the
            // current culture, as the float.Parse calls that read them back expect. Bounds text
            // holds commas but no semicolon, so the slot count is unchanged.
            if (control is TextBox)
            {
                string[] tNameList = control.Tag.ToString().Split(';');
                // TextBox Tags are rebuilt with twelve slots, 0 to 11; any slot after 11 is
                // dropped.
                control.Tag = tNameList[0] + ";" + tNameList[1] + ";" + tNameList[2] + ";" +
                                  ctrlRect.Left + ";" + ctrlRect.Bottom + ";" + ctrlRect.Right + ";" + ctrlRect.Top +
                                    ";" + tNameList[7] + ";" + control.Bounds + ";" + tNameList[9] + ";" + tNameList[10] + ";" + tNameList[11];
            }
            else if (control is RadioButton)
            {
                // Radio buttons get fourteen slots: the rectangle in 5 to 8, the page in 9, the
                // Bounds in 10, the widget index in 11 and the name in 13.
                string[] tNameList2 = control.Tag.ToString().Split(';');
                control.Tag = tNameList2[0] + ";" + tNameList2[1] + ";" + tNameList2[2] + ";" + tNameList2[3] + ";" + tNameList2[4] + ";" +
                    ctrlRect.Left + ";" + ctrlRect.Bottom + ";" + ctrlRect.Right + ";" + ctrlRect.Top + ";" +
                    tNameList2[9] + ";" + control.Bounds + ";" + tNameList2[11] + ";" + tNameList2[12] + ";" + tNameList2[13];
            }
            else if (control is CheckBox)
            {
                // Check boxes get twelve slots: the rectangle in 4 to 7, the page in 8, the Bounds
                // in 9, the widget index in 10 and the name in 11.
                string[] tNameList3 = control.Tag.ToString().Split(';');
                control.Tag = tNameList3[0] + ";" + tNameList3[1] + ";" + tNameList3[2] + ";" + tNameList3[3] + ";" +
                              ctrlRect.Left + ";" + ctrlRect.Bottom + ";" + ctrlRect.Right + ";" +
							ctrlRect.Top + ";" + tNameList3[8] + ";" + control.Bounds + ";" + tNameList3[10] + ";" + tNameList3[11];
            }
            else if (control is ListBox)
            {
                // List boxes, like the combo control below, get eleven slots: the rectangle in 3
                // to 6, the page in 7, the Bounds in 8, the widget index in 9 and the name in 10.
                string[] tNameList4 = control.Tag.ToString().Split(';');
                control.Tag = tNameList4[0] + ";" + tNameList4[1] + ";" + tNameList4[2] + ";" +
                    ctrlRect.Left + ";" + ctrlRect.Bottom + ";" + ctrlRect.Right + ";" +
                    ctrlRect.Top + ";" + tNameList4[7] + ";" + control.Bounds + ";" + tNameList4[9] + ";" + tNameList4[10];
            }
            else if (control is ixsaLiaCombo)
            {
                string[] tNameList5 = control.Tag.ToString().Split(';');
                control.Tag = tNameList5[0] + ";" + tNameList5[1] + ";" + tNameList5[2] + ";" +
                    ctrlRect.Left + ";" + ctrlRect.Bottom + ";" + ctrlRect.Right + ";" +
                    ctrlRect.Top + ";" + tNameList5[7] + ";" + control.Bounds + ";" + tNameList5[9] + ";" + tNameList5[10];
            }
            else if (control is PictureBox)
            {
                string[] tNameList6 = control.Tag.ToString().Split(';');
                // Picture boxes get nine slots: the rectangle in 1 to 4, the page in 5, the Bounds
                // in 6, the widget index in 7 and the name in 8.
                control.Tag = tNameList6[0] + ";" + ctrlRect.Left + ";" + ctrlRect.Bottom + ";" +
                              ctrlRect.Right + ";" + ctrlRect.Top + ";" + tNameList6[5] + ";" + control.Bounds + ";" + tNameList6[7] + ";" + tNameList6[8];
            }
        }
        #endregion

        #region "Draw controls with white color till the movement ends"

        /// <summary>
        /// This function draws the rectangle for the controls
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void DrawRectForControls(int x, int y)
        {
            // Keeps the drag origin and sets the width and height from the current mouse point, so
            // dragging up or left gives a negative value: an origin of 50,40 and a mouse at 30,90
            // give width -20 and height 50.
            _mouseRect = new System.Drawing.Rectangle(_mouseRect.Left, _mouseRect.Top,
                    x - _mouseRect.Left, y - _mouseRect.Top);

            // The Paint handler is taken off before it is attached, so dragging adds no handlers.
            _innerpic.Paint -= new PaintEventHandler(innerpic_Paint);
            _innerpic.Paint += new PaintEventHandler(innerpic_Paint);
            // Refresh repaints _innerpic at once so the outline follows the mouse; Invalidate also
            // queues a repaint of the form.
            _innerpic.Refresh();
            Invalidate();
        }

        /// <summary>
        /// This function ends the drawing of all the controls
        /// </summary>
        private void EndControlsDrawing()
        {
            try
            {
                // A drag that ended left of or above its start cancels the operation: the default
                // cursor returns, innerpic_Paint2 is attached once and the canvas is redrawn, and
                // every tool flag is cleared so no field is created.
                if (_x2Pos < _x1Pos || _y2Pos < _y1Pos)
                {
                    _innerpic.Cursor = Cursors.Default;
                    _innerpic.Paint -= this.innerpic_Paint2;
                    _innerpic.Paint += this.innerpic_Paint2;
                    _innerpic.Refresh();

                    this._sign = false;
                    this._comments = false;
                    this._textBox = false;
                    this._checkBox = false;
                    this._radioButton = false;
                    this._listBox = false;
                    this._comboBox = false;
                }
                else
                {
                    // Moves and resizes are written to the file before any end step runs. Each
                    // tool flag below is checked on its own, so several end steps can run after
                    // one drag.
                    SaveFormFieldRectangles();

                    //if Sign field was present
                    if (_sign)
                    {
                        DrawBlankSignFieldOrLiveSigning();
                    }

                    //check text box flag
                    if (_textBox)
                    {
                        EndTextBoxDrawing();
                    }

                    //check checkbox flag
                    if (_checkBox)
                    {
                        EndCheckBoxDrawing();
                    }

                    //check radiobutton flag
                    if (_radioButton)
                    {
                        EndRadioButtonDrawing();
                    }

                    //check listbox flag
                    if (_listBox)
                    {
                        EndListBoxDrawing();
                    }

                    //check combobox flag
                    if (_comboBox)
                    {
                        EndComboBoxDrawing();
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions from the save or from any end step, including those
                // SaveFormFieldRectangles lets through, are shown here and not rethrown.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exp.Message,
                                "ixsaLia Forms Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Closes the reader and stamper held in the shared fields, whether the steps above
                // succeeded or failed.
                if (_stamper != null)
                {
                    _stamper.Close();
                }
                if (_reader != null)
                {
                    _reader.Close();
                }
            }
        }
        #endregion

    }
}
