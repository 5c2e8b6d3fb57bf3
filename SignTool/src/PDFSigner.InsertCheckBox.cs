/*
 * Adds a check box form field, or a group of check box widgets, to the PDF page selected in the
 * navigation list, after the user fills in a properties dialog. InsertCheckBox reads the page size
 * and rotation, clamps the drawn rectangle to the page and makes it square, then hands position
 * and size to frmCheckBoxProp. Each entry of the dialog's CheckBoxList is a delimited string that
 * describes one widget. A PdfStamper over the shared _reader writes to a temporary file. It either
 * creates a new field or attaches new widgets under an existing field of the same name, and the
 * temporary file's bytes then replace _pdfFile. The shared _reader and _stamper fields are
 * reopened here, and the finally block closes them whenever they are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Security.Cryptography.X509Certificates;
using INTERSIGNLib;
using System.Security.Permissions;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Xml.XPath;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        #region InsertCheckBox
        /// <summary>
        /// Returns false when the user cancels, when the temporary file cannot be set up or copied
        /// back, or when an exception reaches the outer catch. Returns true after a successful
        /// save, when OK comes back with an empty list, or when the dialog ends with a result other
        /// than OK or Cancel. The tooltip, check and exportValue arguments only seed the dialog
        /// when _ispaste is true. The exportValue parameter is then reused as a local for the
        /// resolved export value.
        /// </summary>
        private bool InsertCheckBox(string tooltip, bool check, bool _ispaste, string exportValue)
        {
            // Any exception thrown below lands in the outer catch, which shows the message and
            // returns false. Examples are a non-numeric page item in int.Parse, or an entry string
            // with fewer pieces than the indexes read.
            try
            {
                // A separate, short-lived reader is used only to measure the target page. It is
                // closed before the dialog is shown.
                PdfReader sizeReader = null;

                // When the document needs an open password, the password string is turned into
                // bytes with _encoding and passed to PdfReader. The same choice is repeated each
                // time a reader is opened below.
                if (_secureWithOpenPwd)
                {
                    sizeReader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    sizeReader = new PdfReader(_pdfFile);
                }

                string _PdfPageNo = string.Empty;
                // The page number is the text of the item selected in the navigation combo box,
                // and it is parsed with int.Parse at each use. PdfReader page numbers start at 1.
                _PdfPageNo = hToolcmbNavigation.SelectedItem.ToString();
                // GetPageSizeWithRotation swaps width and height for pages rotated by 90 or 270
                // degrees, so the clamp below works on the page as displayed. The rotation itself
                // is kept for the widgets' /MK rotation and for the drawn appearances.
                iTextSharp.text.Rectangle pageSize = sizeReader.GetPageSizeWithRotation(int.Parse(_PdfPageNo));
                int pageRotation = sizeReader.GetPageRotation(int.Parse(_PdfPageNo));

                // Height and width are taken as differences of the box edges, so a page box whose
                // lower-left corner is not at zero still gives its true size.
                float PdfPageHeight = pageSize.Top - pageSize.Bottom;
                float PdfPageWidth = pageSize.Right - pageSize.Left;

                // Clamps the far corner of the drawn rectangle to the page. For example, on a
                // 612-point-wide page a drag ending at x = 640 is cut back to 612. Only the far
                // corner is checked; _x1Pos and _y1Pos are used as they are.
                if (this._x2Pos > PdfPageWidth)
                    this._x2Pos = PdfPageWidth;

                if (this._y2Pos > PdfPageHeight)
                    this._y2Pos = PdfPageHeight;


                // Closes the measuring reader; the page size and rotation have already been copied
                // into locals.
                if (sizeReader != null)
                    sizeReader.Close();


                // These two steps make the rectangle square by shrinking the longer side to the
                // shorter one. With x from 10 to 50 and y from 20 to 40, the width 40 exceeds the
                // height 20, so _x2Pos becomes 30. The second test then compares 20 with 20 and
                // changes nothing. Because the first step only ever reduces the width to the
                // height, at most one of the two steps changes a value.
                if (this._x2Pos - this._x1Pos > this._y2Pos - this._y1Pos)
                    this._x2Pos = this._x1Pos + (this._y2Pos - this._y1Pos);

                if (this._y2Pos - this._y1Pos > this._x2Pos - this._x1Pos)
                    this._y2Pos = this._y1Pos + (this._x2Pos - this._x1Pos);

                //Create dialog box object for check box properties
                frmCheckBoxProp objInsertCheck = new frmCheckBoxProp();
                objInsertCheck.ShowProperties = false;
                // The dialog receives the file path, the open password and the flag saying whether
                // that password is needed. These match how this method opens its own readers.
                objInsertCheck.PDFFileName = this._pdfFile;

                objInsertCheck.strOwnerPassword = this._openPwd;
                objInsertCheck.SecurewithOpenPwd = this._secureWithOpenPwd;

                // Only a paste preloads the dialog with the caller's tooltip, checked state and
                // export value. For a fresh insert these arguments are ignored and the dialog
                // starts with its own values.
                if (_ispaste)
                {
                    objInsertCheck._ispaste = true;
                    objInsertCheck.ChkBoxToolTip = tooltip;
                    objInsertCheck.ChkBoxCheckedState = check;
                    objInsertCheck.ChkBoxExportValue = exportValue;
                }

                // Position and size go to the dialog as strings, and are parsed back later with
                // _ixsaLiaCulture. The dialog may change them.
                objInsertCheck.FieldXPosition  =  Convert.ToString(_x1Pos);
                objInsertCheck.FieldYPosition = Convert.ToString(_y1Pos);
                // Width and height come from the clamped and squared corners, so the dialog opens
                // with equal values, for example 20 and 20.
                objInsertCheck.FieldWidth = (_x2Pos - _x1Pos).ToString();
                objInsertCheck.FieldHeight = (_y2Pos - _y1Pos).ToString();
                objInsertCheck.PageNo = int.Parse(_PdfPageNo);
                objInsertCheck.DesignerMode = true;

                //Show Check box Properties dialog
                System.Windows.Forms.DialogResult result = objInsertCheck.ShowDialog();

                // Only OK goes on to edit the document. Cancel returns false, and any other result
                // falls through to the final return true without touching the file.
                if (result == DialogResult.OK)
                {
                    // Each entry describes one widget. After splitting on _endSeperator, the
                    // pieces are read by position. Index 0 is the field name, 1 the user name used
                    // as tooltip, and 2 the export value. Index 3 is the checked state as "True",
                    // 4 and 5 are x and y, and 6 and 7 are width and height. Index 8 is a "True"
                    // flag that makes the export value the field's /DV default. One entry takes
                    // the single-field path; more than one takes the group path.
                    List<string> listFields = objInsertCheck.CheckBoxList;

                    // An empty list means there is nothing to add, and the method returns true
                    // without opening a stamper.
                    if (listFields.Count > 0)
                    {
                        if (listFields.Count == 1)
                        {
                            // StringSplitOptions.None keeps empty pieces. An empty user name or
                            // export value therefore still occupies its index, and later positions
                            // do not shift.
                            string[] strFieldProperties = listFields[0].Split(new string[] { this._endSeperator }, StringSplitOptions.None);

                            // The field name decides whether a new field is created or an existing
                            // one is extended. The user name is written as the tooltip only when
                            // it is not empty.
                            string chkBoxFieldName = strFieldProperties[0].ToString();
                            string chkBoxUserName = strFieldProperties[1].ToString();
                            string chkBoxExportValue = strFieldProperties[2].ToString();
                            string chkBoxCheckState = strFieldProperties[3].ToString();
                            // Only the exact text "True" counts as checked; any other value,
                            // including "true", leaves the box unchecked.
                            bool isCheck=false;
                            if (chkBoxCheckState == "True")
                                isCheck=true;
                            else
                                isCheck = false;
                  
                            //Create a rectangle where the check box should be placed.
                            float lowerLeftX1 = float.Parse(objInsertCheck.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                            // In the single-field path, the coordinates come from the dialog's
                            // properties, not from the entry string. Y is measured downward from
                            // the top plus the crop offset and is flipped below. Take _cropLeft 0,
                            // _ActualPageHeight equal to _CropTop, a 792-point page, x 50, y 100
                            // and size 20: lowerLeftY1 is 100, upperRightY is 120, and the
                            // rectangle becomes (50, 672) to (70, 692).
                            float lowerLeftY1 = float.Parse(objInsertCheck.FieldYPosition, _ixsaLiaCulture) + (this._ActualPageHeight - this._CropTop);
                            float upperRightX = float.Parse(objInsertCheck.FieldXPosition, _ixsaLiaCulture) + float.Parse(objInsertCheck.FieldWidth, _ixsaLiaCulture) + _cropLeft;
                            float upperRightY = float.Parse(objInsertCheck.FieldYPosition, _ixsaLiaCulture) + float.Parse(objInsertCheck.FieldHeight, _ixsaLiaCulture) + (this._ActualPageHeight - this._CropTop);
                     

                            // The Rectangle constructor takes lower-left x, lower-left y,
                            // upper-right x and upper-right y. Subtracting from the page height
                            // turns the top-down designer coordinates into PDF's bottom-up space.
                            // That is why the lower designer edge, upperRightY, gives the lower
                            // PDF y.
                            iTextSharp.text.Rectangle fieldRect = new iTextSharp.text.Rectangle(lowerLeftX1, PdfPageHeight - upperRightY, upperRightX, (PdfPageHeight - lowerLeftY1));

                            // _reader is a class field shared with the stamper and the finally
                            // block. It is reopened from the file on disk, so the stamper starts
                            // from what is currently saved.
                            _reader = null;
                            if (_secureWithOpenPwd)
                            {
                                _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                            }
                            else
                            {
                                _reader = new PdfReader(_pdfFile);
                            }


                            // Get the system's temporary directory path.
                            string strTempPath = Path.GetTempPath();

                            // Ensure that strTempPath has a valid value.
                            if (!Directory.Exists(strTempPath))
                            {
                                MessageBox.Show("Unable to locate temporary directory path.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // Returning here leaves _reader open until the finally block
                                // closes it.
                                return false;
                            }
                            // _stamper is cleared first, so the finally block never closes a
                            // stamper left over from an earlier call.
                            _stamper = null;
                            FileStream _tempStream = null;
                            try
                            {
                                // The temporary name is the PDF's file name without its extension,
                                // plus the tick count, in the temp folder. For example, form.pdf
                                // with a tick count of 123456 becomes form123456.tmp. For a name
                                // with no dot, LastIndexOf gives -1, Remove throws, and the
                                // general catch below reports it.
                                string name = Path.GetFileName(_pdfFile);
                                strTempPath = strTempPath + name.Remove(name.LastIndexOf(".")) + Environment.TickCount.ToString() + ".tmp";
                                // The stream is assigned inside the constructor call, so the catch
                                // blocks can close it if PdfStamper throws after the file was
                                // created. The '\0' version character keeps the source PDF's
                                // version.
                                _stamper = new PdfStamper(_reader, _tempStream = new FileStream(strTempPath, FileMode.Create), '\0');

                            }
                            catch (DocumentException)
                            {
                                // A DocumentException is reported with a fixed reading message;
                                // any other failure shows its own text. Both close the temporary
                                // stream if it was opened and return false.
                                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                if (_tempStream != null)
                                    _tempStream.Close();
                                return false;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                if (_tempStream != null)
                                    _tempStream.Close();
                                return false;
                            }
       
                            // GetFieldItem looks the name up among the document's existing form
                            // fields and returns null when none matches. Null selects the
                            // new-field path; a match selects the path that adds another widget to
                            // that field.
                            AcroFields af = _stamper.AcroFields;
                            AcroFields.Item item = af.GetFieldItem(chkBoxFieldName);
                            // The exportValue argument is overwritten here. An empty export value
                            // from the dialog becomes "Yes"; otherwise the dialog's value is used
                            // as typed.
                            exportValue = string.Empty;
                            if(chkBoxExportValue== string.Empty )
                                exportValue="Yes";
                            else
                                exportValue=chkBoxExportValue;


                            // checkField is not added to the document; it only draws the
                            // appearance streams. GetAppearance(false, true) gives the checked
                            // look and GetAppearance(false, false) the unchecked one. Both use a
                            // white background, a black border and the page rotation.
                            RadioCheckField checkField = null;
                            checkField = new RadioCheckField(_stamper.Writer, fieldRect, chkBoxFieldName, exportValue);
                            checkField.Rotation = pageRotation;
                            checkField.CheckType = RadioCheckField.TYPE_CHECK;
                            checkField.BackgroundColor =  BaseColor.WHITE;
                            checkField.BorderColor = BaseColor.BLACK;
                            PdfAppearance onn = checkField.GetAppearance(false, true);
                            PdfAppearance app = checkField.GetAppearance(false, false);
                            // checkBox is the field dictionary that holds the name, the user name
                            // and the value. In the new-field case, the widget annotation built
                            // below hangs from it as its only kid.
                            PdfFormField checkBox = PdfFormField.CreateCheckBox(_stamper.Writer);
                            checkBox.FieldName = chkBoxFieldName;
                            if (chkBoxUserName != string.Empty)
                            {
                                checkBox.UserName = chkBoxUserName;
                            }


                            // A new field is built as a parent field plus one separate widget
                            // annotation, linked both ways. The widget's /Parent points to
                            // checkBox, and checkBox's /Kids lists the widget.
                            if (item == null)
                            {
                                PdfAnnotation checkWidget = new PdfAnnotation(_stamper.Writer, fieldRect);
                                checkWidget.Put(PdfName.TYPE, PdfName.ANNOT);
                                checkWidget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                                checkWidget.MKBackgroundColor = BaseColor.WHITE;
                                checkWidget.MKBorderColor = BaseColor.BLACK;
                                checkWidget.MKRotation = pageRotation;
                                // Assigning Flags replaces any earlier annotation flags with print
                                // only, so the box is printed with the page.
                                checkWidget.Flags = PdfAnnotation.FLAGS_PRINT;

                                checkWidget.Put(PdfName.PARENT, checkBox.IndirectReference);


                                // Invert highlighting makes viewers invert the box's colors while
                                // it is being pressed.
                                checkWidget.SetHighlighting(PdfAnnotation.HIGHLIGHT_INVERT);

                                // A checked entry always sets /V. The widget only starts in its on
                                // state, and /DV is only set, when index 8 is "True". For example,
                                // index 3 "True" with index 8 "False" stores /V as the export
                                // value while /AS is Off.
                                if (isCheck)
                                {
                                    if (strFieldProperties[8] == "True")
                                    {
                                        checkBox.DefaultValueAsName = exportValue;
                                        checkWidget.AppearanceState = exportValue;
                                    }
                                    else
                                    {
                                        checkWidget.AppearanceState = "Off";
                                    }

                                    checkBox.ValueAsName = exportValue;
                                }
                                else
                                {
                                    checkWidget.AppearanceState = "Off";
                                }

                                // The two normal appearances are stored under the export value and
                                // under "Off". Every branch sets /AS to one of these two names.
                                checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, exportValue, onn);
                                checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", app);

                                // The widget is placed on the page, its reference goes into the
                                // parent's /Kids, and the parent is added last on the same page.
                                // AddAnnotation with a form field also registers it among the
                                // document's fields.
                                _stamper.AddAnnotation(checkWidget, int.Parse(_PdfPageNo));


                                PdfArray array = new PdfArray();
                                array.Add(checkWidget.IndirectReference);
                                checkBox.Put(PdfName.KIDS, array);

                                _stamper.AddAnnotation(checkBox, int.Parse(_PdfPageNo));
                            }
                            else
                            {
                                // For an existing field, a new widget is built the same way. It is
                                // then attached to the field's parent if there is one, or to a
                                // newly created parent that takes over the field-level entries of
                                // the current single widget.
                                PdfAnnotation checkWidget = new PdfAnnotation(_stamper.Writer, fieldRect);
                                checkWidget.Put(PdfName.TYPE, PdfName.ANNOT);
                                checkWidget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                                checkWidget.MKBackgroundColor = BaseColor.WHITE;
                                checkWidget.MKBorderColor = BaseColor.BLACK;
                                checkWidget.MKRotation = pageRotation;
                                checkWidget.Flags = PdfAnnotation.FLAGS_PRINT;
                                // This is the starting /AS of the added widget. The branches below
                                // may still switch it on or off, depending on the field's current
                                // value.
                                if (isCheck)
                                {
                                    if (strFieldProperties[8] == "True")
                                        checkWidget.AppearanceState = exportValue;
                                    else
                                        checkWidget.AppearanceState = "Off";
                                }
                                else
                                {
                                    checkWidget.AppearanceState = "Off";
                                }

                                checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, exportValue, onn);
                                checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", app);


                                // GetMerged(0) gives the first widget's dictionary merged with the
                                // entries it inherits from its parent. So /FF, /DV, /V, /FT and
                                // /Kids read from it may come from the parent.
                                PdfDictionary dictionary = item.GetMerged(0);
                                PdfNumber ff_flag = dictionary.GetAsNumber(PdfName.FF);
                                PdfObject defaultValue = dictionary.Get(PdfName.DV);
                                PdfObject field_value = dictionary.Get(PdfName.V);
                                PdfObject field_type = dictionary.Get(PdfName.FT);


                                // A /Parent means the field is already split into a parent and
                                // widget kids, and the new widget joins those kids. Without one,
                                // the field and its single widget share one dictionary, and the
                                // else branch splits them.
                                PdfDictionary parent = dictionary.GetAsDict(PdfName.PARENT);
                                if (parent != null)
                                {
                                    if (chkBoxUserName != string.Empty)
                                    {
                                        // The user name is stored as the parent's /TU tooltip in
                                        // UTF-16 big-endian, which is what "UnicodeBig" selects.
                                        // An empty user name leaves any existing /TU as it is.
                                        parent.Put(PdfName.TU, new PdfString(chkBoxUserName, "UnicodeBig"));
                                    }

                                    // /Kids is taken from the merged dictionary, that is, from the
                                    // parent. If it is missing, no widget is added and the stamper
                                    // still writes the document unchanged.
                                    PdfArray array = dictionary.GetAsArray(PdfName.KIDS);
                                    if (array != null)
                                    {
                                        // When the new widget is checked, every existing kid is
                                        // switched to match. A kid's on name is its /N appearance
                                        // key other than /Off. A kid whose on name differs from
                                        // the export value is set Off; one that equals it is set
                                        // on. Kids without /AS are left alone.
                                        if (isCheck)
                                        {
                                            for (int k = 0; k < array.Size; k++)
                                            {

                                                PdfDictionary kid = array.GetAsDict(k);
                                                if (kid != null)
                                                {
                                                    PdfDictionary ap = kid.GetAsDict(PdfName.AP);
                                                    // Each kid is read as having an /AP dictionary with
                                                    // an /N entry. A kid without them raises an
                                                    // exception, which the outer catch reports.
                                                    PdfDictionary ns = ap.GetAsDict(PdfName.N);
                                                    foreach (PdfName pn in ns.Keys)
                                                    {
                                                        // PdfName.ToString includes the leading slash. So
                                                        // "/Yes" is compared with "/Off", and Substring(1)
                                                        // gives "Yes" for the comparison with the export
                                                        // value.
                                                        if (pn.ToString() != "/Off")
                                                        {
                                                            string value = pn.ToString();
                                                            if (value.Substring(1) != exportValue)
                                                            {
                                                                PdfObject as_value = kid.Get(PdfName.AS);
                                                                if (as_value != null)
                                                                {
                                                                    kid.Put(PdfName.AS, new PdfName("Off"));
                                                                }
                                                            }
                                                            else
                                                                if (value.Substring(1) == exportValue)
                                                                {
                                                                    PdfObject as_value = kid.Get(PdfName.AS);
                                                                    if (as_value != null)
                                                                    {
                                                                        kid.Put(PdfName.AS, new PdfName(exportValue));
                                                                        // When _chkBoxDirty is set, the CheckBox controls in
                                                                        // _innerpic whose Tag, after its last ';', equals
                                                                        // this field name are ticked to follow the document.
                                                                        // For example, a Tag of "a;b;Agree" gives "Agree".
                                                                        if (_chkBoxDirty)
                                                                        {
                                                                            for (int i = 0; i < _innerpic.Controls.Count; i++)
                                                                            {
                                                                                if (_innerpic.Controls[i] is CheckBox)
                                                                                {
                                                                                    CheckBox cb = (CheckBox)_innerpic.Controls[i];
                                                                                    string fieldName = cb.Tag.ToString().Substring(cb.Tag.ToString().LastIndexOf(";") + 1);
                                                                                    if (fieldName == chkBoxFieldName)
                                                                                    {
                                                                                        cb.Checked = true;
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
                                            // After the kids are switched, the parent's /V takes
                                            // the export value, and so does /DV when index 8 is
                                            // "True". Otherwise an existing /DV is kept.
                                            if (strFieldProperties[8] == "True")
                                                parent.Put(PdfName.DV, new PdfName(exportValue));
                                            parent.Put(PdfName.V, new PdfName(exportValue));
                                        }
                                        else if (defaultValue != null)
                                        {
                                            // Unchecked, with an existing default: the default is
                                            // dropped from the parent. The new widget starts on
                                            // when index 8 is "True", or when the field's current
                                            // value already equals this export value. That current
                                            // value is read back by name from the stamper's
                                            // fields.
                                            parent.Remove(PdfName.DV);
                                            string fldStatus = _stamper.AcroFields.GetField(strFieldProperties[0]);
                                            if ((strFieldProperties[8] == "True") || (exportValue == fldStatus))
                                            {
                                                checkWidget.AppearanceState = exportValue;
                                            }
                                            else
                                            {
                                                checkWidget.AppearanceState = "Off";
                                            }
                                        }
                                        else
                                        {
                                            // Unchecked, with no default: the kids are searched
                                            // for one whose on name and current /AS both equal the
                                            // export value. When one is found, the new widget
                                            // starts on as well. Setting k to the array size
                                            // together with break ends both loops at once.
                                            for (int k = 0; k < array.Size; k++)
                                            {
                                                PdfDictionary kid = array.GetAsDict(k);
                                                if (kid != null)
                                                {
                                                    PdfDictionary ap = kid.GetAsDict(PdfName.AP);
                                                    PdfDictionary ns = ap.GetAsDict(PdfName.N);
                                                    foreach (PdfName pn in ns.Keys)
                                                    {
                                                        if (pn.ToString() != "/Off")
                                                        {
                                                            string value = pn.ToString();
                                                            if (exportValue == (value.Substring(1)))
                                                            {
                                                                PdfObject as_value = kid.Get(PdfName.AS);
                                                                if (as_value != null)
                                                                {
                                                                    if (exportValue == as_value.ToString().Substring(1))
                                                                    {
                                                                        checkWidget.AppearanceState = exportValue;
                                                                        k = array.Size;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }

                                        // The new widget is appended to the existing /Kids array
                                        // and given the same /Parent as the first kid, so it
                                        // becomes another widget of the same field. It is then
                                        // placed on the chosen page.
                                        array.Add(checkWidget.IndirectReference);
                                        PdfDictionary kid1 = array.GetAsDict(0);
                                        checkWidget.Put(PdfName.PARENT, kid1.Get(PdfName.PARENT));

                                        _stamper.AddAnnotation(checkWidget, int.Parse(_PdfPageNo));
                                    }

                                }
                                else
                                {
                                    // The new parent is made as a PdfAnnotation, which gives it a
                                    // writer reference. Its /Rect is removed below. The name and
                                    // tooltip are written as UTF-16 strings.
                                    PdfAnnotation parentField = new PdfAnnotation(_stamper.Writer, fieldRect);
                                    parentField.Put(PdfName.T, new PdfString(chkBoxFieldName, "UnicodeBig"));
                                    parentField.Put(PdfName.TU, new PdfString(chkBoxUserName, "UnicodeBig"));
                                    // This test reads the dialog's ChkBoxCheckedState property
                                    // rather than index 3 of the entry. When it is set, the
                                    // parent's /DV and /V both become the export value.
                                    if (objInsertCheck.ChkBoxCheckedState)
                                    {
                                        parentField.Put(PdfName.DV, new PdfName(exportValue));
                                        parentField.Put(PdfName.V, new PdfName(exportValue));
                                    }
                                    else
                                    {
                                        // Otherwise the old default is carried over unless it
                                        // names this export value, and the old /V is carried over
                                        // too. When that old value equals the export value, the
                                        // new widget starts on. For example, an old /V of /Yes
                                        // with an export value of Yes turns the new widget on.
                                        if (defaultValue != null)
                                        {
                                            if (defaultValue.ToString().Substring(1) != exportValue)
                                                parentField.Put(PdfName.DV, defaultValue);
                                        }

                                        if (field_value != null)
                                        {
                                            parentField.Put(PdfName.V, field_value);

                                            if (field_value.ToString().Substring(1) == exportValue)
                                            {
                                                checkWidget.AppearanceState = exportValue;
                                            }

                                        }

                                    }
                                    // Field type and flags move from the old widget to the new
                                    // parent. /Kids lists the old widget first and the new one
                                    // second.
                                    parentField.Put(PdfName.FF, ff_flag);
                                    parentField.Put(PdfName.FT, field_type);
                                    parentField.Remove(PdfName.RECT);
                                    PdfArray kids = new PdfArray();
                                    kids.Add(item.GetWidgetRef(0));
                                    kids.Add(checkWidget.IndirectReference);
                                    parentField.Put(PdfName.KIDS, kids);

                                    PdfDictionary pdfDict = item.GetValue(0);
                                    if (objInsertCheck.ChkBoxToolTip != string.Empty)
                                    {
                                        parentField.Put(PdfName.TU, new PdfString(chkBoxUserName, "UnicodeBig"));
                                    }
                                    else
                                    {

                                        PdfString tu_value = pdfDict.GetAsString(PdfName.TU);
                                        if (tu_value != null)
                                            parentField.Put(PdfName.TU, tu_value);
                                    }




                                    // If the new box is checked, the old widget's /AS is set to
                                    // its on name when that equals the export value, and to Off
                                    // otherwise, so both widgets agree with the new /V.
                                    PdfDictionary ap = pdfDict.GetAsDict(PdfName.AP);
                                    PdfDictionary ns = ap.GetAsDict(PdfName.N);
                                    foreach (PdfName pn in ns.Keys)
                                    {
                                        if (pn.ToString() != "/Off")
                                        {
                                            string value = pn.ToString();
                                            if (isCheck)
                                            {
                                                if (exportValue == value.Substring(1))
                                                {
                                                    pdfDict.Put(PdfName.AS, new PdfName(value.Substring(1)));
                                                }
                                                else
                                                {
                                                    pdfDict.Put(PdfName.AS, new PdfName("Off"));
                                                }
                                            }
                                        }

                                    }
                                    // The field-level entries are removed from the old widget's
                                    // dictionary, and it gets a /Parent pointing to the new field,
                                    // which turns it into a plain kid. The new widget points to
                                    // the same parent.
                                    pdfDict.Remove(PdfName.V);
                                    pdfDict.Remove(PdfName.DV);
                                    pdfDict.Remove(PdfName.FF);
                                    pdfDict.Remove(PdfName.T);
                                    pdfDict.Remove(PdfName.TU);
                                    pdfDict.Remove(PdfName.FT);
                                    pdfDict.Put(PdfName.PARENT, parentField.IndirectReference);
                                    checkWidget.Put(PdfName.PARENT, parentField.IndirectReference);


                                    // Both annotations are added to the page, with the parent
                                    // last.
                                    _stamper.AddAnnotation(checkWidget, int.Parse(_PdfPageNo));
                                    _stamper.AddAnnotation(parentField, int.Parse(_PdfPageNo));
                                    // The parent was the last annotation put on this page's
                                    // dictionary. Removing the final /Annots entry takes it off
                                    // the page's annotation list again, while it remains the
                                    // /Parent of both kids.
                                    PdfDictionary pg1 = this._reader.GetPageN(int.Parse(_PdfPageNo));
                                    PdfArray arr1 = pg1.GetAsArray(PdfName.ANNOTS);
                                    arr1.Remove(arr1.Size - 1);
                                }

                            }

                            // Closing the stamper writes the finished document to the temporary
                            // file. A half-second pause comes first, and the reader is closed
                            // after the stamper.
                            if (_stamper != null)
                            {
                                Thread.Sleep(500);
                                _stamper.Close();
                            }
                            if (_reader != null)
                                _reader.Close();

                            try
                            {
                                if (File.Exists(_pdfFile))
                                {
                                    // The forced collection and the wait for finalizers run before
                                    // the original is overwritten. This releases any file handle
                                    // still held by an unreachable object.
                                    GC.Collect();
                                    GC.WaitForPendingFinalizers();
                                }
                                // The original PDF is overwritten with the whole contents of the
                                // temporary file. The temporary file is then deleted and the path
                                // cleared.
                                File.WriteAllBytes(_pdfFile, File.ReadAllBytes(strTempPath));
                                if (File.Exists(strTempPath))
                                {
                                    GC.Collect();
                                    Thread.Sleep(500);
                                    File.Delete(strTempPath);
                                    strTempPath = null;
                                }
                            }
                            catch
                            {
                                // Any failure while copying back is reported as a locked file. The
                                // temporary file is deleted if it still exists, and false is
                                // returned.
                                MessageBox.Show("Unable to update the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                if (File.Exists(strTempPath))
                                {
                                    GC.Collect();
                                    Thread.Sleep(500);
                                    File.Delete(strTempPath);
                                    strTempPath = null;
                                }
                                return false;
                            }
                            return true;

                        }
                        else
                        {

                            // In the group path, the first entry's name decides whether the group
                            // joins an existing field or forms a new one. All widgets added below
                            // hang under that one field.
                            string[] strFieldPropertiesAll = listFields[0].Split(new string[] { this._endSeperator }, StringSplitOptions.None);
                            string chkBoxFieldNameAll = strFieldPropertiesAll[0].ToString();

                            _reader = null;
                            if (_secureWithOpenPwd)
                            {
                                _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                            }
                            else
                            {
                                _reader = new PdfReader(_pdfFile);
                            }
                            // Get the system's temporary directory path.
                            string strTempPath = Path.GetTempPath();

                            // Ensure that strTempPath has a valid value.
                            if (!Directory.Exists(strTempPath))
                            {
                                MessageBox.Show("Unable to locate temporary directory path.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // As in the single path, this early return leaves _reader for the
                                // finally block to close.
                                return false;
                            }
                            _stamper = null;
                            FileStream _tempStream = null;
                            try
                            {
                                string name = Path.GetFileName(_pdfFile);
                                // The temporary file is named as in the single path. The tick
                                // count suffix gives each save its own file in the temp folder.
                                strTempPath = strTempPath + name.Remove(name.LastIndexOf(".")) + Environment.TickCount.ToString() + ".tmp";
                                _stamper = new PdfStamper(_reader, _tempStream = new FileStream(strTempPath, FileMode.Create), '\0');

                            }
                            catch (DocumentException)
                            {
                                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                if (_tempStream != null)
                                    _tempStream.Close();
                                return false;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                if (_tempStream != null)
                                    _tempStream.Close();
                                return false;
                            }

                            AcroFields af = _stamper.AcroFields;
                            // Null here means the first entry's name is not yet a field in the
                            // document, so the whole group is built from scratch.
                            AcroFields.Item groupitem = af.GetFieldItem(chkBoxFieldNameAll);


                            if (groupitem == null)
                            {
                                strFieldPropertiesAll = null;

                                string[] strFieldProperties = listFields[0].Split(new string[] { this._endSeperator }, StringSplitOptions.None);

                                chkBoxFieldNameAll = string.Empty;
                                chkBoxFieldNameAll = strFieldProperties[0].ToString();

                                string chkBoxUserName = strFieldProperties[1].ToString();
                                string chkBoxExportValue = strFieldProperties[2].ToString();

                                //Create a rectangle where the first check box in the group should be placed.
                                float lowerLeftX1 = float.Parse(strFieldProperties[4], _ixsaLiaCulture) + _cropLeft;
                                // This rectangle is computed from the first entry only and feeds
                                // checkField. Each widget's own rectangle is recomputed inside the
                                // loop from that entry's pieces.
                                float lowerLeftY1 = PdfPageHeight - float.Parse(strFieldProperties[5], _ixsaLiaCulture) + (PdfPageHeight - _CropTop);
                                float upperRightX = float.Parse(strFieldProperties[4], _ixsaLiaCulture) + float.Parse(strFieldProperties[6], _ixsaLiaCulture) + _cropLeft;
                                float upperRightY = PdfPageHeight - float.Parse(strFieldProperties[5], _ixsaLiaCulture) + float.Parse(strFieldProperties[7], _ixsaLiaCulture) + (PdfPageHeight - _CropTop);

                                iTextSharp.text.Rectangle fieldRect = new iTextSharp.text.Rectangle(lowerLeftX1, PdfPageHeight - upperRightY, upperRightX, PdfPageHeight - lowerLeftY1);

                                exportValue = string.Empty;
                                if (chkBoxExportValue == string.Empty)
                                    exportValue = "Yes";
                                else
                                    exportValue = chkBoxExportValue;

                                RadioCheckField checkField = null;
                                checkField = new RadioCheckField(_stamper.Writer, fieldRect, chkBoxFieldNameAll, exportValue);
                                checkField.Rotation = pageRotation;
                                checkField.CheckType = RadioCheckField.TYPE_CHECK;
                                checkField.BackgroundColor = BaseColor.WHITE;
                                checkField.BorderColor = BaseColor.BLACK;
                                PdfAppearance onn = checkField.GetAppearance(false, true);
                                PdfAppearance app = checkField.GetAppearance(false, false);
                                // One parent field, named after the first entry, collects every
                                // widget of the group in array. That array becomes its /Kids after
                                // the loop.
                                PdfFormField checkBox = PdfFormField.CreateCheckBox(_stamper.Writer);
                                checkBox.FieldName = chkBoxFieldNameAll;
                                if (chkBoxUserName != string.Empty)
                                {
                                    checkBox.UserName = chkBoxUserName;
                                }
                                PdfArray array = new PdfArray();

                                //Loop through all fields in the group and set them to same field name.
                                foreach (string field1 in listFields)
                                {
                                    strFieldPropertiesAll = null;

                                    string[] strFieldPropertiesLocal = field1.Split(new string[] { this._endSeperator }, StringSplitOptions.None);

                                    chkBoxExportValue = string.Empty;

                                    chkBoxExportValue = strFieldPropertiesLocal[2].ToString();

                                    string chkBoxCheckedState = strFieldPropertiesLocal[3].ToString();

                                    bool isCheck = false;
                                    if (chkBoxCheckedState == "True")
                                        isCheck = true;
                                    else
                                        isCheck = false;


                                    // The empty-value rule is applied per entry, so each widget
                                    // can carry its own export value, with "Yes" standing in for
                                    // an empty one.
                                    exportValue = string.Empty;
                                    if (chkBoxExportValue == string.Empty)
                                        exportValue = "Yes";
                                    else
                                        exportValue = chkBoxExportValue;
                                    lowerLeftX1 = 0;
                                    upperRightX = 0;
                                    lowerLeftY1 = 0;
                                    upperRightY = 0;

                                    lowerLeftX1 = float.Parse(strFieldPropertiesLocal[4], _ixsaLiaCulture) + _cropLeft; ;
                                    // Inside the loop, Y is offset by the page height minus
                                    // _CropTop and then flipped as in the single path. On a
                                    // 792-point page with _CropTop 792, y 100 and height 20, the
                                    // widget spans y 672 to 692.
                                    lowerLeftY1 = float.Parse(strFieldPropertiesLocal[5], _ixsaLiaCulture) + (PdfPageHeight - _CropTop);
                                    upperRightX = float.Parse(strFieldPropertiesLocal[4], _ixsaLiaCulture) + float.Parse(strFieldPropertiesLocal[6], _ixsaLiaCulture) + _cropLeft;
                                    upperRightY = float.Parse(strFieldPropertiesLocal[5], _ixsaLiaCulture) + float.Parse(strFieldPropertiesLocal[7], _ixsaLiaCulture) + (PdfPageHeight - _CropTop);

                                    fieldRect = null;
                                    fieldRect = new iTextSharp.text.Rectangle(lowerLeftX1, PdfPageHeight - upperRightY, upperRightX, PdfPageHeight - lowerLeftY1);

                                    RadioCheckField checkField1 = null;
                                    // check1's on name is the export value without its first
                                    // character, so "Yes" gives "es". Its streams onn1 and app1
                                    // are what the widget below registers under the full export
                                    // value and "Off".
                                    checkField1 = new RadioCheckField(_stamper.Writer, fieldRect, chkBoxFieldNameAll, exportValue.Substring(1));
                                    checkField1.CheckType = RadioCheckField.TYPE_CHECK;
                                    checkField1.BackgroundColor = BaseColor.WHITE;
                                    checkField1.BorderColor = BaseColor.BLACK;
                                    PdfAppearance onn1 = checkField1.GetAppearance(false, true);
                                    PdfAppearance app1 = checkField1.GetAppearance(false, false);
                                    PdfFormField check1 = checkField1.CheckField;
                                    check1.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, exportValue.Substring(1), onn1);
                                    check1.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", app1);


                                    check1.FieldName = strFieldPropertiesLocal[0];
                                    check1.UserName = strFieldPropertiesLocal[1];
                                    PdfDictionary ap2 = check1.GetAsDict(PdfName.AP);
                                    // This is the widget actually added for the entry. It gets the
                                    // group parent as its /Parent and the same print flag, colors
                                    // and highlighting as in the single path.
                                    PdfAnnotation checkWidget = new PdfAnnotation(_stamper.Writer, fieldRect);
                                    checkWidget.Put(PdfName.TYPE, PdfName.ANNOT);
                                    checkWidget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                                    checkWidget.MKBackgroundColor = BaseColor.WHITE;
                                    checkWidget.MKBorderColor = BaseColor.BLACK;
                                    checkWidget.MKRotation = pageRotation;
                                    checkWidget.Flags = PdfAnnotation.FLAGS_PRINT;

                                    checkWidget.Put(PdfName.PARENT, checkBox.IndirectReference);


                                    checkWidget.SetHighlighting(PdfAnnotation.HIGHLIGHT_INVERT);

                                    // A checked entry sets the shared parent's /V, and /DV when
                                    // its index 8 is "True", so the last checked entry in the list
                                    // decides the stored value. For example, with entries A and B
                                    // both checked, /V ends as B's export value. Each widget's /AS
                                    // follows its own checked state.
                                    if (isCheck)
                                    {
                                        if (strFieldPropertiesLocal[8].ToString() == "True")
                                            checkBox.DefaultValueAsName = exportValue;

                                        checkBox.ValueAsName = exportValue;
                                        checkWidget.AppearanceState = exportValue;
                                    }
                                    else
                                    {
                                        checkWidget.AppearanceState = "Off";
                                    }

                                    checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, exportValue, onn1);
                                    checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", app1);

                                    // Each widget is placed on the page as soon as it is built,
                                    // and its reference is collected for the parent's /Kids.
                                    _stamper.AddAnnotation(checkWidget, int.Parse(_PdfPageNo));



                                    array.Add(checkWidget.IndirectReference);
                                }

                                // The parent is added to the page after all of its kids.
                                checkBox.Put(PdfName.KIDS, array);
                                _stamper.AddAnnotation(checkBox, int.Parse(_PdfPageNo));

                            }
                            else
                            {
                                strFieldPropertiesAll = null;

                                string[] strFieldProperties = listFields[0].Split(new string[] { this._endSeperator }, StringSplitOptions.None);

                                chkBoxFieldNameAll = string.Empty;
                                chkBoxFieldNameAll = strFieldProperties[0].ToString();

                                string chkBoxUserName = strFieldProperties[1].ToString();
                                string chkBoxExportValue = strFieldProperties[2].ToString();
                                string chkBoxCheckState = strFieldProperties[3].ToString();
                                bool isCheck = false;
                                if (chkBoxCheckState == "True")
                                    isCheck = true;
                                else
                                    isCheck = false;

                                // For an existing group field, the coordinates are not shifted by
                                // the crop offsets; only the flip against the page height is
                                // applied. For example, x 50, y 100 and size 20 on a 792-point
                                // page give (50, 672) to (70, 692).
                                float lowerLeftX1 = float.Parse(strFieldProperties[4], _ixsaLiaCulture);
                                float lowerLeftY1 = float.Parse(strFieldProperties[5], _ixsaLiaCulture);
                                float upperRightX = float.Parse(strFieldProperties[4], _ixsaLiaCulture) + float.Parse(strFieldProperties[6], _ixsaLiaCulture); ;
                                float upperRightY = float.Parse(strFieldProperties[5], _ixsaLiaCulture) + float.Parse(strFieldProperties[7], _ixsaLiaCulture);

                                //Position of the first field; each field's position is set in the loops below.
                                iTextSharp.text.Rectangle fieldRect = new iTextSharp.text.Rectangle(lowerLeftX1, PdfPageHeight - upperRightY, upperRightX, (PdfPageHeight - lowerLeftY1));

                                exportValue = string.Empty;
                                if (chkBoxExportValue == string.Empty)
                                    exportValue = "Yes";
                                else
                                    exportValue = chkBoxExportValue;

                                RadioCheckField checkField = null;
                                checkField = new RadioCheckField(_stamper.Writer, fieldRect, chkBoxFieldNameAll, exportValue);
                                checkField.Rotation = pageRotation;
                                checkField.CheckType = RadioCheckField.TYPE_CHECK;
                                checkField.BackgroundColor = BaseColor.WHITE;
                                checkField.BorderColor = BaseColor.BLACK;
                                PdfAppearance onn = checkField.GetAppearance(false, true);
                                PdfAppearance app = checkField.GetAppearance(false, false);

                                // As in the single path, the first widget's merged dictionary
                                // supplies the existing field's flags, default, value, type and
                                // /Kids.
                                PdfDictionary dictionary = groupitem.GetMerged(0);
                                PdfNumber ff_flag = dictionary.GetAsNumber(PdfName.FF);
                                PdfObject defaultValue = dictionary.Get(PdfName.DV);
                                PdfObject field_value = dictionary.Get(PdfName.V);
                                PdfObject field_type = dictionary.Get(PdfName.FT);

                                PdfDictionary parent = dictionary.GetAsDict(PdfName.PARENT);
                                // With an existing parent, each entry adds one more widget to that
                                // parent's kids.
                                if (parent != null)
                                {

                                    //Loop through all check box group fields
                                    foreach (string strField in listFields)
                                    {
                                        strFieldPropertiesAll = null;

                                        string[] strFieldPropertiesLocal = strField.Split(new string[] { this._endSeperator }, StringSplitOptions.None);

                                        chkBoxExportValue = string.Empty;

                                        chkBoxExportValue = strFieldPropertiesLocal[2].ToString();

                                        string chkBoxCheckedState = strFieldPropertiesLocal[3].ToString();

                                        isCheck = false;
                                        if (chkBoxCheckedState == "True")
                                            isCheck = true;
                                        else
                                            isCheck = false;

                                        exportValue = string.Empty;
                                        if (chkBoxExportValue == string.Empty)
                                            exportValue = "Yes";
                                        else
                                            exportValue = chkBoxExportValue;
                                        lowerLeftX1 = float.Parse(strFieldPropertiesLocal[4], _ixsaLiaCulture);
                                        lowerLeftY1 = float.Parse(strFieldPropertiesLocal[5], _ixsaLiaCulture);
                                        upperRightX = float.Parse(strFieldPropertiesLocal[4], _ixsaLiaCulture) + float.Parse(strFieldPropertiesLocal[6], _ixsaLiaCulture); ;
                                        upperRightY = float.Parse(strFieldPropertiesLocal[5], _ixsaLiaCulture) + float.Parse(strFieldPropertiesLocal[7], _ixsaLiaCulture);

                                        fieldRect = new iTextSharp.text.Rectangle(lowerLeftX1, PdfPageHeight - upperRightY, upperRightX, (PdfPageHeight - lowerLeftY1));
                                        PdfAnnotation checkWidget = new PdfAnnotation(_stamper.Writer, fieldRect);
                                        checkWidget.Put(PdfName.TYPE, PdfName.ANNOT);
                                        checkWidget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                                        checkWidget.MKBackgroundColor = BaseColor.WHITE;
                                        checkWidget.MKBorderColor = BaseColor.BLACK;
                                        checkWidget.MKRotation = pageRotation;
                                        checkWidget.Flags = PdfAnnotation.FLAGS_PRINT;
                                        // A new widget's /AS starts from its own entry's checked
                                        // state. The unchecked branch below may still change it.
                                        if (isCheck)
                                        {
                                            checkWidget.AppearanceState = exportValue;
                                        }
                                        else
                                        {
                                            checkWidget.AppearanceState = "Off";
                                        }

                                        checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, exportValue, onn);
                                        checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", app);

                                        // The first entry's user name is put on the parent on
                                        // every pass; repeated passes write the same value again.
                                        if (chkBoxUserName != string.Empty)
                                        {
                                            parent.Put(PdfName.TU, new PdfString(chkBoxUserName, "UnicodeBig"));
                                        }


                                        // The kids array is read again on each pass. Earlier
                                        // passes append to this same array, so later passes loop
                                        // over a longer one.
                                        PdfArray array = dictionary.GetAsArray(PdfName.KIDS);
                                        if (array != null)
                                        {
                                            // A checked entry switches the existing kids as in the
                                            // single path. It then sets both /DV and /V on the
                                            // parent to its export value, whatever its index 8
                                            // says.
                                            if (isCheck)
                                            {
                                                for (int k = 0; k < array.Size; k++)
                                                {
                                                    PdfDictionary kid_pg = array.GetAsDict(k);
                                                    if (kid_pg != null)
                                                    {
                                                        PdfDictionary ap1 = kid_pg.GetAsDict(PdfName.AP);
                                                        PdfDictionary ns = ap1.GetAsDict(PdfName.N);
                                                        foreach (PdfName pn in ns.Keys)
                                                        {
                                                            if (pn.ToString() != "/Off")
                                                            {
                                                                string value = pn.ToString();
                                                                if (exportValue != value.Substring(1))
                                                                {
                                                                    PdfObject as_value = kid_pg.Get(PdfName.AS);
                                                                    if (as_value != null)
                                                                    {
                                                                        kid_pg.Put(PdfName.AS, new PdfName("Off"));
                                                                    }
                                                                }
                                                                else
                                                                    if (exportValue == value.Substring(1))
                                                                    {
                                                                        PdfObject as_value = kid_pg.Get(PdfName.AS);
                                                                        if (as_value != null)
                                                                        {
                                                                            kid_pg.Put(PdfName.AS, new PdfName(exportValue));
                                                                            if (_chkBoxDirty)
                                                                            {
                                                                                for (int i = 0; i < _innerpic.Controls.Count; i++)
                                                                                {
                                                                                    if (_innerpic.Controls[i] is CheckBox)
                                                                                    {
                                                                                        CheckBox cb = (CheckBox)_innerpic.Controls[i];
                                                                                        string fieldName = cb.Tag.ToString().Substring(cb.Tag.ToString().LastIndexOf(";") + 1);
                                                                                        if (fieldName == chkBoxFieldNameAll)
                                                                                        {
                                                                                            cb.Checked = true;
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

                                                parent.Put(PdfName.DV, new PdfName(exportValue));
                                                parent.Put(PdfName.V, new PdfName(exportValue));
                                            }
                                            else if (defaultValue != null)
                                            {
                                                // Unchecked, with a default: the default is removed
                                                // only if it names this entry's raw export value,
                                                // before "Yes" replaces an empty one. The value to
                                                // match is the export value of the last entry whose
                                                // index 8 is "True", or else the field's current
                                                // value. The widget starts on when its own index 8
                                                // is "True" or its raw export value equals that
                                                // value. For example, with a default of /A, entries
                                                // A and B, and only B flagged, A's widget is set Off
                                                // because the chosen value is B.
                                                string fld_value = string.Empty;
                                                string defaultName = (defaultValue.ToString().Substring(1));
                                                if (defaultName == strFieldPropertiesLocal[2])
                                                {
                                                    parent.Remove(PdfName.DV);
                                                    for (int i = 0; i < listFields.Count; i++)
                                                    {
                                                        string fld = listFields[i];
                                                        strFieldPropertiesAll = fld.Split(new string[] { this._endSeperator }, StringSplitOptions.None);
                                                        if (strFieldPropertiesAll[8] == "True")
                                                        {
                                                            fld_value = strFieldPropertiesAll[2];
                                                        }
                                                    }
                                                    if (string.IsNullOrEmpty(fld_value))
                                                    {
                                                        fld_value = _stamper.AcroFields.GetField(strFieldPropertiesLocal[0]);
                                                    }
                                                    if ((strFieldPropertiesLocal[8] == "True") || ((fld_value != null) && (chkBoxExportValue == fld_value)))
                                                    {
                                                        checkWidget.AppearanceState = chkBoxExportValue;
                                                    }
                                                    else
                                                    {
                                                        checkWidget.AppearanceState = "Off";
                                                    }


                                                }
                                            }



                                            // The widget is appended to the parent's kids, given
                                            // the first kid's /Parent and placed on the page, one
                                            // widget per entry.
                                            array.Add(checkWidget.IndirectReference);
                                            PdfDictionary kid1 = array.GetAsDict(0);
                                            checkWidget.Put(PdfName.PARENT, kid1.Get(PdfName.PARENT));

                                            _stamper.AddAnnotation(checkWidget, int.Parse(_PdfPageNo));

                                        }
                                    }
                                }
                                else
                                {
                                    // With no parent, a new one is built from the first entry's
                                    // name and user name. It takes over the old widget's flags,
                                    // type, default and value as in the single path, and its /Kids
                                    // starts with the old widget.
                                    PdfAnnotation parentField = new PdfAnnotation(_stamper.Writer, fieldRect);
                                    parentField.Put(PdfName.T, new PdfString(chkBoxFieldNameAll, "UnicodeBig"));
                                    parentField.Put(PdfName.TU, new PdfString(chkBoxUserName, "UnicodeBig"));

                                    // isCheck still holds the first entry's checked state from
                                    // above.
                                    if (isCheck)
                                    {
                                        parentField.Put(PdfName.DV, new PdfName(exportValue));
                                        parentField.Put(PdfName.V, new PdfName(exportValue));
                                    }
                                    else
                                    {
                                        if (defaultValue != null)
                                        {
                                            // The raw export value is compared here. So an entry
                                            // left empty, which is exported as "Yes", keeps an old
                                            // default of /Yes.
                                            if (defaultValue.ToString().Substring(1) != chkBoxExportValue)
                                                parentField.Put(PdfName.DV, defaultValue);
                                        }

                                        if (field_value != null)
                                        {
                                            parentField.Put(PdfName.V, field_value);
                                        }

                                    }
                                    parentField.Put(PdfName.FF, ff_flag);
                                    parentField.Put(PdfName.FT, field_type);
                                    parentField.Remove(PdfName.RECT);
                                    PdfArray kids = new PdfArray();
                                    kids.Add(groupitem.GetWidgetRef(0));

                                    PdfAnnotation checkWidget = null;

                                    //Loop through all check box group fields
                                    for (int k = 0; k < listFields.Count; k++)
                                    {
                                        strFieldPropertiesAll = null;

                                        string[] strFieldPropertiesLocal = listFields[k].Split(new string[] { this._endSeperator }, StringSplitOptions.None);

                                        chkBoxExportValue = string.Empty;

                                        chkBoxExportValue = strFieldPropertiesLocal[2].ToString();

                                        exportValue = string.Empty;
                                        if (chkBoxExportValue == string.Empty)
                                            exportValue = "Yes";
                                        else
                                            exportValue = chkBoxExportValue;

                                        string chkBoxCheckedState = strFieldPropertiesLocal[3].ToString();

                                        isCheck = false;
                                        if (chkBoxCheckedState == "True")
                                            isCheck = true;
                                        else
                                            isCheck = false;

                                        lowerLeftX1 = float.Parse(strFieldPropertiesLocal[4], _ixsaLiaCulture);
                                        lowerLeftY1 = float.Parse(strFieldPropertiesLocal[5], _ixsaLiaCulture);
                                        upperRightX = float.Parse(strFieldPropertiesLocal[4], _ixsaLiaCulture) + float.Parse(strFieldPropertiesLocal[6], _ixsaLiaCulture); ;
                                        upperRightY = float.Parse(strFieldPropertiesLocal[5], _ixsaLiaCulture) + float.Parse(strFieldPropertiesLocal[7], _ixsaLiaCulture);

                                        fieldRect = null;
                                        fieldRect = new iTextSharp.text.Rectangle(lowerLeftX1, PdfPageHeight - upperRightY, upperRightX, (PdfPageHeight - lowerLeftY1));

                                        checkWidget = new PdfAnnotation(_stamper.Writer, fieldRect);
                                        checkWidget.Put(PdfName.TYPE, PdfName.ANNOT);
                                        checkWidget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                                        checkWidget.MKBackgroundColor = BaseColor.WHITE;
                                        checkWidget.MKBorderColor = BaseColor.BLACK;
                                        checkWidget.MKRotation = pageRotation;
                                        checkWidget.Flags = PdfAnnotation.FLAGS_PRINT;

                                        checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, exportValue, onn);
                                        checkWidget.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", app);

                                        // An unchecked entry starts on only when the old field
                                        // value equals its export value. When there is no old
                                        // value, its /AS is not set at all.
                                        if (!isCheck)
                                        {
                                            if (field_value != null)
                                            {
                                                if (field_value.ToString().Substring(1) == exportValue)
                                                {
                                                    checkWidget.AppearanceState = exportValue;
                                                }
                                                else
                                                {
                                                    checkWidget.AppearanceState = "Off";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            bool nxt = false;
                                            // This scans the entries from this one on for one
                                            // with the same export value. The entry matches
                                            // itself, so the checked box is shown on.
                                            for (int m = k; m < listFields.Count; m++)
                                            {
                                                string v = listFields[m];
                                                strFieldPropertiesAll = v.Split(new string[] { this._endSeperator }, StringSplitOptions.None);

                                                if (chkBoxExportValue == strFieldPropertiesAll[2])
                                                {
                                                    nxt = true;
                                                    break;
                                                }
                                            }
                                            if (nxt)
                                            {
                                                checkWidget.AppearanceState = exportValue;
                                            }
                                            else
                                            {
                                                checkWidget.AppearanceState = "Off";
                                            }
                                        }

                                        // The parent's /Kids is put again with the same growing
                                        // array on each pass. It ends as the old widget followed
                                        // by one widget per entry.
                                        kids.Add(checkWidget.IndirectReference);

                                        parentField.Put(PdfName.KIDS, kids);

                                        // The old widget's dictionary is edited on every pass. Its
                                        // tooltip moves to the parent only when the first entry's
                                        // user name is empty; otherwise the parent keeps that user
                                        // name.
                                        PdfDictionary pdfDict = groupitem.GetValue(0);
                                        if (chkBoxUserName != string.Empty)
                                        {
                                            parentField.Put(PdfName.TU, new PdfString(chkBoxUserName, "UnicodeBig"));
                                        }
                                        else
                                        {

                                            PdfString tu_value = pdfDict.GetAsString(PdfName.TU);
                                            if (tu_value != null)
                                                parentField.Put(PdfName.TU, tu_value);
                                        }

                                        PdfDictionary ap = pdfDict.GetAsDict(PdfName.AP);
                                        PdfDictionary ns = ap.GetAsDict(PdfName.N);
                                        foreach (PdfName pn in ns.Keys)
                                        {
                                            if (pn.ToString() != "/Off")
                                            {
                                                string value = pn.ToString();

                                                // Each checked entry sets the old widget's /AS from
                                                // its own export value, so the last checked entry
                                                // decides. For example, with checked entries Yes
                                                // then No and an old on name of Yes, /AS ends Off.
                                                if (isCheck)
                                                {
                                                    if (exportValue == value.Substring(1))
                                                    {
                                                        pdfDict.Put(PdfName.AS, new PdfName(value.Substring(1)));
                                                    }
                                                    else
                                                    {
                                                        pdfDict.Put(PdfName.AS, new PdfName("Off"));
                                                    }
                                                }
                                            }

                                        }
                                        // After the first pass these removals find nothing, and
                                        // the /Parent put repeats the same reference. The old
                                        // widget stays a plain kid of the new parent.
                                        pdfDict.Remove(PdfName.V);
                                        pdfDict.Remove(PdfName.DV);
                                        pdfDict.Remove(PdfName.FF);
                                        pdfDict.Remove(PdfName.T);
                                        pdfDict.Remove(PdfName.TU);
                                        pdfDict.Remove(PdfName.FT);
                                        pdfDict.Put(PdfName.PARENT, parentField.IndirectReference);
                                        checkWidget.Put(PdfName.PARENT, parentField.IndirectReference);


                                        _stamper.AddAnnotation(checkWidget, int.Parse(_PdfPageNo));


                                    }

                                    // The parent is added after every kid. It is then removed from
                                    // the page's /Annots again, as in the single path, since it
                                    // was the last annotation added.
                                    _stamper.AddAnnotation(parentField, int.Parse(_PdfPageNo));

                                    PdfDictionary pg1 = this._reader.GetPageN(int.Parse(_PdfPageNo));
                                    PdfArray arr1 = pg1.GetAsArray(PdfName.ANNOTS);
                                    arr1.Remove(arr1.Size - 1);


                                }
                            }

                            // Saving and copying back follow the single path: close the stamper,
                            // close the reader, copy the temporary file over the original, then
                            // delete the temporary file.
                            if (_stamper != null)
                            {
                                Thread.Sleep(500);
                                _stamper.Close();
                            }
                            if (_reader != null)
                                _reader.Close();

                            try
                            {
                                if (File.Exists(_pdfFile))
                                {
                                    GC.Collect();
                                    GC.WaitForPendingFinalizers();
                                }
                                File.WriteAllBytes(_pdfFile, File.ReadAllBytes(strTempPath));
                                if (File.Exists(strTempPath))
                                {
                                    GC.Collect();
                                    Thread.Sleep(500);
                                    File.Delete(strTempPath);
                                    strTempPath = null;
                                }
                            }
                            catch
                            {
                                MessageBox.Show("Unable to update the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                if (File.Exists(strTempPath))
                                {
                                    GC.Collect();
                                    Thread.Sleep(500);
                                    File.Delete(strTempPath);
                                    strTempPath = null;
                                }
                                return false;
                            }
                            return true;

                        }
                    }
                    else
                    {
                        // OK with an empty list changes nothing and still reports success.
                        return true;
                    }

                }
                else if (result == DialogResult.Cancel)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // This is reached by any exception not handled above, such as from page lookup,
                // entry parsing or PDF editing. The copy-back has its own catch, so false here
                // means the changes were not written back.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // The finally block closes the shared stamper and reader on every exit where they
                // are set. On the paths that save, they were already closed before the copy-back.
                if (_stamper != null)
                    _stamper.Close();
                if (_reader != null)
                    _reader.Close();

            }
            // Reached when the dialog returns neither OK nor Cancel.
            return true;

        }
        #endregion
    }
}
