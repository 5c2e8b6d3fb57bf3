/*
 * Adds a text form field at a chosen spot on the page currently selected in the navigation combo.
 * The field is written into the PDF named by _pdfFile through a PdfStamper that writes to a
 * temporary file, whose bytes are then copied back over the original. The main method reopens the
 * shared _reader and replaces _stamper on every call. It switches to append mode when the document
 * already has signatures. It then either creates a new field with one widget, or attaches a new
 * widget to an existing field of the same name and redraws that field's widgets so they show one
 * value. ValueDiffersFromDefault decides whether an existing field's value should be shown instead
 * of the new default text.
 */
using System;
using System.Windows.Forms;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Drawing;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        private bool AddTextBoxToPDFDocument(float _x1pos, float _y1pos, float _x2pos, float _y2pos, bool _isMultiLine, string _fieldName, string _DefaultValue, string toolTip, bool Locked, int aligment, string _fontName, string appearanceFontName, string _fontstyle, int _fontSize, string _fontcolor, Color clr, string fieldValue)
        {
            int _style = 0;
            // Compares the style text case-insensitively. Any text other than the three listed
            // styles, including an empty string, gives NORMAL.
            if (_fontstyle.ToLower() == "bold italic")
            {
                _style = iTextSharp.text.Font.BOLDITALIC;
            }
            else if (_fontstyle.ToLower() == "bold")
            {
                _style = iTextSharp.text.Font.BOLD;
            }
            else if (_fontstyle.ToLower() == "italic")
            {
                _style = iTextSharp.text.Font.ITALIC;
            }
            else
            {
                _style = iTextSharp.text.Font.NORMAL;
            }
            // Builds the PDF default-appearance string "/<font> <size> Tf <color>", with
            // _fontcolor appended verbatim. For example, "Helv", 12 and "0 g" give "/Helv 12 Tf 0
            // g".
            string defaultAppearance = @"/" + _fontName + ' ' + _fontSize + " Tf " + _fontcolor;
            bool appendMode = false;
            float _tempx1_pos = _x1pos;
            float _tempy1_pos = _y1pos;
            float _tempx2_pos = _x2pos;
            float _tempy2_pos = _y2pos;
            _reader = null;
            // The reader is recreated from the file on disk on each call. An open password is
            // converted to bytes with _encoding.
            if (_secureWithOpenPwd)
            {
                _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            }
            else
            {
                _reader = new PdfReader(_pdfFile);
            }
            // When any signature field exists, the stamper writes an incremental update after the
            // original bytes rather than rewriting the file, so existing signatures keep covering
            // unchanged bytes.
            if (_reader.AcroFields.GetSignatureNames().Count > 0)
            {
                appendMode = true;
            }
            else
            {
                appendMode = false;
            }

            string _tempPdfFileNameWithPath = System.IO.Path.GetTempPath();
            if (!Directory.Exists(_tempPdfFileNameWithPath))
            {
                MessageBox.Show("Unable to locate temporary directory path.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _reader.Close();
                return false;
            }
            _stamper = null;
            FileStream _tempStream = null;
            try
            {
                string pdfFileNameWithExtention = Path.GetFileName(_pdfFile);
                // Temp name is the file name without its last extension, plus
                // Environment.TickCount, plus ".tmp". For example, "form.pdf" at tick 123456
                // becomes "form123456.tmp" in the temp directory. A file name without a dot makes
                // Remove(-1) throw, which the general catch below reports.
                _tempPdfFileNameWithPath = _tempPdfFileNameWithPath + pdfFileNameWithExtention.Remove(pdfFileNameWithExtention.LastIndexOf(".")) + Environment.TickCount + ".tmp";
                // The '\0' version argument keeps the source PDF version. The stream is assigned
                // inside the call so the catch blocks can close it if the stamper fails.
                _stamper = new iTextSharp.text.pdf.PdfStamper(_reader, _tempStream = new FileStream(_tempPdfFileNameWithPath, FileMode.Create), '\0', appendMode);
            }
            catch (iTextSharp.text.DocumentException)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (_tempStream != null)
                    _tempStream.Close();
                _reader.Close();
                return false;
            }
            catch (Exception exp)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exp.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (_tempStream != null)
                    _tempStream.Close();
                _reader.Close();
                return false;
            }
            #region"Calculation for the X and Y Axis"

            // The page number is the selected combo text, parsed wherever it is needed. It must be
            // a 1-based page index.
            string pageNumber = hToolcmbNavigation.SelectedItem.ToString();
            iTextSharp.text.Rectangle rect = _reader.GetPageSizeWithRotation(int.Parse(pageNumber));
            int pageRotation = _reader.GetPageRotation(int.Parse(pageNumber));
            float PageHeight = rect.Top - rect.Bottom;
            // Converts top-down coordinates into PDF space, where y grows upward. With a page
            // height of 792, y1 = 100 and y2 = 130, the box spans y 662 to 692. The height comes
            // from the rotated page size.
            iTextSharp.text.Rectangle rect1 = new iTextSharp.text.Rectangle((_tempx1_pos), PageHeight - (_tempy2_pos), (_tempx2_pos), PageHeight - (_tempy1_pos));
            #endregion

            #region "Text Field Implementation Start"
            // The appearance stream is drawn with the font named by appearanceFontName. The DA
            // string only refers to _fontName, so the two names describe the same field in
            // different places.
            iTextSharp.text.Font f = iTextSharp.text.FontFactory.GetFont(appearanceFontName, _fontSize, _style);
            iTextSharp.text.pdf.BaseFont bf = f.BaseFont;

            // Create a Text Field
            iTextSharp.text.pdf.TextField _txt = new iTextSharp.text.pdf.TextField(_stamper.Writer, rect1, _fieldName);

            if (_isMultiLine)
            {
                /*
				 * <summary>
				 * setOptions(int options): Sets the type of the text field. 
				 * Parameters: options - possible values MULTILINE, PASSWORD, 
				 * COMB, REQUIRED, DO_NOT_SCROLL, PASSWORD_FIELD_NOT_PLAIN, NUMBER_FIELD, 
				 * EDIT and to be combined with GET_BIT_SETVALUE(),GET_BIT_CLEARVALUE().
				 * Refer: http://api.itextpdf.com/itext/com/itextpdf/text/pdf/BaseField.html#setOptions(int)
				 * </summary>
				 */
                _txt.Options = iTextSharp.text.pdf.TextField.MULTILINE;
            }

            // True only when the field already exists and its stored value differs from its
            // default value.
            bool _isThereYetValue = ValueDiffersFromDefault(_reader.AcroFields, _fieldName);

            string _actualText = _reader.AcroFields.GetField(_fieldName);
            string _valueForPDFtext = string.Empty;
            // The displayed text is the existing value when it was changed from its default and is
            // non-empty. Otherwise it is the new default. Single-line fields get
            // Environment.NewLine replaced by spaces.
            if (_isThereYetValue && _actualText != null && _actualText != string.Empty) //If there is a value then we should use that value, and just recreate this field.
            {
                if (!_isMultiLine)
                {
                    _actualText = _actualText.Replace(Environment.NewLine, " ");
                }
            }
            else //If there is No value in the PDF text box, then we will display a default value text in order to create the PDF Text field.
            {
                if (!_isMultiLine)
                {
                    _actualText = _DefaultValue.Replace(Environment.NewLine, " ");
                }
                else
                {
                    _actualText = _DefaultValue;
                }
            }
            // Unlike _actualText, the value written to V and DV comes only from the new default
            // text, flattened the same way for single-line fields.
            if (!_isMultiLine)
            {
                _valueForPDFtext = _DefaultValue.Replace(Environment.NewLine, " ");
            }
            else
            {
                _valueForPDFtext = _DefaultValue;
            }
            _txt.Rotation = pageRotation;
            _txt.Text = _actualText;
            _txt.Font = bf;
            _txt.TextColor = new BaseColor(clr);
            _txt.FontSize = _fontSize;
            _txt.Alignment = aligment;
            iTextSharp.text.pdf.PdfAppearance pa = _txt.GetAppearance();

            // Create a FormField
            iTextSharp.text.pdf.PdfFormField _formField = iTextSharp.text.pdf.PdfFormField.CreateTextField(_stamper.Writer, false, false, 0);
			// The field name and other strings are stored as UTF-16 ("UnicodeBig") PdfStrings, so
			// non-Latin names survive.
			_formField.Put(PdfName.T, new PdfString(_fieldName,"UnicodeBig"));
			// Save the tooltip of the field
			if (toolTip != string.Empty)
			{
				_formField.Put(PdfName.TU, new PdfString(toolTip,"UnicodeBig"));
			}
            if (_isMultiLine)
            {
                /*
				 * <summary>
				 * Sets bits (1 set, 0 don't change) in the field flags field
				 * </summary>
				 * Parms: 
				 * flags - the bits to set
				 */
                _formField.SetFieldFlags(iTextSharp.text.pdf.TextField.MULTILINE);
            }

            /*
			 * Set the TextField should be aligned left, right or center. 
			 */
            if (aligment == PdfFormField.Q_LEFT)
            {
                // Any alignment value other than Q_LEFT or Q_CENTER ends up as right alignment.
                _formField.Quadding = PdfFormField.Q_LEFT;
            }
            else if (aligment == PdfFormField.Q_CENTER)
            {
                _formField.Quadding = PdfFormField.Q_CENTER;
            }
            else
            {
                _formField.Quadding = PdfFormField.Q_RIGHT;
            }

            /*
			 * pass the defaultAppearance string, which specifies the font size and color
			 */
            _formField.Put(PdfName.DA, new PdfString(defaultAppearance, "UnicodeBig"));
            AcroFields _acrFlds = null;
            _acrFlds = _stamper.AcroFields;

            // With NeedAppearances off, viewers use the supplied appearance streams instead of
            // regenerating them. That is why every widget touched below is given an explicit N
            // appearance.
            _stamper.Writer.AcroForm.NeedAppearances = false;

            // The lookup uses the stamper's form, which reflects the current document. A null
            // result means the name is new, and any other result means a widget is added to the
            // existing field.
            AcroFields.Item fieldItem = _acrFlds.GetFieldItem(_fieldName);
            if (fieldItem == null)
            {
                // When the default is empty, neither V nor DV is written for a new field.
                if (_DefaultValue != string.Empty)
                {
                    _formField.DefaultValueAsString = _DefaultValue;
                    _formField.ValueAsString = _valueForPDFtext;

                }
                // Create an appearance field
                PdfAnnotation _fieldWidget = new PdfAnnotation(_stamper.Writer, rect1);
                _fieldWidget.Put(PdfName.TYPE, PdfName.ANNOT);
                _fieldWidget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                _fieldWidget.Put(PdfName.PARENT, _formField.IndirectReference);
                if (Locked)
                {
                    // The locked flag stops the annotation from being moved or deleted in viewers
                    // but still allows its value to be edited. Print is set in both cases so the
                    // field prints.
                    _fieldWidget.Flags = PdfAnnotation.FLAGS_LOCKED | PdfAnnotation.FLAGS_PRINT;
                }
                else
                {
                    _fieldWidget.Flags = PdfAnnotation.FLAGS_PRINT;
                }

                _fieldWidget.Put(PdfName.DA, new PdfString(defaultAppearance, "UnicodeBig"));
                _fieldWidget.SetAppearance(PdfName.N, pa);
                _fieldWidget.SetHighlighting(PdfAnnotation.HIGHLIGHT_NONE);
                _fieldWidget.MKRotation = pageRotation;
                // Both the widget and the field are added through AddAnnotation. Adding the
                // PdfFormField this way registers it in the document's form.
                _stamper.AddAnnotation(_fieldWidget, int.Parse(pageNumber));

                PdfArray kids = new PdfArray();
                kids.Add(_fieldWidget.IndirectReference);
                _formField.Put(PdfName.KIDS, kids);
                _stamper.AddAnnotation(_formField, int.Parse(pageNumber));
            }
            else
            {
                // This widget joins the existing field. Its PARENT is set later, depending on
                // whether the field has a separate parent dictionary.
                PdfAnnotation _fieldWidget = new PdfAnnotation(_stamper.Writer, rect1);
                _fieldWidget.Put(PdfName.TYPE, PdfName.ANNOT);
                _fieldWidget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                if (Locked)
                {
                    _fieldWidget.Flags = PdfAnnotation.FLAGS_LOCKED | PdfAnnotation.FLAGS_PRINT;
                }
                else
                {
                    _fieldWidget.Flags = PdfAnnotation.FLAGS_PRINT;
                }
                _fieldWidget.MKRotation = pageRotation;
                _fieldWidget.SetAppearance(PdfName.N, pa);
                _fieldWidget.SetHighlighting(PdfAnnotation.HIGHLIGHT_NONE);
                _fieldWidget.Put(PdfName.DA, new PdfString(defaultAppearance, "UnicodeBig"));
                _fieldWidget.Put(PdfName.Q, new PdfNumber(aligment));
                // The merged dictionary combines the first widget's own entries with those it
                // inherits. Its PARENT entry tells apart a field that already has kid widgets from
                // one where field and widget share a single dictionary.
                PdfDictionary mergedDict1 = fieldItem.GetMerged(0);
                // In append mode only objects marked as used are written again, so the existing
                // field and widget dictionaries changed below are marked.
                fieldItem.MarkUsed(_acrFlds, AcroFields.Item.WRITE_VALUE | AcroFields.Item.WRITE_WIDGET);
                PdfNumber maxLength = mergedDict1.GetAsNumber(PdfName.MAXLEN);
                PdfNumber flags = mergedDict1.GetAsNumber(PdfName.FF);
                PdfDictionary parentDict = mergedDict1.GetAsDict(PdfName.PARENT);
                PdfString oldVal = null;
                PdfString oldDefVal = null;
                if (parentDict != null)
                {
                    // This overwrites the parent's Ff entirely: multiline sets only the multiline
                    // bit, otherwise Ff becomes 0.
                    if (_isMultiLine)
                    {
                        parentDict.Put(PdfName.FF, new PdfNumber(PdfFormField.FF_MULTILINE));
                    }
                    else
                    {
                        parentDict.Put(PdfName.FF, new PdfNumber(0));
                    }
                    if (toolTip != string.Empty)
                    {
                        parentDict.Put(PdfName.TU, new PdfString(toolTip,"UnicodeBig"));
                    }
                    oldDefVal = parentDict.GetAsString(PdfName.DV);
                    // The cast assumes an existing V is a string.
                    oldVal = (PdfString)parentDict.Get(PdfName.V);
                    parentDict.Put(PdfName.DV, new PdfString(_DefaultValue, "UnicodeBig"));
                    if (oldDefVal != null)
                    {
                        if (oldVal == null || oldVal.ToUnicodeString() == oldDefVal.ToUnicodeString())
                        {
                            parentDict.Put(PdfName.V, new PdfString(_valueForPDFtext, "UnicodeBig"));
                        }
                        else if (oldDefVal.ToUnicodeString() != _DefaultValue)// The application didn't set this value.  
                        {
                            parentDict.Put(PdfName.DV, new PdfString(_valueForPDFtext, "UnicodeBig"));
                            if (oldVal != null)
                            {
                                parentDict.Put(PdfName.V, oldVal);
                            }
                        }
                        //otherwise we assume the app has set the default for a reason.
                    }
                    else
                    {
                        if (oldVal != null)
                        {
                            parentDict.Put(PdfName.V, oldVal);
                        }
                        else
                        {
                            parentDict.Put(PdfName.V, new PdfString(_valueForPDFtext, "UnicodeBig"));
                        }
                    }
                    _fieldWidget.SetAppearance(PdfName.N, pa);


                    // Each redrawn widget is aligned by its own Q, else the field's Q, else 0
                    // (left).
                    int PdfQuodding = 0;
                    PdfNumber _PdfQuadding = mergedDict1.GetAsNumber(PdfName.Q);
                    if (_PdfQuadding != null)
                    {
                        PdfQuodding = _PdfQuadding.IntValue;
                    }

                    PdfArray widgets = mergedDict1.GetAsArray(PdfName.KIDS);
                    if (widgets != null)
                    {
                        // Every existing kid widget gets a fresh appearance at its own Rect. This
                        // runs before the new widget is appended, so the new widget is not redrawn
                        // here.
                        for (int i = 0; i < widgets.Size; ++i)
                        {
                            PdfDictionary widget = widgets.GetAsDict(i);
                            _PdfQuadding = widget.GetAsNumber(PdfName.Q);
                            if (_PdfQuadding != null)
                            {
                                PdfQuodding = _PdfQuadding.IntValue;
                            }
                            else
                            {
                                _PdfQuadding = mergedDict1.GetAsNumber(PdfName.Q);
                                if (_PdfQuadding != null)
                                {
                                    PdfQuodding = _PdfQuadding.IntValue;
                                }
                            }
                            if (widget != null)
                            {
                                PdfArray widgetRect = widget.GetAsArray(PdfName.RECT);
                                // Rect entries are parsed with the invariant culture so the
                                // decimal point is read the same way on any machine culture. The
                                // order is lower-left x, lower-left y, upper-right x, upper-right
                                // y.
                                iTextSharp.text.Rectangle finalRect = new iTextSharp.text.Rectangle(float.Parse(widgetRect[0].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(widgetRect[1].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(widgetRect[2].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(widgetRect[3].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                                iTextSharp.text.pdf.TextField _txt1 = new iTextSharp.text.pdf.TextField(_stamper.Writer, finalRect, _fieldName);

                                if (_isMultiLine)
                                {
                                    _txt1.Options = iTextSharp.text.pdf.TextField.MULTILINE;
                                }

                                if (oldDefVal != null)
                                {
                                    if (oldVal == null || oldVal.ToUnicodeString() == oldDefVal.ToUnicodeString())
                                    {
                                        _txt1.Text = _valueForPDFtext;
                                    }
                                    else
                                    {
                                        _txt1.Text = oldVal.ToUnicodeString();
                                    }
                                }
                                else if (oldVal != null)
                                {
                                    _txt1.Text = oldVal.ToUnicodeString();
                                }
                                else
                                {
                                    _txt1.Text = _valueForPDFtext;
                                }

                                // Default appearance of the widget, else of the field
                                string _txtFromAcord1 = Convert.ToString(widget.GetAsString(PdfName.DA));
                                if (string.IsNullOrEmpty(_txtFromAcord1))
                                {
                                    _txtFromAcord1 = Convert.ToString(mergedDict1.GetAsString(PdfName.DA));
                                }
                                // The result is used here as [0] a hex color without "#", [1] a
                                // font name, [2] a size and [3] an integer style.
                                string[] _getfontinfo = GetAppearanceFontInformation(_txtFromAcord1);
                                clr = System.Drawing.ColorTranslator.FromHtml("#" + _getfontinfo[0]);

                                if (_getfontinfo[1].ToString() == "Times-Roman")
                                {
                                    f = iTextSharp.text.FontFactory.GetFont("Times-Roman", float.Parse(_getfontinfo[2], System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(_getfontinfo[3]));
                                }
                                else
                                {
                                    f = iTextSharp.text.FontFactory.GetFont(_getfontinfo[1], float.Parse(_getfontinfo[2], System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(_getfontinfo[3]));
                                }


                                bf = f.BaseFont;
                                _txt1.Font = bf;
                                _txt1.FontSize = float.Parse(_getfontinfo[2], System.Globalization.CultureInfo.InvariantCulture);
                                _txt1.TextColor = new BaseColor(clr);
                                _txt1.Rotation = _pageRotation;
                                _txt1.Alignment = PdfQuodding;
                                PdfAppearance pa1 = _txt1.GetAppearance();
                                // Only the normal (N) state is replaced. Any other appearance
                                // states already in the widget's AP dictionary are left in place.
                                PdfDictionary apN = (PdfDictionary)widget.Get(PdfName.AP);
                                if (apN == null)
                                {
                                    apN = new PdfDictionary();
                                }
                                apN.Put(PdfName.N, pa1.IndirectReference);
                                widget.Put(PdfName.AP, apN);
                            }
                        } // for (int i = 0; i < widgets.Size; ++i)
                    } // if (widgets != null)
                    // The new widget is appended after the loop and takes its PARENT from the
                    // first kid. This makes it a sibling that shares the existing field's value.
                    widgets.Add(_fieldWidget.IndirectReference);
                    PdfDictionary widget1 = widgets.GetAsDict(0);
                    _fieldWidget.Put(PdfName.PARENT, widget1.Get(PdfName.PARENT));
                    _stamper.AddAnnotation(_fieldWidget, int.Parse(pageNumber));
                } // if (parentDict != null)
                else
                {
                    // In this branch the existing field and its widget are one dictionary.
                    // _formField becomes the new parent, taking over MaxLen, Ff, tooltip and any
                    // edited value, and the old dictionary becomes a plain kid.
                    if (maxLength != null)
                    {
                        _formField.Put(PdfName.MAXLEN, maxLength);
                    }
                    bool multiLineV;
                    if (flags != null)
                    {
                        // The multiline bit is added or subtracted only when its current state
                        // differs from the request, so the arithmetic acts as a set or clear. For
                        // example, Ff 2 becomes 2 + 4096 = 4098 when multiline is requested.
                        multiLineV = (flags.IntValue & iTextSharp.text.pdf.TextField.MULTILINE) == iTextSharp.text.pdf.TextField.MULTILINE;
                        if (_isMultiLine)
                        {
                            if (multiLineV)
                            {
                                _formField.Put(PdfName.FF, flags);
                            }
                            else
                            {
                                flags = new PdfNumber(flags.IntValue + iTextSharp.text.pdf.TextField.MULTILINE);
                                _formField.Put(PdfName.FF, flags);
                            }
                        }
                        else
                        {
                            if (multiLineV)
                            {
                                flags = new PdfNumber(flags.IntValue - iTextSharp.text.pdf.TextField.MULTILINE);
                                _formField.Put(PdfName.FF, flags);
                            }
                            else
                            {
                                _formField.Put(PdfName.FF, flags);
                            }
                        }
                    }
                    // Kids exists Prepare the Form Field
                    PdfDictionary v = fieldItem.GetValue(0);
                    if (_DefaultValue != string.Empty)
                    {
                        _formField.DefaultValueAsString = _DefaultValue;
                        _formField.ValueAsString = _valueForPDFtext;
                    }

                    if (toolTip != string.Empty)
                    {
                        _formField.Put(PdfName.TU, new PdfString(toolTip, "UnicodeBig"));
                    }
                    else
                    {
                        PdfString tuV = v.GetAsString(PdfName.TU);
                        if (tuV != null)
                        {
                            _formField.Put(PdfName.TU, tuV);
                        }
                    }
                    PdfString valueV = v.GetAsString(PdfName.V);
                    PdfString dvV = v.GetAsString(PdfName.DV);

                    if (valueV != null && dvV != null)
                    {
                        string valueString = valueV.ToUnicodeString();
                        string dvString = dvV.ToUnicodeString();

                        // Line breaks and spaces are stripped before comparing, so a value that
                        // differs from its default only in wrapping is not treated as edited. For
                        // example, "Name\r\nHere" and "Name Here" both become "NameHere". An
                        // edited value is copied to the new parent and the new widget is redrawn
                        // with it.
                        valueString = valueString.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace(" ", "");
                        dvString = dvString.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace(" ", "");

                        if (valueString != dvString)
                        {
                            _formField.ValueAsString = valueV.ToUnicodeString();
                            _txt.Text = valueV.ToUnicodeString();

                            pa = _txt.GetAppearance();
                            _fieldWidget.SetAppearance(PdfName.N, pa);
                        }
                    }

                    PdfArray kidsArr = new PdfArray();
                    // The parent's kids are the old widget, referenced through fieldItem, followed
                    // by the new widget.
                    kidsArr.Add(fieldItem.GetWidgetRef(0));
                    kidsArr.Add(_fieldWidget.IndirectReference);
                    _formField.Put(PdfName.KIDS, kidsArr);
                    _stamper.AddAnnotation(_formField, int.Parse(pageNumber));

                    /*
					 * The existing widget becomes a kid of the new form field: it gets a fresh appearance
					 * and loses the field entries that now belong to the parent, so the prefilled value
					 * is kept along with the new widget.
					 */
                    PdfArray widgetRect1 = v.GetAsArray(PdfName.RECT);
                    iTextSharp.text.Rectangle finalRect1 = new iTextSharp.text.Rectangle(float.Parse(widgetRect1[0].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(widgetRect1[1].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(widgetRect1[2].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(widgetRect1[3].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                    // The same TextField is reused at the old widget's Rect so the old widget gets
                    // a matching appearance.
                    _txt.Box = finalRect1;
                    PdfFormField textField = _txt.GetTextField();
                    PdfObject obj = textField.Get(PdfName.AP);
                    v.Put(PdfName.AP, obj);
                    v.Put(PdfName.PARENT, _formField.IndirectReference);
                    // Field-level keys are removed from the old widget so it inherits them from
                    // the new parent instead of overriding it.
                    v.Remove(PdfName.T);
                    v.Remove(PdfName.TU);
                    v.Remove(PdfName.FT);
                    if (maxLength != null)
                    {
                        v.Remove(PdfName.MAXLEN);
                    }
                    if (flags != null)
                    {
                        v.Remove(PdfName.FF);
                    }
                    if (valueV != null)
                    {
                        v.Remove(PdfName.V);
                    }
                    if (dvV != null)
                    {
                        v.Remove(PdfName.DV);
                    }
                    _fieldWidget.Put(PdfName.PARENT, _formField.IndirectReference);
                    _stamper.AddAnnotation(_fieldWidget, int.Parse(pageNumber));
                }
            }
            #endregion
            #region "Save the pdf content"
            try
            {
                if (_stamper != null)
                {
                    System.Threading.Thread.Sleep(500);
                    // Closing the stamper finishes writing the temp file and closes its stream.
                    // The reader is closed after it.
                    _stamper.Close();
                }
                if (_reader != null)
                {
                    _reader.Close();
                }
                if (File.Exists(_pdfFile))
                {
                    // Forces a collection and waits for pending finalizers before the original
                    // file is overwritten, so released file objects are finalized first.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                // The original is overwritten with the complete temp contents. The temp file is
                // then deleted and its path cleared.
                File.WriteAllBytes(_pdfFile, File.ReadAllBytes(_tempPdfFileNameWithPath));
                if (File.Exists(_tempPdfFileNameWithPath))
                {
                    GC.Collect();
                    System.Threading.Thread.Sleep(500);
                    File.Delete(_tempPdfFileNameWithPath);
                    _tempPdfFileNameWithPath = null;
                }

            }
            catch
            {
                // Any failure while saving is reported as a locked file. The temp file is removed
                // if it exists, and the method returns false.
                MessageBox.Show("Unable to update the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (File.Exists(_tempPdfFileNameWithPath))
                {
                    GC.Collect();
                    System.Threading.Thread.Sleep(500);
                    File.Delete(_tempPdfFileNameWithPath);
                    _tempPdfFileNameWithPath = null;
                }
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Looks at the first widget's merged dictionary, reading DV from it or else from its
        /// PARENT, and compares it with V in the same place. It returns false for an unknown field
        /// name and when no DV is found in either place.
        /// </summary>
        private bool ValueDiffersFromDefault(AcroFields acroFields, string _fieldName)
        {
            AcroFields.Item FieldItem = acroFields.GetFieldItem(_fieldName);
            if (FieldItem != null)
            {
                PdfDictionary v = null;
                v = FieldItem.GetValue(0);
                if (v.GetAsString(PdfName.DV) == null)
                {
                    if (v.GetAsDict(PdfName.PARENT) != null && v.GetAsDict(PdfName.PARENT).GetAsString(PdfName.DV) != null)
                    {
                        // A missing V converts to "". So DV "" with no V counts as unchanged,
                        // while DV "A" with no V counts as changed.
                        if ((v.GetAsDict(PdfName.PARENT).GetAsString(PdfName.DV)).ToString() == Convert.ToString(v.GetAsDict(PdfName.PARENT).GetAsString(PdfName.V)))
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else if ((v.GetAsString(PdfName.DV)).ToString() == Convert.ToString(v.GetAsString(PdfName.V)))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
            return false;
        }
    }
}
