/*
 * Shows the property dialog for an existing check box or list box on a PDF form. When the user
 * moves or resizes the field, it writes a new appearance and rectangle into the field's widget
 * through the stamper. Each method splits a semicolon-separated tag string to get the field's name
 * and stored edges, then finds the widget whose placed rectangle contains those edges. It converts
 * that placement into crop-relative, top-down values for the dialog, and converts the dialog's
 * answers back into PDF page coordinates adjusted for page rotation. Fields that are locked, or
 * that sit on a signed document, are shown but never rewritten. The crop fields, _reader and
 * _stamper must be set before a call, and both the reader and the stamper are closed when each
 * method ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using iTextSharp;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Windows.Forms;
using System.Collections;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        /// <summary>
        /// Left edge of the crop box in page units. It is subtracted from a field's left edge for
        /// the dialog and added back to the dialog's X when the field is rebuilt.
        /// </summary>
        public float _cropLeft;
        /// <summary>
        /// Top of the crop box. With _ActualPageHeight it gives the vertical offset
        /// _ActualPageHeight - _CropTop, which is removed from the dialog's Y and added back when
        /// the field is rebuilt.
        /// </summary>
        public float _CropTop;
        /// <summary>
        /// Full page height, used only with _CropTop. When the crop reaches the page top the offset
        /// is zero, and only the flip against the page rectangle's height applies.
        /// </summary>
        public float _ActualPageHeight;
        /// <summary>
        /// Page rotation in degrees. The values 90, 180 and 270 select a remapped widget rectangle;
        /// any other value writes the rectangle unrotated.
        /// </summary>
        public int _pageRotation;

        /// <summary>
        /// Culture used to parse the tag's coordinates and the dialog's position and size strings,
        /// so the decimal separator for those parses does not follow the user's settings.
        /// </summary>
        private CultureInfo _ixsaLiaCulture;
        /// <summary>
        /// Unsaved-change flag. Both methods reset it to false when the document carries
        /// signatures.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Passed to each dialog as AnyExceptExtractPage.
        /// </summary>
        private bool _securedDoc;
        /// <summary>
        /// Source document. Its signature names decide whether edits are written, and it is closed
        /// when either properties method ends.
        /// </summary>
        private PdfReader _reader;
        /// <summary>
        /// Backing field for _stamper. Assign through the property so that KeepEncryption runs on
        /// the new stamper.
        /// </summary>
        private PdfStamper _fileStamper;
        /// <summary>
        /// The stamper that rewrites the working file. It writes with the encryption the file was
        /// read with, so that a secured document stays secured after a change.
        /// </summary>
        private PdfStamper _stamper
        {
            get { return _fileStamper; }
            // A null value is stored without further calls.
            set { _fileStamper = value; if (value != null) value.KeepEncryption(); }
        }
        /// <summary>
        /// Reads a check box's state, tooltip and placement, and shows them in frmCheckBoxProp. On
        /// OK it rebuilds the box's appearance and rectangle if the position or size changed.
        /// tagData must hold at least twelve semicolon-separated parts; with fewer, an index error
        /// is raised and the catch shows it as a message box.
        /// </summary>
        private void ShowCheckBoxProperties(AcroFields acroFlds, string tagData, Rectangle PageRect)
        {
            try
            {
                bool CheckState = false;
                bool FieldLocked = false;
                bool found = false;
                bool SignedDoc = false;
                string xPos = string.Empty, yPos = string.Empty, fldWidth = string.Empty, fldHeight = string.Empty, tooltip = string.Empty;
                PdfArray Rect = null;
                // Check-box tag layout: index 0 is the export value, 3 the lock flag, 4 to 7 the
                // left, bottom, right and top edges, and 11 the field name.
                string[] CheckboxArray = tagData.Split(';');
                string exportVal = CheckboxArray[0];
                // Only the exact text "False" unlocks the field; "false", "0" or an empty part all
                // count as locked.
                if (CheckboxArray[3] == "False")
                    FieldLocked = false;
                else
                    FieldLocked = true;
                string rectLeft = CheckboxArray[4];
                string rectBottom = CheckboxArray[5];
                string rectRight = CheckboxArray[6];
                string rectTop = CheckboxArray[7];
                string fieldName = CheckboxArray[11];

                // An unknown name gives null, and the method goes straight to its cleanup without
                // showing anything.
                AcroFields.Item fld = acroFlds.GetFieldItem(fieldName);
                if (fld != null)
                {
                    PdfDictionary widget = fld.GetWidget(0);
                    if (widget != null)
                    {
                        //Get Export Value
                        PdfObject DV = null;
                        // A default value on the widget itself counts as checked for any value
                        // other than /Off or an empty string, and it is not compared with the
                        // export value.
                        DV = widget.Get(PdfName.DV);
                        if (DV != null)
                        {
                            if (DV.ToString() == "/Off" || DV.ToString() == String.Empty)
                                CheckState = false;
                            else
                                CheckState = true;
                        }
                        else
                        {
                            // Without a widget default, the parent's default is used, and the box
                            // is checked only when that default equals the tag's export value.
                            // Example: parent /Yes with tag export /Yes gives checked; with tag
                            // export /On it gives unchecked.
                            PdfDictionary DVParent = widget.GetAsDict(PdfName.PARENT);
                            if (DVParent != null)
                            {
                                DV = DVParent.Get(PdfName.DV);
                                if (DV != null)
                                {
                                    if (DV.ToString() == "/Off" || DV.ToString() == String.Empty)
                                        CheckState = false;
                                    else
                                    {
                                        if (exportVal == DV.ToString())
                                            CheckState = true;
                                        else
                                            CheckState = false;
                                    }
                                }
                            }
                        }

                        //Tool Tip
                        PdfString TU = widget.GetAsString(PdfName.TU);
                        // The tooltip comes from the widget, or else from its parent; if neither
                        // has one it stays empty.
                        if (TU == null)
                        {
                            PdfDictionary TUParent = widget.GetAsDict(PdfName.PARENT);
                            if (TUParent != null)
                            {
                                TU = TUParent.GetAsString(PdfName.TU);
                                if (TU != null)
                                {
                                    tooltip = TU.ToUnicodeString();
                                }
                            }
                        }
                        else
                        {
                            tooltip = TU.ToUnicodeString();
                        }


                        // Holds the kid widget matched below. It stays null when the match was on
                        // a widget that has its own Rect.
                        PdfDictionary ChkBoxWidget = null;
                        FieldPositionList fldPosition = acroFlds.GetFieldPositions(fieldName);

                        //Get Widget
                        if (fldPosition.Count > 0)
                        {
                            // Widget indexes and position indexes are walked together, so position
                            // n is taken to belong to widget n.
                            for (int index = 0; index < fldPosition.Count; index++)
                            {
                                widget = null;
                                widget = fld.GetWidget(index);
                                Rect = widget.GetAsArray(PdfName.RECT);

                                // A widget without a Rect is treated as a field node, and its Kids
                                // are scanned instead.
                                if (Rect == null)
                                {
                                    if (widget.GetAsArray(PdfName.KIDS) != null)
                                    {
                                        PdfArray widArray = widget.GetAsArray(PdfName.KIDS);
                                        for (int cnt = 0; cnt < widArray.Size; cnt++)
                                        {
                                            ChkBoxWidget = null;
                                            ChkBoxWidget = widArray.GetAsDict(cnt);
                                            if (ChkBoxWidget != null)
                                            {
                                                found = false;
                                                // The tag rectangle must lie inside the placed
                                                // rectangle once each edge is converted to an
                                                // integer, which rounds to the nearest whole number.
                                                // Example: tag left 100.4 becomes 100 and position
                                                // left 99.6 becomes 100, so the left test passes.
                                                // Left and bottom must be at least the position's
                                                // values, and right and top at most.
                                                if ((Convert.ToInt32(float.Parse(rectLeft, _ixsaLiaCulture)) >= Convert.ToInt32(fldPosition[index].position.Left)) && (Convert.ToInt32(float.Parse(rectRight, _ixsaLiaCulture)) <= Convert.ToInt32(fldPosition[index].position.Right)) &&
                                                   (Convert.ToInt32(float.Parse(rectTop, _ixsaLiaCulture)) <= Convert.ToInt32(fldPosition[index].position.Top)) && (Convert.ToInt32(float.Parse(rectBottom, _ixsaLiaCulture)) >= Convert.ToInt32(fldPosition[index].position.Bottom)))
                                                {

                                                    xPos = string.Empty;
                                                    yPos = string.Empty;
                                                    fldWidth = string.Empty;
                                                    fldHeight = string.Empty;

                                                    // The coordinates are kept as strings in the current
                                                    // culture's format and parsed again later.
                                                    xPos = fldPosition[index].position.Left.ToString();
                                                    yPos = fldPosition[index].position.Bottom.ToString();
                                                    fldWidth = fldPosition[index].position.Width.ToString();
                                                    fldHeight = fldPosition[index].position.Height.ToString();
                                                    found = true;
                                                    // Leaves the kid loop; the outer loop then stops
                                                    // because found is set.
                                                    break;
                                                }
                                                index = index + 1;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    found = false;

                                    if ((Convert.ToInt32(float.Parse(rectLeft, _ixsaLiaCulture)) >= Convert.ToInt32(fldPosition[index].position.Left)) && (Convert.ToInt32(float.Parse(rectRight, _ixsaLiaCulture)) <= Convert.ToInt32(fldPosition[index].position.Right)) &&
                                        (Convert.ToInt32(float.Parse(rectTop, _ixsaLiaCulture)) <= Convert.ToInt32(fldPosition[index].position.Top)) && (Convert.ToInt32(float.Parse(rectBottom, _ixsaLiaCulture)) >= Convert.ToInt32(fldPosition[index].position.Bottom)))
                                    {
                                        xPos = string.Empty;
                                        yPos = string.Empty;
                                        fldWidth = string.Empty;
                                        fldHeight = string.Empty;

                                        xPos = fldPosition[index].position.Left.ToString();
                                        yPos = fldPosition[index].position.Bottom.ToString();
                                        fldWidth = fldPosition[index].position.Width.ToString();
                                        fldHeight = fldPosition[index].position.Height.ToString();
                                        found = true;
                                        break;
                                    }
                                }
                                // Ends the widget walk at the first match.
                                if (found)
                                    break;
                            }
                        }

                        // With no match nothing is shown, and the finally block still closes the
                        // stamper and the reader.
                        if (found)
                        {
                            // Drops the first character of the export value. The default-value
                            // test above compared the full value with DV.ToString(), which writes
                            // a name with its leading slash. An empty export value raises an error
                            // here, and the catch shows it.
                            exportVal = exportVal.Substring(1);
                            frmCheckBoxProp frmObj = new frmCheckBoxProp();
                            frmObj.ShowProperties = true;
                            frmObj.ChkBoxName = fieldName;
                            frmObj.ChkBoxToolTip = tooltip;
                            // A one-character export value becomes empty here, and the dialog
                            // keeps its own export value.
                            if (exportVal != string.Empty)
                                frmObj.ChkBoxExportValue = exportVal;
                            frmObj.ChkBoxCheckedState = CheckState;
                            // The left offset is measured from the crop box. A field at 100 on a
                            // page cropped at 36 is shown at 64. This parse uses the current
                            // culture and not _ixsaLiaCulture.
                            frmObj.FieldXPosition = Convert.ToString(float.Parse(xPos) - _cropLeft);
                            // Y is the distance from the page top down to the field's top edge,
                            // minus the crop offset. Example: page height 792, field bottom 700
                            // and height 20, _ActualPageHeight 842 and _CropTop 792 give 792 - 720
                            // - 50 = 22.
                            frmObj.FieldYPosition = (PageRect.Height - (float.Parse(yPos, _ixsaLiaCulture) + float.Parse(fldHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop)).ToString();
                            // The dialog gets a square box using the smaller side. Example: width
                            // 20 and height 24 both become 20. The change test after OK compares
                            // against these squared strings.
                            if (float.Parse(fldWidth) != float.Parse(fldHeight))
                            {
                                if (float.Parse(fldWidth) < float.Parse(fldHeight))
                                    fldHeight = fldWidth;
                                else
                                    fldWidth = fldHeight;
                            }
                            frmObj.FieldWidth = fldWidth;
                            frmObj.FieldHeight = fldHeight;
                            frmObj.PageWidth = PageRect.Width;
                            frmObj.PageHeight = PageRect.Height;
                            frmObj.FieldLocked = FieldLocked;
                            frmObj.DesignerMode = true;
                            // Any signature is passed to the dialog as SignedDoc, and the check is
                            // repeated after OK to block the rewrite.
                            if (_reader.AcroFields.GetSignatureNames().Count > 0)
                            {
                                SignedDoc = true;
                            }
                            else
                            {
                                SignedDoc = false;
                            }
                            frmObj.SignedDoc = SignedDoc;

                            if (_reader != null)
                            {
                                // Securedoc tells the dialog whether the file was opened
                                // encrypted; if _reader is null it keeps the dialog's default.
                                if (_reader.IsEncrypted())
                                {
                                    frmObj.Securedoc = true;
                                }
                                else
                                    frmObj.Securedoc = false;
                            }
                            frmObj.AnyExceptExtractPage = _securedDoc;
                            DialogResult diagResult = frmObj.ShowDialog();
                            if (diagResult == DialogResult.OK)
                            {
                                // Only unlocked fields on unsigned documents are rewritten.
                                // Pressing OK on a locked or signed field changes nothing.
                                if (FieldLocked == false && _reader.AcroFields.GetSignatureNames().Count == 0)
                                {
                                    // The current values are rounded and formatted as text so they
                                    // can be compared with the strings the dialog returns. If all
                                    // four match, no appearance is rebuilt and the dirty flag is
                                    // not set.
                                    string newYPos = Math.Round(PageRect.Height - (float.Parse(yPos, _ixsaLiaCulture) + float.Parse(fldHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop)).ToString();
                                    xPos = Convert.ToString(Math.Round(float.Parse(xPos) - _cropLeft));
                                    if (xPos != frmObj.FieldXPosition || newYPos != frmObj.FieldYPosition || Math.Round(float.Parse(fldWidth)).ToString() != frmObj.FieldWidth || Math.Round(float.Parse(fldHeight)).ToString() != frmObj.FieldHeight)
                                    {
                                        // Reverses the dialog conversion by adding the crop
                                        // offsets back, which gives top-down distances from the
                                        // full page top. Example: X 64, Y 22, width and height 20,
                                        // crop left 36 and offset 50 give llx 100, lly 72, urx 120
                                        // and ury 92.
                                        float llx = float.Parse(frmObj.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                                        float lly = float.Parse(frmObj.FieldYPosition, _ixsaLiaCulture) + (_ActualPageHeight - _CropTop);
                                        float urx = float.Parse(frmObj.FieldXPosition, _ixsaLiaCulture) + float.Parse(frmObj.FieldWidth, _ixsaLiaCulture);
                                        float ury = float.Parse(frmObj.FieldYPosition, _ixsaLiaCulture) + float.Parse(frmObj.FieldHeight, _ixsaLiaCulture);
                                        // The new box is squared using the smaller of the entered
                                        // width and height. The crop offsets are added to urx and
                                        // ury only after this step; the comparison takes the
                                        // entered sizes alone.
                                        if (float.Parse(frmObj.FieldHeight, _ixsaLiaCulture) > float.Parse(frmObj.FieldWidth, _ixsaLiaCulture))
                                            ury = float.Parse(frmObj.FieldYPosition, _ixsaLiaCulture) + float.Parse(frmObj.FieldWidth, _ixsaLiaCulture);
                                        else
                                            urx = float.Parse(frmObj.FieldXPosition, _ixsaLiaCulture) + float.Parse(frmObj.FieldHeight, _ixsaLiaCulture);
                                        urx += _cropLeft;
                                        ury += _ActualPageHeight - _CropTop;

                                        RadioCheckField checkBoxField = null;
                                        // Subtracting from the page height turns the top-down
                                        // distances back into bottom-up PDF y values. The example
                                        // gives the rectangle 100, 720, 120, 700, which matches a
                                        // field with bottom 700 and height 20.
                                        Rectangle rect1 = new Rectangle(llx, PageRect.Height - lly, urx, PageRect.Height - ury);
                                        // The RadioCheckField is used only to build appearances.
                                        // It is not added to the document; only its AP dictionary
                                        // is copied into the existing widget.
                                        checkBoxField = new RadioCheckField(_stamper.Writer, rect1, fieldName, exportVal);
                                        checkBoxField.CheckType = RadioCheckField.TYPE_CHECK;
                                        checkBoxField.BackgroundColor = BaseColor.WHITE;
                                        checkBoxField.BorderColor = BaseColor.BLACK;

                                        // Create checked appearance
                                        PdfAppearance yes_app = checkBoxField.GetAppearance(false, true);
                                        // Create unchecked appearance
                                        PdfAppearance off_app = checkBoxField.GetAppearance(false, false);
                                        // Get a PdfFormField object for the check box
                                        PdfFormField field1 = checkBoxField.CheckField;
                                        // The on state is named by the export value with its first
                                        // character dropped, the same value given to the
                                        // RadioCheckField. The off state is named Off.
                                        field1.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, exportVal, yes_app);
                                        field1.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", off_app);

                                        field1.FieldName = fieldName;
                                        field1.UserName = tooltip;

                                        // The same AP dictionary object goes on the field widget
                                        // and, when a kid matched, on that kid as well.
                                        PdfDictionary fldDict = field1.GetAsDict(PdfName.AP);
                                        widget.Put(PdfName.AP, fldDict);

                                        if (ChkBoxWidget != null)
                                        {
                                            ChkBoxWidget.Put(PdfName.AP, fldDict);

                                            // On a rotated page the rectangle is mapped back into
                                            // the page's unrotated space. At 90 degrees the new x
                                            // values come from distances below the page top, and
                                            // the new y values from the left and right edges.
                                            if (_pageRotation == 90)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(PageRect.Top - rect1.Bottom, rect1.Left, PageRect.Top - rect1.Top, rect1.Right);
                                                ChkBoxWidget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else if (_pageRotation == 180)
                                            {
                                                // At 180 degrees both axes are mirrored against the
                                                // page's right edge and top.
                                                PdfRectangle pdfRect = new PdfRectangle(PageRect.Right - rect1.Left, PageRect.Top - rect1.Bottom, PageRect.Right - rect1.Right, PageRect.Top - rect1.Top);
                                                ChkBoxWidget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else if (_pageRotation == 270)
                                            {
                                                // At 270 degrees the x values come from the
                                                // rectangle's bottom and top, and the y values from
                                                // distances to the page's right edge.
                                                PdfRectangle pdfRect = new PdfRectangle(rect1.Bottom, PageRect.Right - rect1.Left, rect1.Top, PageRect.Right - rect1.Right);
                                                ChkBoxWidget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else
                                                ChkBoxWidget.Put(PdfName.RECT, new PdfArray(new float[] { llx, PageRect.Height - lly, urx, PageRect.Height - ury }));
                                        }
                                        else
                                        {
                                            // Without a matched kid, the same rotation mapping is
                                            // applied to the widget that had its own Rect.
                                            if (_pageRotation == 90)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(PageRect.Top - rect1.Bottom, rect1.Left, PageRect.Top - rect1.Top, rect1.Right);
                                                widget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else if (_pageRotation == 180)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(PageRect.Right - rect1.Left, PageRect.Top - rect1.Bottom, PageRect.Right - rect1.Right, PageRect.Top - rect1.Top);
                                                widget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else if (_pageRotation == 270)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(rect1.Bottom, PageRect.Right - rect1.Left, rect1.Top, PageRect.Right - rect1.Right);
                                                widget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else
                                                widget.Put(PdfName.RECT, new PdfArray(new float[] { llx, PageRect.Height - lly, urx, PageRect.Height - ury }));
                                        }

                                        // Marks the document as changed, and only when a rewrite
                                        // happened.
                                        SetDirtyFlag();
                                    }

                                }
                            }
                        }

                    }
                }

                // A signed document leaves this method with _dirty false, whatever its value was
                // before.
                if (SignedDoc)
                {
                    _dirty = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a bad number in the tag or dialog, a short tag or a PDF
                // error, is shown to the user instead of being thrown, and the finally block still
                // runs.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Both objects are closed on every path, so the caller must open a new reader and
                // stamper before the next edit. Closing the stamper writes out its document.
                if (_stamper != null)
                    _stamper.Close();
                if (_reader != null)
                    _reader.Close();
            }
        }

        /// <summary>
        /// Follows the same flow as ShowCheckBoxProperties for a list box. It reads the font,
        /// multi-select flag, default value, tooltip and placement, shows frmListBoxProp, and on OK
        /// rebuilds the appearance and rectangle if the position or size changed. Unlike the check
        /// box, width and height are not squared. tagData needs at least eleven parts.
        /// </summary>
        private void ShowListBoxProperties(AcroFields acroFlds, string tagData, Rectangle pageRect)
        {
            try
            {
                string fldTxtColor = string.Empty, fldFontStyle = string.Empty;
                int fldFontSize = 0;
                string fldFontName = string.Empty;
                bool FieldLocked = false;
                bool found = false;
                bool MultipleSelection = false;
                bool SignedDoc = false;
                string tooltip = string.Empty;
                string tempXPos = string.Empty, tempYPos = string.Empty,
                    tempfldWidth = string.Empty, tempfldHeight = string.Empty;
                PdfNumber Flags = null;
                PdfArray Rect = null;
                PdfString DV = null;
                string[] ListboxArray = tagData.Split(';');
                // The list-box tag layout differs from the check-box one. Index 2 is the lock
                // flag, indexes 3 to 6 are the edges, index 9 is the kid index and index 10 is the
                // name. A kid index that is not a whole number throws here.
                string fieldName = ListboxArray[10];
                string rectLeft = ListboxArray[3];
                string rectBottom = ListboxArray[4];
                string rectRight = ListboxArray[5];
                string rectTop = ListboxArray[6];
                int kidIndex = Convert.ToInt32(ListboxArray[9]);

                // Only the exact text "False" unlocks the field; any other text counts as locked.
                if (ListboxArray[2] == "False")
                    FieldLocked = false;
                else
                    FieldLocked = true;
                AcroFields.Item fld = acroFlds.GetFieldItem(fieldName);
                // The positions are fetched here for the font helper, and the same lookup is
                // repeated below for the widget search.
                FieldPositionList fldPosition = acroFlds.GetFieldPositions(fieldName);
                if (fld != null)
                {
                    PdfDictionary widget = fld.GetWidget(0);
                    if (widget != null)
                    {
                        PdfDictionary widgetValue = fld.GetValue(0);
                        // Fills the four font values by reference from the field's first value
                        // dictionary and its positions. They are passed to the dialog; the rebuilt
                        // list field below sets no font from them.
                        GetFontdataFromdictionary(ref fldTxtColor, ref fldFontSize, ref fldFontStyle,
                            ref fldFontName, fldPosition, widgetValue,
                            fld, false, kidIndex);

                        DV = widget.GetAsString(PdfName.DV);
                        Flags = null;
                        Flags = widget.GetAsNumber(PdfName.FF);
                        // When the widget has no Ff entry, the parent's default value replaces the
                        // widget's, even if the parent has none.
                        if (Flags == null)
                        {
                            PdfDictionary Parent = widget.GetAsDict(PdfName.PARENT);
                            if (Parent != null)
                            {
                                DV = Parent.GetAsString(PdfName.DV);
                                Flags = null;
                                Flags = Parent.GetAsNumber(PdfName.FF);
                                // Multiple selection is on when the FF_MULTISELECT bit is set; if
                                // neither dictionary has flags it stays off.
                                if (Flags != null)
                                    if ((Flags.IntValue & PdfFormField.FF_MULTISELECT) == PdfFormField.FF_MULTISELECT)
                                    {
                                        MultipleSelection = true;
                                    }
                            }
                        }
                        else
                        {
                            if ((Flags.IntValue & PdfFormField.FF_MULTISELECT) == PdfFormField.FF_MULTISELECT)
                            {
                                MultipleSelection = true;
                            }
                        }

                        //Tool Tip
                        PdfString TU = widget.GetAsString(PdfName.TU);
                        // Same lookup order as for the check box: the widget first, then its
                        // parent.
                        if (TU == null)
                        {
                            PdfDictionary TUParent = widget.GetAsDict(PdfName.PARENT);
                            if (TUParent != null)
                            {
                                TU = TUParent.GetAsString(PdfName.TU);
                                if (TU != null)
                                {
                                    tooltip = TU.ToUnicodeString();
                                }
                            }
                        }
                        else
                        {
                            tooltip = TU.ToUnicodeString();
                        }



                        PdfDictionary ListBoxWidget = null;
                        FieldPositionList fldPosition1 = acroFlds.GetFieldPositions(fieldName);

                        //Get Widget
                        if (fldPosition1.Count > 0)
                        {
                            for (int index = 0; index < fldPosition1.Count; index++)
                            {
                                widget = null;
                                // With several positions, the merged value dictionary at each
                                // index is searched instead of the widget dictionary, and the AP
                                // and Rect below are written to that dictionary.
                                if (fldPosition1.Count > 1)
                                {
                                    widget = fld.GetValue(index);
                                }
                                else
                                {
                                    widget = fld.GetWidget(index);
                                }
                                Rect = widget.GetAsArray(PdfName.RECT);

                                if (Rect == null)
                                {
                                    if (widget.GetAsArray(PdfName.KIDS) != null)
                                    {
                                        PdfArray widArray = widget.GetAsArray(PdfName.KIDS);
                                        for (int cnt = 0; cnt < widArray.Size; cnt++)
                                        {
                                            ListBoxWidget = null;
                                            ListBoxWidget = widArray.GetAsDict(cnt);
                                            if (ListBoxWidget != null)
                                            {
                                                // Same containment test as the check box, with every
                                                // edge rounded to a whole number before comparing.
                                                if ((Convert.ToInt32(float.Parse(rectLeft, _ixsaLiaCulture)) >= Convert.ToInt32(fldPosition1[index].position.Left)) &&
                                                    (Convert.ToInt32(float.Parse(rectRight, _ixsaLiaCulture)) <= Convert.ToInt32(fldPosition1[index].position.Right)) &&
                                                   (Convert.ToInt32(float.Parse(rectTop, _ixsaLiaCulture)) <= Convert.ToInt32(fldPosition1[index].position.Top)) &&
                                                   (Convert.ToInt32(float.Parse(rectBottom, _ixsaLiaCulture)) >= Convert.ToInt32(fldPosition1[index].position.Bottom)))
                                                {

                                                    tempXPos = string.Empty;
                                                    tempYPos = string.Empty;
                                                    tempfldWidth = string.Empty;
                                                    tempfldHeight = string.Empty;


                                                    tempXPos = fldPosition1[index].position.Left.ToString();
                                                    tempYPos = fldPosition1[index].position.Bottom.ToString();
                                                    tempfldWidth = fldPosition1[index].position.Width.ToString();
                                                    tempfldHeight = fldPosition1[index].position.Height.ToString();
                                                    found = true;
                                                    break;
                                                }
                                                index = index + 1;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if ((Convert.ToInt32(float.Parse(rectLeft, _ixsaLiaCulture)) >= Convert.ToInt32(fldPosition1[index].position.Left)) && (Convert.ToInt32(float.Parse(rectRight, _ixsaLiaCulture)) <= Convert.ToInt32(fldPosition1[index].position.Right)) &&
                                        (Convert.ToInt32(float.Parse(rectTop, _ixsaLiaCulture)) <= Convert.ToInt32(fldPosition1[index].position.Top)) && (Convert.ToInt32(float.Parse(rectBottom, _ixsaLiaCulture)) >= Convert.ToInt32(fldPosition1[index].position.Bottom)))
                                    {

                                        tempXPos = string.Empty;
                                        tempYPos = string.Empty;
                                        tempfldWidth = string.Empty;
                                        tempfldHeight = string.Empty;

                                        tempXPos = fldPosition1[index].position.Left.ToString();
                                        tempYPos = fldPosition1[index].position.Bottom.ToString();
                                        tempfldWidth = fldPosition1[index].position.Width.ToString();
                                        tempfldHeight = fldPosition1[index].position.Height.ToString();
                                        found = true;
                                        break;
                                    }
                                }
                                if (found)
                                    break;
                            }
                        }

                        // Nothing is shown when no placed rectangle contains the tag's edges.
                        if (found)
                        {
                            acroFlds.GetListSelection(fieldName);
                            // The display texts fill the dialog; the export values are used only
                            // to find the position of the default value.
                            string[] ListboxItems = acroFlds.GetListOptionDisplay(fieldName);
                            string[] ExportList = acroFlds.GetListOptionExport(fieldName);

                            frmListBoxProp frmObj = new frmListBoxProp();
                            frmObj.ShowProperties = true;
                            frmObj.ListBoxName = fieldName;
                            frmObj.tooltip = tooltip;
                            frmObj.MultipleSelection = MultipleSelection;
                            frmObj.ListItems = ListboxItems;
                            frmObj.FieldXPosition = Convert.ToString(float.Parse(tempXPos) - _cropLeft);
                            // Same crop-relative, top-down conversion as the check box. Width and
                            // height go to the dialog exactly as read.
                            frmObj.FieldYPosition = (pageRect.Height - (float.Parse(tempYPos, _ixsaLiaCulture) + float.Parse(tempfldHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop)).ToString();
                            frmObj.FieldWidth = tempfldWidth;
                            frmObj.FieldHeight = tempfldHeight;
                            frmObj.PageWidth = pageRect.Width;
                            frmObj.PageHeight = pageRect.Height;
                            frmObj.FieldLocked = FieldLocked;
                            frmObj.FontName = fldFontName;
                            frmObj.FontSize = fldFontSize;
                            frmObj.FontStyle = fldFontStyle;
                            frmObj.FontColor = fldTxtColor;
                            frmObj.DesignerMode = true;
                            if (_reader.AcroFields.GetSignatureNames().Count > 0)
                            {
                                SignedDoc = true;
                            }
                            else
                            {
                                SignedDoc = false;
                            }
                            frmObj.SignedDoc = SignedDoc;

                            if (_reader != null)
                            {
                                if (_reader.IsEncrypted())
                                {
                                    frmObj.Securedoc = true;
                                }
                                else
                                    frmObj.Securedoc = false;
                            }
                            frmObj.AnyExceptExtractPage = _securedDoc;
                            if (DV != null)
                            {
                                // The first export value equal to the default selects that row.
                                // With no match, or no default, SelectedItemIndex is not set here.
                                for (int index = 0; index < ExportList.Length; index++)
                                {
                                    if (ExportList[index] == DV.ToUnicodeString())
                                    {
                                        frmObj.SelectedItemIndex = index;
                                        break;
                                    }
                                }
                            }
                            DialogResult diagResult = frmObj.ShowDialog();
                            if (diagResult == DialogResult.OK)
                            {
                                // Locked fields and signed documents are never rewritten.
                                if (FieldLocked == false && _reader.AcroFields.GetSignatureNames().Count == 0)
                                {
                                    // The current values are rounded and compared as text with the
                                    // dialog's strings; any difference triggers the rebuild.
                                    tempXPos = Convert.ToString(Math.Round(float.Parse(tempXPos) - _cropLeft));
                                    string newYPos = Math.Round(pageRect.Height - (float.Parse(tempYPos, _ixsaLiaCulture) + float.Parse(tempfldHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop)).ToString();
                                    if ((tempXPos != frmObj.FieldXPosition) || (newYPos != frmObj.FieldYPosition) ||
                                        (Math.Round(float.Parse(tempfldWidth)).ToString() != frmObj.FieldWidth) ||
                                        (Math.Round(float.Parse(tempfldHeight)).ToString() != frmObj.FieldHeight))
                                    {
                                        // Here the crop offsets are added straight into urx and
                                        // ury, because no squaring step comes in between. Example:
                                        // X 64, Y 22, width 120, height 40, crop left 36 and
                                        // offset 50 give llx 100, lly 72, urx 220 and ury 112.
                                        float llx = float.Parse(frmObj.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                                        float lly = float.Parse(frmObj.FieldYPosition, _ixsaLiaCulture) + (_ActualPageHeight - _CropTop);
                                        float urx = float.Parse(frmObj.FieldXPosition, _ixsaLiaCulture) + float.Parse(frmObj.FieldWidth, _ixsaLiaCulture) + _cropLeft;
                                        float ury = float.Parse(frmObj.FieldYPosition, _ixsaLiaCulture) + float.Parse(frmObj.FieldHeight, _ixsaLiaCulture) + (_ActualPageHeight - _CropTop);
                                        // Flipped against the page height as for the check box, so
                                        // the example gives 100, 720, 220, 680.
                                        Rectangle rectVal = new Rectangle(llx, pageRect.Height - lly, urx, pageRect.Height - ury);

                                        TextField listField;
                                        // The TextField only produces the list appearance from the
                                        // dialog's items and selected index; it is not added to
                                        // the document. The multi-select option comes from the
                                        // field as it was read, not from the dialog.
                                        listField = new TextField(_stamper.Writer, rectVal, frmObj.ListBoxName);
                                        if (MultipleSelection)
                                        {
                                            listField.Options = TextField.MULTISELECT;
                                        }

                                        listField.Choices = frmObj.ListItems;
                                        listField.ChoiceSelection = frmObj.SelectedItemIndex;
                                        PdfFormField field = listField.GetListField();

                                        // Only the AP and Rect entries of the existing
                                        // dictionaries are replaced.
                                        PdfObject appearance = field.Get(PdfName.AP);
                                        widget.Put(PdfName.AP, appearance);

                                        if (ListBoxWidget != null)
                                        {
                                            ListBoxWidget.Put(PdfName.AP, appearance);

                                            // Same rotation mapping as the check box: 90 and 270
                                            // swap the axes, 180 mirrors both, and any other value
                                            // keeps the rectangle.
                                            if (_pageRotation == 90)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(pageRect.Top - rectVal.Bottom, rectVal.Left, pageRect.Top - rectVal.Top, rectVal.Right);
                                                ListBoxWidget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else if (_pageRotation == 180)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(pageRect.Right - rectVal.Left, pageRect.Top - rectVal.Bottom, pageRect.Right - rectVal.Right, pageRect.Top - rectVal.Top);
                                                ListBoxWidget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else if (_pageRotation == 270)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(rectVal.Bottom, pageRect.Right - rectVal.Left, rectVal.Top, pageRect.Right - rectVal.Right);
                                                ListBoxWidget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else
                                                ListBoxWidget.Put(PdfName.RECT, new PdfArray(new float[] { llx, pageRect.Height - lly, urx, pageRect.Height - ury }));

                                        }
                                        else
                                        {
                                            // Without a matched kid, the mapped rectangle goes
                                            // onto the dictionary searched above.
                                            if (_pageRotation == 90)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(pageRect.Top - rectVal.Bottom, rectVal.Left, pageRect.Top - rectVal.Top, rectVal.Right);
                                                widget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else if (_pageRotation == 180)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(pageRect.Right - rectVal.Left, pageRect.Top - rectVal.Bottom, pageRect.Right - rectVal.Right, pageRect.Top - rectVal.Top);
                                                widget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else if (_pageRotation == 270)
                                            {
                                                PdfRectangle pdfRect = new PdfRectangle(rectVal.Bottom, pageRect.Right - rectVal.Left, rectVal.Top, pageRect.Right - rectVal.Right);
                                                widget.Put(PdfName.RECT, pdfRect);
                                            }
                                            else
                                                widget.Put(PdfName.RECT, new PdfArray(new float[] { llx, pageRect.Height - lly, urx, pageRect.Height - ury }));
                                        }
                                        // Set only after a rewrite.
                                        SetDirtyFlag();
                                    }
                                }
                            }
                        }
                    }
                }

                // A signed document leaves this method with _dirty false.
                if (SignedDoc)
                {
                    _dirty = false;
                }
            }
            catch (Exception ex)
            {
                // Errors from the tag, the dialog's strings or the PDF are shown to the user and
                // not thrown.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer",
              MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Closed on every path, as in ShowCheckBoxProperties, so a fresh reader and
                // stamper are needed before the next call.
                if (_stamper != null)
                    _stamper.Close();
                if (_reader != null)
                    _reader.Close();
            }
        }
    }
}
