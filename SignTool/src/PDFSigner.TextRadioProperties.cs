/*
 * Lets a designer view and change where an existing text field or radio button sits in the PDF
 * held by _reader and _stamper. Each method splits a semicolon-separated tag string into a field
 * name and a rectangle, reads the field's current settings from its widget dictionary (falling
 * back to the parent), and finds the widget position whose box contains that rectangle. It then
 * fills a property dialog with top-down coordinates adjusted for the crop box. When the dialog
 * returns OK for an unlocked field in a document with no signatures, and the position or size has
 * changed, it builds a new appearance with iTextSharp and writes it, with a new /Rect mapped for
 * page rotation, into the widget. Both methods close _stamper and _reader in their finally block,
 * so a caller must open them again before any further edit.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using iTextSharp.text.xml;
using iTextSharp.text;
using System.Security;
using System.Security.Permissions;
using ceTe.DynamicPDF.Rasterizer;
using log4net;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        #region Private methods

        /// <summary>
        /// This method shows the dialog for the textbox selection
        /// and updates the properties vlaues in the PDF
        /// </summary>
        /// <param name="acroFlds"></param>
        /// <param name="tagData"></param>
        /// 
        /// 
        private void ShowTextBoxProperties(AcroFields acroFlds, string tagData, iTextSharp.text.Rectangle pageRect)
        {
            // Any failure in here, such as a bad number in the tag, a missing array entry or a PDF
            // access error, ends in the catch's message box, and the finally block still runs.
            try
            {
                // The four font values start empty or zero and are filled by reference by
                // GetFontdataFromdictionary; whatever it leaves untouched reaches the dialog as
                // these defaults.
                string FtFontColor = string.Empty;
                int FtFontSize = 0;
                string FtFontStyle = string.Empty;
                string FtFontName = string.Empty;
                // FtMultiLine comes from the field flags, FtFldLocked from the tag, and
                // FtCommonFldFound only turns true when a widget position contains the tag's
                // rectangle; without that match no dialog is shown.
                bool FtMultiLine = false;
                bool FtFldLocked = false;
                bool FtCommonFldFound = false;
                // These hold the matched position's left, bottom, width and height as strings
                // produced by float.ToString under the current culture, and are parsed back later.
                string TxtPosn = string.Empty;
                string TxtBottom = string.Empty;
                string TxtWidht = string.Empty;
                string TxtHeight = string.Empty;
                // Set only after a match, from the reader's signature list; it decides whether the
                // dirty flag is cleared at the end.
                bool SignedDoc = false;
                //1.0.0.9-Start: Changes to make text field multi line..
                string TxtToolTip = string.Empty;
                // Filled from /DV and later used as the text of the rebuilt field's appearance.
                string TxtDefaultValue = string.Empty;
                //1.0.0.9-End: Changes to make text field multi line..

                string[] tagArr = tagData.Split(';');
                // Only the exact text "False" leaves the field unlocked; "false", "True" or any
                // other value locks it, which blocks the update step after the dialog.
                if (tagArr[2] == "False")
                    FtFldLocked = false;
                else
                    FtFldLocked = true;

                // tagData is a semicolon-separated list; this method reads index 2 (locked flag),
                // 3 to 6 (left, bottom, right, top), 9 (kid index), 10 (alignment) and 11 (field
                // name). A shorter list throws IndexOutOfRangeException, which the catch below
                // turns into an error message.
                string txtFldLeft = tagArr[3];
                string txtFldBottom = tagArr[4];
                string txtFldRight = tagArr[5];
                string txtFldTop = tagArr[6];
                // Convert.ToInt32 throws FormatException if this entry is not a whole number, and
                // the catch reports it.
                int FtAlignment = Convert.ToInt32(tagArr[10]);
                // kidIndex is only passed on to GetFontdataFromdictionary.
                int kidIndex = Convert.ToInt32(tagArr[9]);
                string fieldName = tagArr[11];
                // GetFieldItem gives null for a name the form does not hold; then nothing below
                // runs except the finally block.
                AcroFields.Item itemBasic = acroFlds.GetFieldItem(fieldName);
                // This position list is handed to the font reader; a second list for the same name
                // is fetched for the position search further down.
                FieldPositionList FldPosition = acroFlds.GetFieldPositions(fieldName);

                PdfArray arrayRect = null;
                if (itemBasic != null)
                {
                    // Widget 0 is the source for font, flags, tooltip and default value; the same
                    // variable is later reassigned inside the position loop.
                    PdfDictionary dicItmWdgt = itemBasic.GetWidget(0);
                    if (dicItmWdgt != null)
                    {
                        PdfDictionary PdfDicWdgtValue = itemBasic.GetValue(0);
                        // The false and kidIndex arguments steer how GetFontdataFromdictionary
                        // reads the font; its four ref parameters return color, size, style and
                        // name.
                        GetFontdataFromdictionary(ref FtFontColor, ref FtFontSize, ref FtFontStyle, ref FtFontName, FldPosition,
                                PdfDicWdgtValue, itemBasic, false, kidIndex);

                        //Check if Field is Multiline f
                        PdfNumber dicFieldFlags = dicItmWdgt.GetAsNumber(PdfName.FF);
                        // When the widget has no /Ff of its own, the parent field dictionary is
                        // checked, one level up only; if neither has it, multiline stays false.
                        if (dicFieldFlags == null)
                        {
                            PdfDictionary dicParentNode = dicItmWdgt.GetAsDict(PdfName.PARENT);
                            if (dicParentNode != null)
                            {
                                dicFieldFlags = dicParentNode.GetAsNumber(PdfName.FF);
                                if (dicFieldFlags != null)
                                {
                                    int FldFlags = dicFieldFlags.IntValue;
                                    // Ff is a bit set; for example Ff 4098 has the multiline bit
                                    // 4096 and the required bit 2, and 4098 & 4096 equals 4096, so
                                    // FtMultiLine becomes true.
                                    if ((FldFlags & PdfFormField.FF_MULTILINE) == PdfFormField.FF_MULTILINE)
                                        FtMultiLine = true;
                                }
                            }
                        }
                        else
                        {
                            // A widget that carries its own /Ff is used as it is; the parent is
                            // not consulted in this branch.
                            int FldFlags = dicFieldFlags.IntValue;
                            if ((FldFlags & PdfFormField.FF_MULTILINE) == PdfFormField.FF_MULTILINE)
                                FtMultiLine = true;
                        }
                        // Find the Tool Tip of the field
                        PdfString dicFieldTU = dicItmWdgt.GetAsString(PdfName.TU);
                        // /TU is looked up the same way, first on the widget and then on its
                        // parent, and ToUnicodeString decodes the PDF text string for display.
                        if (dicFieldTU == null)
                        {
                            PdfDictionary dicParentNode = dicItmWdgt.GetAsDict(PdfName.PARENT);
                            if (dicParentNode != null)
                            {
                                dicFieldTU = dicParentNode.GetAsString(PdfName.TU);
                                if (dicFieldTU != null)
                                    TxtToolTip = dicFieldTU.ToUnicodeString();
                            }

                        }
                        else
                            TxtToolTip = dicFieldTU.ToUnicodeString();

                        //Find the Default Value of the Field
                        PdfString dicFieldDV = dicItmWdgt.GetAsString(PdfName.DV);
                        // GetAsString returns null when /DV is missing or is not a string, so such
                        // a default leaves TxtDefaultValue empty.
                        if (dicFieldDV == null)
                        {
                            PdfDictionary dicParentNode = dicItmWdgt.GetAsDict(PdfName.PARENT);
                            if (dicParentNode != null)
                            {
                                dicFieldDV = dicParentNode.GetAsString(PdfName.DV);
                                if (dicFieldDV != null)
                                    TxtDefaultValue = dicFieldDV.ToUnicodeString();
                            }
                        }
                        else
                            TxtDefaultValue = dicFieldDV.ToUnicodeString();

                        // actualDict ends up holding the last /Kids entry looked at; after the
                        // loop it is non-null only if a kid was examined, and it decides whether
                        // the new appearance also goes into that kid.
                        PdfDictionary actualDict = null;
                        // One entry per widget placement of the field, each with a page rectangle;
                        // an empty list skips the search, so no dialog appears.
                        FieldPositionList Pos = acroFlds.GetFieldPositions(fieldName);
                        if (Pos.Count > 0)
                        {
                            for (int i = 0; i < Pos.Count; i++)
                            {
                                dicItmWdgt = null;
                                // With several placements the merged dictionary from GetValue(i)
                                // is read, with a single one the raw widget from GetWidget(i).
                                if (Pos.Count > 1)
                                    dicItmWdgt = itemBasic.GetValue(i);
                                else
                                    dicItmWdgt = itemBasic.GetWidget(i);

                                // A dictionary with no /Rect is treated as a parent whose /Kids
                                // are the real widgets.
                                arrayRect = dicItmWdgt.GetAsArray(PdfName.RECT);
                                if (arrayRect == null)
                                {
                                    PdfArray arrayKids = dicItmWdgt.GetAsArray(PdfName.KIDS);
                                    if (arrayKids != null)
                                    {
                                        // Kids are walked in order against the outer position
                                        // index i, which moves forward on every kid that does not
                                        // match.
                                        for (int kids = 0; kids < arrayKids.Size; kids++)
                                        {
                                            actualDict = null;
                                            actualDict = arrayKids.GetAsDict(kids);
                                            if (actualDict != null)
                                            {
                                                // Containment test: the tag's box must lie inside
                                                // the position's box after Convert.ToInt32, which
                                                // rounds to the nearest whole number, ties to even.
                                                // For example a tag left of 100.4 becomes 100 and
                                                // passes against a position left of 100.0.
                                                if ((Convert.ToInt32(float.Parse(txtFldLeft, _ixsaLiaCulture)) >= Convert.ToInt32(Pos[i].position.Left) &&
                                                        Convert.ToInt32(float.Parse(txtFldRight, _ixsaLiaCulture)) <= Convert.ToInt32(Pos[i].position.Right) &&
                                                        Convert.ToInt32(float.Parse(txtFldTop, _ixsaLiaCulture)) <= Convert.ToInt32(Pos[i].position.Top) &&
                                                        Convert.ToInt32(float.Parse(txtFldBottom, _ixsaLiaCulture)) >= Convert.ToInt32(Pos[i].position.Bottom)))
                                                {
                                                    TxtPosn = string.Empty;
                                                    TxtBottom = string.Empty;
                                                    TxtWidht = string.Empty;
                                                    TxtHeight = string.Empty;
                                                    TxtPosn = Pos[i].position.Left.ToString();
                                                    TxtBottom = Pos[i].position.Bottom.ToString();
                                                    TxtWidht = Pos[i].position.Width.ToString();
                                                    TxtHeight = Pos[i].position.Height.ToString();
                                                    FtCommonFldFound = true;
                                                    // This break only leaves the kid loop; the
                                                    // FtCommonFldFound check after the branch leaves the
                                                    // outer loop.
                                                    break;
                                                }
                                                // Moving i here pairs the next kid with the next
                                                // entry in Pos, so kid k of this parent is compared
                                                // with position i + k.
                                                i++;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Same containment test for a widget that carries its own
                                    // /Rect; on a match, the widget in dicItmWdgt is the one
                                    // updated later.
                                    if ((Convert.ToInt32(float.Parse(txtFldLeft, _ixsaLiaCulture)) >= Convert.ToInt32(Pos[i].position.Left) &&
                                                        Convert.ToInt32(float.Parse(txtFldRight, _ixsaLiaCulture)) <= Convert.ToInt32(Pos[i].position.Right) &&
                                                        Convert.ToInt32(float.Parse(txtFldTop, _ixsaLiaCulture)) <= Convert.ToInt32(Pos[i].position.Top) &&
                                                        Convert.ToInt32(float.Parse(txtFldBottom, _ixsaLiaCulture)) >= Convert.ToInt32(Pos[i].position.Bottom)))
                                    {
                                        TxtPosn = string.Empty;
                                        TxtBottom = string.Empty;
                                        TxtWidht = string.Empty;
                                        TxtHeight = string.Empty;
                                        TxtPosn = Pos[i].position.Left.ToString();
                                        TxtBottom = Pos[i].position.Bottom.ToString();
                                        TxtWidht = Pos[i].position.Width.ToString();
                                        TxtHeight = Pos[i].position.Height.ToString();
                                        FtCommonFldFound = true;
                                        break;
                                    }
                                }
                                // Stops the outer loop at the first match, so the earliest
                                // containing position wins.
                                if (FtCommonFldFound)
                                    break;
                            }
                        }


                      

                        #region "Fill Dialog value"
                        // Without a match the method shows nothing and only closes the stamper and
                        // reader in finally.
                        if (FtCommonFldFound)
                        {
                            frmTextFieldProp ddTxtProp = new frmTextFieldProp();
                            ddTxtProp.ShowProperties = true;
                            ddTxtProp.TxtFldName = fieldName;
                            ddTxtProp.TxtFldToolTip = TxtToolTip;//1.0.0.9-: Changes to make text field multi line..
                            ddTxtProp.TxtFldDefaultValue = TxtDefaultValue;//1.0.0.9-: Changes to make text field multi line..
                            ddTxtProp.Multiline = FtMultiLine;//1.0.0.9-: Changes to make text field multi line..

                            // X is shown relative to the crop box; for example a position left of
                            // 60 with _cropLeft 10 appears as 50.
                            ddTxtProp.FieldXPosition = ((float.Parse(TxtPosn, _ixsaLiaCulture)) - _cropLeft).ToString();
                            // Y is turned into a top-down distance; for example page height 792,
                            // bottom 100, height 20, _ActualPageHeight 792 and _CropTop 780 give
                            // 792 - 120 - 12 = 660.
                            ddTxtProp.FieldYPosition = ((pageRect.Height - (float.Parse(TxtBottom, _ixsaLiaCulture) + float.Parse(TxtHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop))).ToString();
                            // Width and height go to the dialog unrounded, while the change check
                            // below compares them after rounding.
                            ddTxtProp.FieldWidth = TxtWidht;
                            ddTxtProp.FieldHeight = TxtHeight;
                            ddTxtProp.PageWidth = pageRect.Width;
                            ddTxtProp.PageHeight = pageRect.Height;
                            ddTxtProp.FieldsLocked = FtFldLocked;
                            ddTxtProp.TxtFldFontColor = FtFontColor;
                            ddTxtProp.TxtFldFontStyle = FtFontStyle;
                            ddTxtProp.TxtFldFontSize = FtFontSize;
                            ddTxtProp.TxtFldFontName = FtFontName;
                            ddTxtProp.TxtFldAlignMent = FtAlignment;
                            ddTxtProp.DesignerMode = true;
                            // Any signature name in the form marks the document as signed; this
                            // value feeds the dialog and the dirty-flag reset at the end.
                            if (this._reader.AcroFields.GetSignatureNames().Count > 0)
                                SignedDoc = true;
                            else
                                SignedDoc = false;

                            //1.0.0.8-Changes made to show Font setting dialog //1.0.0.9 Start-Improvements
                            ddTxtProp.SignedDoc = SignedDoc;
                            if (_reader != null)
                            {
                                // Securedoc only says whether the reader reports encryption; it is
                                // left unset if _reader is null.
                                if (_reader.IsEncrypted())
                                {
                                    ddTxtProp.Securedoc = true;
                                }
                                else
                                {
                                    ddTxtProp.Securedoc = false;
                                }
                            }

                            ddTxtProp.AnyExceptExtractPage = _securedDoc;
                            //1.0.0.8-Changes made to show Font setting dialog //1.0.0.9 End-Improvements

                            DialogResult dlgResult = ddTxtProp.ShowDialog();
                            // The PDF is changed only when the user pressed OK, the tag did not
                            // lock the field and the form has no signatures; otherwise the dialog
                            // only displayed values.
                            if (dlgResult == DialogResult.OK && FtFldLocked == false && _reader.AcroFields.GetSignatureNames().Count == 0)
                            {
                                string oldFldXPosn,oldFldYPosn=string.Empty;

                                // The old values are rounded to whole points before they are
                                // compared with the dialog's strings, so sub-point noise alone
                                // does not cause a rewrite. This parse uses the current culture,
                                // while the Y parse on the next line uses _ixsaLiaCulture.
                                oldFldXPosn = Convert.ToString(Math.Round((double)(float.Parse(TxtPosn) - _cropLeft)));
                                // Math.Round without a mode rounds ties to even, so an old Y of
                                // 660.5 becomes "660".
                                oldFldYPosn = (Math.Round((double)(pageRect.Height - (float.Parse(TxtBottom,_ixsaLiaCulture) + float.Parse(TxtHeight,_ixsaLiaCulture)) - (_ActualPageHeight - _CropTop)))).ToString();

                                #region "Update Field Properties in PDF.."
                                // The comparison is between strings, so only the dialog's text
                                // matters; with the numbers above, a dialog still showing "50",
                                // "660", "100" and "20" leaves the PDF untouched.
                                if (oldFldXPosn != ddTxtProp.FieldXPosition || oldFldYPosn != ddTxtProp.FieldYPosition ||
                                  Math.Round((double)float.Parse(TxtWidht)).ToString() != ddTxtProp.FieldWidth || Math.Round((double)float.Parse(TxtHeight)).ToString() != ddTxtProp.FieldHeight)
                                {
                                    // This reverses the display mapping; with the sample values, X
                                    // 50 becomes 60, Y 660 becomes 672 and Y + height becomes 692
                                    // once the crop offsets are added back.
                                    float lowerLeftX = float.Parse(ddTxtProp.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                                    float lowerleftY = float.Parse(ddTxtProp.FieldYPosition, _ixsaLiaCulture) + (_ActualPageHeight - _CropTop);
                                    float upperRightX = float.Parse(ddTxtProp.FieldXPosition, _ixsaLiaCulture) + float.Parse(ddTxtProp.FieldWidth, _ixsaLiaCulture) + _cropLeft;
                                    float upperRightY = float.Parse(ddTxtProp.FieldYPosition, _ixsaLiaCulture) + float.Parse(ddTxtProp.FieldHeight, _ixsaLiaCulture) + (_ActualPageHeight - _CropTop);

                                    // With those numbers the rectangle is (60, 792 - 672 = 120,
                                    // 160, 792 - 692 = 100), so its first y is the field's top
                                    // edge and its second y is the bottom.
                                    iTextSharp.text.Rectangle textboxrect = new iTextSharp.text.Rectangle(lowerLeftX,     // LL x
                                        pageRect.Height - lowerleftY,    // LL y
                                        upperRightX,    // UR x
                                        pageRect.Height - upperRightY   // UR y
                                        );
                                    // The TextField only serves as an appearance builder; the
                                    // field object it creates is not added to the document here,
                                    // and only its /AP entry is kept.
                                    TextField text = new TextField(this._stamper.Writer, textboxrect, fieldName);
                                    text.Text = TxtDefaultValue;             //1.0.0.7-01: Text Field multiline,Rotation and Tooltip
                                    text.Rotation = this._pageRotation;      //1.0.0.7-01: Text Field multiline,Rotation and Tooltip 
                                    text.Text = TxtDefaultValue;              //1.0.0.7-01: Text Field multiline,Rotation and Tooltip
                                    // Of the dialog's font settings, only the size is carried into
                                    // the new appearance.
                                    text.FontSize = (float)ddTxtProp.TxtFldFontSize;
                                    // Setting MULTILINE turns on multiline again, so the new appearance
                                    // wraps text the same way as the original field.
                                    if (FtMultiLine == true)
                                        text.Options = TextField.MULTILINE;

                                    // GetTextField builds the field together with its normal
                                    // appearance, and Get(PdfName.AP) takes that appearance
                                    // dictionary out for reuse.
                                    PdfFormField pdfFieldTxt = text.GetTextField();
                                    PdfObject pdfObjTxt = pdfFieldTxt.Get(PdfName.AP);
                                    // Find the widget of the field and update the new value
                                    dicItmWdgt.Put(PdfName.AP, pdfObjTxt);
                                    // When the match came through /Kids, the kid dictionary
                                    // receives the same appearance and the new /Rect, and the
                                    // parent keeps only the appearance.
                                    if (actualDict != null)
                                    {
                                        actualDict.Put(PdfName.AP, pdfObjTxt);
                                        // For rotated pages the rectangle is mapped into the
                                        // page's own axes. For rotation 90 with pageRect.Top 612
                                        // and the sample box, the entries become (612 - 120, 60,
                                        // 612 - 100, 160) = (492, 60, 512, 160).
                                        if (this._pageRotation == 90)
                                            actualDict.Put(PdfName.RECT, new PdfRectangle((pageRect.Top - textboxrect.Bottom), textboxrect.Left, (pageRect.Top - textboxrect.Top), textboxrect.Right));
                                        else if (this._pageRotation == 180)
                                            actualDict.Put(PdfName.RECT, new PdfRectangle((pageRect.Right - textboxrect.Left), (pageRect.Top - textboxrect.Bottom), (pageRect.Right - textboxrect.Right), (pageRect.Top - textboxrect.Top)));
                                        else if (this._pageRotation == 270)
                                            actualDict.Put(PdfName.RECT, new PdfRectangle(textboxrect.Bottom, (pageRect.Right - textboxrect.Left), textboxrect.Top, (pageRect.Right - textboxrect.Right)));
                                        else
                                            actualDict.Put(PdfName.RECT, new PdfArray(new float[] { lowerLeftX,     // LL x
                                        pageRect.Height - lowerleftY,    // LL y
                                        upperRightX,    // UR x
                                        pageRect.Height - upperRightY   // UR y
                                }));
                                    }
                                    else
                                    {
                                        // Same rotation mapping, written into the matched widget
                                        // itself when no kid dictionary was involved.
                                        if (this._pageRotation == 90)
                                            dicItmWdgt.Put(PdfName.RECT, new PdfRectangle((pageRect.Top - textboxrect.Bottom), textboxrect.Left, (pageRect.Top - textboxrect.Top), textboxrect.Right));
                                        else if (this._pageRotation == 180)
                                            dicItmWdgt.Put(PdfName.RECT, new PdfRectangle((pageRect.Right - textboxrect.Left), (pageRect.Top - textboxrect.Bottom), (pageRect.Right - textboxrect.Right), (pageRect.Top - textboxrect.Top)));
                                        else if (this._pageRotation == 270)
                                            dicItmWdgt.Put(PdfName.RECT, new PdfRectangle(textboxrect.Bottom, (pageRect.Right - textboxrect.Left), textboxrect.Top, (pageRect.Right - textboxrect.Right)));
                                        else
                                            dicItmWdgt.Put(PdfName.RECT, new PdfArray(new float[] { lowerLeftX,     // LL x
                                        pageRect.Height - lowerleftY,    // LL y
                                        upperRightX,    // UR x
                                        pageRect.Height - upperRightY   // UR y
                                        }));
                                    }

                                    // Mark the flag to enable save option
                                    SetDirtyFlag();
                                }
                                #endregion

                            }
                        }
                        #endregion
                    }
                }

                // SignedDoc is only true when the dialog was shown for a signed document; clearing
                // _dirty then overrides any earlier dirty state so save stays hidden.
                if (SignedDoc)
                {
                    //Reset the dirty flag to hide save button
                    _dirty = false;
                }
            }
            catch (Exception ex)
            {
                // The dialog text carries only the exception message; the method returns normally
                // afterwards.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                //Then close the stamper

                if (_stamper != null)
                {
                    // Closing the stamper writes out the stamped result, so every call ends the
                    // current edit session whether or not anything changed.
                    _stamper.Close();
                }
                if (_reader != null)
                {
                    // The reader is closed after the stamper, which still uses it while closing.
                    _reader.Close();
                }
            }
        }


        /// <summary>
        /// This method shows the dialog for Radio button properties
        /// </summary>
        /// <param name="acroFlds"></param>
        /// <param name="tagData"></param>
        private void ShowRadioButtonProperties(AcroFields acroFlds, string tagData, iTextSharp.text.Rectangle pageRect)
        {
            // Same structure as the text field method: read the state, find the placement, show
            // the dialog, rewrite on change, and close the stamper and reader in finally.
            try
            {
                // RdFldState is the checked state shown in the dialog, RdFldFound marks a
                // placement match, and the RdFld strings hold the matched position as text.
                bool RdFldState = false;
                bool RdFldLocked = false;
                bool RdFldFound = false;
                bool SignedDoc = false;
                string ToolTip = string.Empty;
                string orgValue = string.Empty;
                string RdFldPosn = string.Empty;
                string RdFldBottom = string.Empty;
                string RdFldWidth = string.Empty;
                string RdFldHeight = string.Empty;
                PdfArray arrayRect = null;

                string[] tagArr = tagData.Split(';');
                // The radio tag has a different layout: 0 is the export value, 4 the locked flag,
                // 5 to 8 left, bottom, right and top, and 13 the field name; a shorter tag throws
                // and is reported by the catch.
                string fieldName = tagArr[13];
                string txtFldLeft = tagArr[5];
                string txtFldBottom = tagArr[6];
                string txtFldRight = tagArr[7];
                string txtFldTop = tagArr[8];

                string exportValue = tagArr[0];
                // As with text fields, only the exact text "False" counts as unlocked.
                if (tagArr[4] == "False")
                    RdFldLocked = false;
                else
                    RdFldLocked = true;

                if (exportValue != string.Empty)
                {
                    // The first character is dropped from the export value; orgValue keeps the
                    // result as this widget's state name for the DV comparison and the appearance
                    // key.
                    exportValue = exportValue.Substring(1);
                    orgValue = exportValue;
                }
                // A null item for an unknown name skips everything up to the finally block.
                AcroFields.Item itemBasic = acroFlds.GetFieldItem(fieldName);

                if (itemBasic != null)
                {
                    PdfDictionary dicItmWdgt = itemBasic.GetWidget(0);
                    if (dicItmWdgt != null)
                    {
                        PdfDictionary dicParentNode = null;
                        dicParentNode = dicItmWdgt.GetAsDict(PdfName.PARENT);
                        int number;
                        // A numeric export value in a group that has /Opt is an index into that
                        // array; for example "1" is replaced by the text of the second /Opt entry,
                        // while orgValue stays "1". An index past the end throws and is reported.
                        if (dicParentNode != null && exportValue != string.Empty && int.TryParse(exportValue, out number))
                        {
                            PdfArray dicOpt = dicParentNode.GetAsArray(PdfName.OPT);
                            if (dicOpt != null)
                                exportValue = dicOpt[Convert.ToInt32(exportValue)].ToString();

                        }
                        // A /DV on the widget itself decides the checked state on its own: "/Off"
                        // or an empty value means unchecked, and any other value means checked.
                        PdfObject PdfObjValue = dicItmWdgt.Get(PdfName.DV);
                        if (PdfObjValue != null)
                        {
                            if (PdfObjValue.ToString() == "/Off" || PdfObjValue.ToString() == string.Empty)
                                RdFldState = false;
                            else
                                RdFldState = true;

                        }
                        else // Ideally it should go to parent
                        {
                            // Without a widget /DV, the parent's /DV is used, and the button
                            // counts as checked only if that name, minus its first character,
                            // equals orgValue; for example /DV /1 with orgValue "1" is checked.
                            dicParentNode = dicItmWdgt.GetAsDict(PdfName.PARENT);
                            if (dicParentNode != null)
                            {
                                PdfObjValue = dicParentNode.Get(PdfName.DV);
                                if (PdfObjValue != null)
                                {
                                    if (PdfObjValue.ToString() == "/Off" || PdfObjValue.ToString() == string.Empty)
                                        RdFldState = false;
                                    else if (orgValue == PdfObjValue.ToString().Substring(1))
                                        RdFldState = true;
                                    else
                                        RdFldState = false;
                                }
                            }
                        }
                        // The tooltip is read from /TU on the widget first and the parent second,
                        // as in the text field method.
                        PdfString dicFieldTU = dicItmWdgt.GetAsString(PdfName.TU);
                        if (dicFieldTU == null)
                        {
                            dicParentNode = dicItmWdgt.GetAsDict(PdfName.PARENT);
                            if (dicParentNode != null)
                            {
                                dicFieldTU = dicParentNode.GetAsString(PdfName.TU);
                                if (dicFieldTU != null)
                                    ToolTip = dicFieldTU.ToUnicodeString();
                            }

                        }
                        else
                            ToolTip = dicFieldTU.ToUnicodeString();


                        // actualDict follows the same rule as in the text field method: it holds
                        // the last kid examined and decides where the new appearance and /Rect are
                        // written.
                        PdfDictionary actualDict = null;
                        FieldPositionList Pos = acroFlds.GetFieldPositions(fieldName);
                        if (Pos.Count > 0)
                        {
                            for (int i = 0; i < Pos.Count; i++)
                            {
                                dicItmWdgt = null;
                                // Unlike the text field search, the raw widget from GetWidget(i)
                                // is used for every placement.
                                dicItmWdgt = itemBasic.GetWidget(i);
                                arrayRect = dicItmWdgt.GetAsArray(PdfName.RECT);
                                if (arrayRect == null)
                                {
                                    PdfArray arrayKids = dicItmWdgt.GetAsArray(PdfName.KIDS);
                                    if (arrayKids != null)
                                    {
                                        for (int kids = 0; kids < arrayKids.Size; kids++)
                                        {
                                            actualDict = null;
                                            actualDict = arrayKids.GetAsDict(kids);
                                            if (actualDict != null)
                                            {
                                                // Reset for each kid, so only a match in the current
                                                // pass can stop the loops.
                                                RdFldFound = false;
                                                // Here the top coordinate is compared with the
                                                // position's Top and the bottom with its Bottom,
                                                // as in the text field check.
                                                if ((Convert.ToInt32(float.Parse(txtFldLeft, _ixsaLiaCulture)) >= Convert.ToInt32(Pos[i].position.Left) &&
                                                    Convert.ToInt32(float.Parse(txtFldRight, _ixsaLiaCulture)) <= Convert.ToInt32(Pos[i].position.Right) &&
                                                    Convert.ToInt32(float.Parse(txtFldTop, _ixsaLiaCulture)) <= Convert.ToInt32(Pos[i].position.Top) &&
                                                    Convert.ToInt32(float.Parse(txtFldBottom, _ixsaLiaCulture)) >= Convert.ToInt32(Pos[i].position.Bottom)))
                                                {
                                                    RdFldPosn = string.Empty;
                                                    RdFldBottom = string.Empty;
                                                    RdFldWidth = string.Empty;
                                                    RdFldHeight = string.Empty;
                                                    RdFldPosn = Pos[i].position.Left.ToString();
                                                    RdFldBottom = Pos[i].position.Bottom.ToString();
                                                    RdFldWidth = Pos[i].position.Width.ToString();
                                                    RdFldHeight = Pos[i].position.Height.ToString();
                                                    RdFldFound = true;
                                                    break;
                                                }
                                                // Each kid that does not match moves on to the next
                                                // position, pairing kid k with position i + k.
                                                i++;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A widget with its own /Rect is tested directly with the same
                                    // containment rule.
                                    RdFldFound = false;
                                    if ((Convert.ToInt32(float.Parse(txtFldLeft, _ixsaLiaCulture)) >= Convert.ToInt32(Pos[i].position.Left) &&
                                        Convert.ToInt32(float.Parse(txtFldRight, _ixsaLiaCulture)) <= Convert.ToInt32(Pos[i].position.Right) &&
                                        Convert.ToInt32(float.Parse(txtFldTop, _ixsaLiaCulture)) <= Convert.ToInt32(Pos[i].position.Top) &&
                                        Convert.ToInt32(float.Parse(txtFldBottom, _ixsaLiaCulture)) >= Convert.ToInt32(Pos[i].position.Bottom)))
                                    {
                                        RdFldPosn = string.Empty;
                                        RdFldBottom = string.Empty;
                                        RdFldWidth = string.Empty;
                                        RdFldHeight = string.Empty;
                                        RdFldPosn = Pos[i].position.Left.ToString();
                                        RdFldBottom = Pos[i].position.Bottom.ToString();
                                        RdFldWidth = Pos[i].position.Width.ToString();
                                        RdFldHeight = Pos[i].position.Height.ToString();
                                        RdFldFound = true;
                                        break;
                                    }
                                }
                                if (RdFldFound)
                                    break;
                            }
                        }

                        // No matching placement means no dialog; the method only closes the
                        // stamper and reader.
                        if (RdFldFound)
                        {
                            frmRadioButtonProp ddRdBtnProp = new frmRadioButtonProp();
                            ddRdBtnProp.ShowProperties = true;
                            ddRdBtnProp.RadioBtnName = fieldName;
                            ddRdBtnProp.RadioBtnToolTip = ToolTip;
                            ddRdBtnProp.RadioBtnExportValue = exportValue;
                            ddRdBtnProp.RadioBtnCheckedState = RdFldState;

                            // X and Y are mapped to crop-relative, top-down values exactly as for
                            // text fields, for example left 60 with _cropLeft 10 shows as 50.
                            ddRdBtnProp.FieldXPosition = ((float.Parse(RdFldPosn, _ixsaLiaCulture)) - _cropLeft).ToString();
                            ddRdBtnProp.FieldYPosition = ((pageRect.Height - (float.Parse(RdFldBottom, _ixsaLiaCulture) + float.Parse(RdFldHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop))).ToString();

                            // The dialog gets a square whose side is the smaller dimension; for
                            // example 12 by 14 becomes 12 by 12. This runs after the dialog's Y
                            // was computed from the original height.
                            if (float.Parse(RdFldWidth) != float.Parse(RdFldHeight))
                            {
                                if (float.Parse(RdFldWidth) < float.Parse(RdFldHeight))
                                    RdFldHeight = RdFldWidth;
                                else
                                    RdFldWidth = RdFldHeight;
                            }
                            ddRdBtnProp.FieldWidth = RdFldWidth;
                            ddRdBtnProp.FieldHeight = RdFldHeight;
                            ddRdBtnProp.PageWidth = pageRect.Width;
                            ddRdBtnProp.PageHeight = pageRect.Height;
                            ddRdBtnProp.FieldLocked = RdFldLocked;
                            ddRdBtnProp.DesignerMode = true;
                            // Signature presence is read again here; it controls the dialog's
                            // signed state and the final reset of _dirty.
                            if (this._reader.AcroFields.GetSignatureNames().Count > 0)
                                SignedDoc = true;
                            else
                                SignedDoc = false;
                            ddRdBtnProp.SignedDoc = SignedDoc;
                            if (_reader != null)
                            {
                                if (_reader.IsEncrypted())
                                {
                                    ddRdBtnProp.SecuredDoc = true;
                                }
                                else
                                {
                                    ddRdBtnProp.SecuredDoc = false;
                                }
                            }
                            ddRdBtnProp.AnyExceptExtractPage = _securedDoc;
                            DialogResult dlgResult = ddRdBtnProp.ShowDialog();
                            // The rewrite needs OK, an unlocked tag and no signatures, as in the
                            // text field method.
                            if (dlgResult == DialogResult.OK && RdFldLocked == false && _reader.AcroFields.GetSignatureNames().Count == 0)
                            {
                                string oldFldXPosn, oldFldYPosn;

                                // This parse uses the current culture, while the Y value on the
                                // next line uses _ixsaLiaCulture; both are rounded ties-to-even
                                // before the string comparison.
                                oldFldXPosn = Convert.ToString(Math.Round((double)(float.Parse(RdFldPosn) - _cropLeft)));
                                oldFldYPosn = (Math.Round((double)(pageRect.Height - (float.Parse(RdFldBottom, _ixsaLiaCulture) + float.Parse(RdFldHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop)))).ToString();

                                #region "Update Field Properties in PDF.."
                                // Any difference in the rounded X, Y, width or height text from
                                // the dialog triggers a rebuild of the appearance and rectangle.
                                if (oldFldXPosn != ddRdBtnProp.FieldXPosition || oldFldYPosn != ddRdBtnProp.FieldYPosition ||
                                    Math.Round((double)float.Parse(RdFldWidth)).ToString() != ddRdBtnProp.FieldWidth || Math.Round((double)float.Parse(RdFldHeight)).ToString() != ddRdBtnProp.FieldHeight)
                                {
                                    float lowerLeftX = float.Parse(ddRdBtnProp.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                                    float lowerleftY = float.Parse(ddRdBtnProp.FieldYPosition, _ixsaLiaCulture) + (_ActualPageHeight - _CropTop);
                                    // The upper-right corner is first built without the crop
                                    // offsets; they are added after the squaring step below.
                                    float upperRightX = float.Parse(ddRdBtnProp.FieldXPosition, _ixsaLiaCulture) + float.Parse(ddRdBtnProp.FieldWidth, _ixsaLiaCulture);
                                    float upperRightY = float.Parse(ddRdBtnProp.FieldYPosition, _ixsaLiaCulture) + float.Parse(ddRdBtnProp.FieldHeight, _ixsaLiaCulture);

                                    // The box is made square on the smaller side; for example X
                                    // 50, Y 100, width 12 and height 14 give upper right (62, 112)
                                    // before offsets, a 12 by 12 square.
                                    if (float.Parse(ddRdBtnProp.FieldHeight, _ixsaLiaCulture) > float.Parse(ddRdBtnProp.FieldWidth, _ixsaLiaCulture))
                                        upperRightY = float.Parse(ddRdBtnProp.FieldYPosition, _ixsaLiaCulture) + float.Parse(ddRdBtnProp.FieldWidth, _ixsaLiaCulture);
                                    else
                                        upperRightX = float.Parse(ddRdBtnProp.FieldXPosition, _ixsaLiaCulture) + float.Parse(ddRdBtnProp.FieldHeight, _ixsaLiaCulture);

                                    // Adding the crop offsets only now keeps the squaring
                                    // independent of them; lowerLeftX and lowerleftY already carry
                                    // their offsets.
                                    upperRightY = upperRightY + (_ActualPageHeight - _CropTop);
                                    upperRightX = upperRightX + _cropLeft;
                                    RadioCheckField bg = null;
                                    iTextSharp.text.Rectangle textboxrect = new iTextSharp.text.Rectangle(lowerLeftX,     // LL x
                                        pageRect.Height - lowerleftY,    // LL y
                                        upperRightX,    // UR x
                                        pageRect.Height - upperRightY   // UR y
                                        );

                                    // The RadioCheckField here is used only to draw the circle
                                    // appearances. Its /AP dictionary replaces the widget's own,
                                    // and the "on" state is keyed by the widget's own state name.
                                    bg = new RadioCheckField(_stamper.Writer, textboxrect, fieldName, exportValue);
                                    bg.CheckType = RadioCheckField.TYPE_CIRCLE;
                                    bg.BackgroundColor = GrayColor.GRAYWHITE;
                                    bg.BorderColor = GrayColor.GRAYBLACK;
                                    bg.Visibility = 4;

                                    // RadioField builds the field dictionary that receives the two
                                    // appearance states; like the text field, it is not added to
                                    // the document.
                                    PdfFormField field = bg.RadioField;
                                    PdfAppearance n3 = bg.GetAppearance(true, true);
                                    PdfAppearance n4 = bg.GetAppearance(true, false);

                                    // n3 is drawn for the widget's own on state (orgValue, the /Opt
                                    // index where the group has /Opt) and n4 for "Off", so the
                                    // widget keeps both appearance states.
                                    field.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, orgValue, n3);
                                    field.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", n4);

                                    // Only the /AP dictionary with the on and Off states is copied
                                    // into the document's widget.
                                    PdfObject pdfObjTxt = field.Get(PdfName.AP);
                                    // Find the widget of the field and update the new value
                                    dicItmWdgt.Put(PdfName.AP, pdfObjTxt);
                                    // When the match came through /Kids, the kid gets the
                                    // appearance and the new /Rect, and the parent gets the
                                    // appearance only.
                                    if (actualDict != null)
                                    {
                                        actualDict.Put(PdfName.AP, pdfObjTxt);
                                        // For rotated pages the same mapping as for text fields
                                        // turns the square into the page's unrotated axes.
                                        if (this._pageRotation == 90)
                                            actualDict.Put(PdfName.RECT, new PdfRectangle((pageRect.Top - textboxrect.Bottom), textboxrect.Left, (pageRect.Top - textboxrect.Top), textboxrect.Right));
                                        else if (this._pageRotation == 180)
                                            actualDict.Put(PdfName.RECT, new PdfRectangle((pageRect.Right - textboxrect.Left), (pageRect.Top - textboxrect.Bottom), (pageRect.Right - textboxrect.Right), (pageRect.Top - textboxrect.Top)));
                                        else if (this._pageRotation == 270)
                                            actualDict.Put(PdfName.RECT, new PdfRectangle(textboxrect.Bottom, (pageRect.Right - textboxrect.Left), textboxrect.Top, (pageRect.Right - textboxrect.Right)));
                                        else
                                            actualDict.Put(PdfName.RECT, new PdfArray(new float[] { lowerLeftX,     // LL x
                                        pageRect.Height - lowerleftY,    // LL y
                                        upperRightX,    // UR x
                                        pageRect.Height - upperRightY   // UR y
                                }));
                                    }
                                    else
                                    {
                                        // Without a kid dictionary, the matched widget itself gets
                                        // the rotation-mapped or plain rectangle.
                                        if (this._pageRotation == 90)
                                            dicItmWdgt.Put(PdfName.RECT, new PdfRectangle((pageRect.Top - textboxrect.Bottom), textboxrect.Left, (pageRect.Top - textboxrect.Top), textboxrect.Right));
                                        else if (this._pageRotation == 180)
                                            dicItmWdgt.Put(PdfName.RECT, new PdfRectangle((pageRect.Right - textboxrect.Left), (pageRect.Top - textboxrect.Bottom), (pageRect.Right - textboxrect.Right), (pageRect.Top - textboxrect.Top)));
                                        else if (this._pageRotation == 270)
                                            dicItmWdgt.Put(PdfName.RECT, new PdfRectangle(textboxrect.Bottom, (pageRect.Right - textboxrect.Left), textboxrect.Top, (pageRect.Right - textboxrect.Right)));
                                        else
                                            dicItmWdgt.Put(PdfName.RECT, new PdfArray(new float[] { lowerLeftX, pageRect.Height - lowerleftY, // LL x,LL y
                                        upperRightX, pageRect.Height - upperRightY // UR x, UR y
                                        }));
                                    }

                                    // Mark the flag to enable save option
                                    SetDirtyFlag();

                                }
                                #endregion

                            }
                        }
                    }
                }

                // For a signed document the dirty flag is cleared so the save option stays off,
                // whatever state it had before.
                if (SignedDoc)
                {
                    //Reset the dirty flag to hide save button
                    _dirty = false;
                }
            }
            catch (Exception ex)
            {
                // Errors such as a bad /Opt index or an unparsable number end here with a message,
                // and the method returns.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                //Then close the stamper
                if (_stamper != null)
                {
                    // As in the text field method, the stamper and reader are closed on every
                    // path, so the next edit needs them opened again.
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
