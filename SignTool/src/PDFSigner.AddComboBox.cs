/*
 * Adds a combo box field to one page of the PDF at _pdfFile, and recovers font details from the
 * appearance strings of existing fields. AddComboBoxToPDFDocument opens the file in a PdfReader
 * and stamps the field into a temporary file. It then copies that file back over the original. A
 * new name gets a fresh parent field with one widget; an existing name gains another widget and,
 * when needed, is split into a parent field with kids. GetFontdataFromdictionary splits a DA
 * string and hands it to GetFontDataProperties, which maps short resource names back through
 * _FieldFontNames, so PopulateFieldFontNames must run first.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Rectangle = iTextSharp.text.Rectangle;
namespace SignTool
{
    public partial class PDFSigner : System.Windows.Forms.Form
    {
        #region AddComboBox

        /// <summary>
        ///  Add a Combo box to a PDF document
        /// </summary>
        private bool AddComboBoxToPDFDocument(float _x1Pos, float _y1Pos, float _x2Pos, float _y2Pos, string _comboBoxName, int _selectedIndex,
             bool _enterText, string _toolTip, string[] _Comboitems,bool locked, string _fontName, string _fontstyle, int _fontSize, string _fontcolor, Color clr, string appearanceFontName, string[] exportValues, string[] lstDisplay)
        {
            //Find the font style based on the selection
            int fontStyle = 0;
            // Style text is compared case-insensitively, and anything other than the three listed
            // values, "Regular" included, gives NORMAL.
            if (_fontstyle.ToLower() == "bold italic")
                fontStyle = iTextSharp.text.Font.BOLDITALIC;
            else if (_fontstyle.ToLower() == "bold")
                fontStyle = iTextSharp.text.Font.BOLD;
            else if (_fontstyle.ToLower() == "italic")
                fontStyle = iTextSharp.text.Font.ITALIC;
            else
                fontStyle = iTextSharp.text.Font.NORMAL;

            // These coordinates use a top-left origin; they are flipped against the page height
            // once the page size is known.
            float x1 = _x1Pos;
            float y1 = _y1Pos;
            float x2 = _x2Pos;
            float y2 = _y2Pos;

            //Update default appearance
            string defaultAppearance = "/" + _fontName + " " + _fontSize + " Tf " + _fontcolor;
            // The reader is reopened from disk on every call; an open password is turned into
            // bytes with _encoding first.
            if (_secureWithOpenPwd)
            {
                _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            }
            else
            {
                _reader = new PdfReader(_pdfFile);
            }

            // Output goes to a temp file and only replaces _pdfFile after both the stamper and the
            // reader are closed.
            string TEMP_PATH = Path.GetTempPath(); //Read Temporary storage directory path;

            //Check if temporary directory path exists
            if (!Directory.Exists(TEMP_PATH))
            {
                // When the temp directory is missing, the reader is closed and false is returned
                // with the document untouched.
                MessageBox.Show("Unable to locate temporary directory path.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _reader.Close();

                return false;
            }

            //Add the combo box
            _stamper = null;
            FileStream tempStream = null;

            try
            {
                string fileName = Path.GetFileName(_pdfFile);
                // For "form.pdf" this gives the temp directory plus "form", Environment.TickCount
                // and ".tmp". A name without a dot makes Remove(-1) throw
                // ArgumentOutOfRangeException, which the general catch reports.
                TEMP_PATH = TEMP_PATH + fileName.Remove(fileName.LastIndexOf(".")) + Environment.TickCount + ".tmp";
                // '\0' keeps the source PDF version, and false disables append mode, so the whole
                // document is rewritten into the temp file.
                _stamper = new PdfStamper(_reader, tempStream = new FileStream(TEMP_PATH, FileMode.Create), '\0', false);

            }
            catch (DocumentException)
            {
                // Both failure paths close the temp stream if it was opened, close the reader, and
                // return false without touching the original.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (tempStream != null)
                    tempStream.Close();
                _reader.Close();

                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (tempStream != null)
                    tempStream.Close();
                _reader.Close();

                return false;
            }

            // The target page is the one selected in the navigation combo; its text must parse as
            // an integer and serves as a 1-based iTextSharp page number.
            string pageNumber = hToolcmbNavigation.SelectedItem.ToString();
           
            Rectangle realrect = _reader.GetPageSizeWithRotation(int.Parse(pageNumber));
            int pageRotation = _reader.GetPageRotation(int.Parse(pageNumber));
            // Height comes from the rotated page size, so on a rotated page the flip uses the
            // visible height.
            float height = realrect.Top - realrect.Bottom;
            iTextSharp.text.Font _appFont = iTextSharp.text.FontFactory.GetFont(appearanceFontName, _fontSize, fontStyle);
            BaseFont _basefont = _appFont.BaseFont;
            // Flips the y axis: on a page 792 points high, y1 = 100 and y2 = 120 give a rectangle
            // from 672 to 692 in PDF space.
            Rectangle pos = new Rectangle(x1, height - y2, x2, height - y1);
            // This TextField serves only to draw appearances. Its combo field is built to copy the
            // AP entry, and the same object is later reused with other boxes and fonts to redraw
            // existing widgets.
            TextField f = new TextField(_stamper.Writer, pos, _comboBoxName);
            f.ChoiceExports = exportValues;
            f.Choices = _Comboitems;
            f.ChoiceSelection = _selectedIndex;
            f.Rotation = pageRotation;
            f.Font = _basefont;
            f.TextColor = new BaseColor(clr);
            f.FontSize = _fontSize;

            PdfFormField form = f.GetComboField();
            //Get Appearance stream
            PdfObject obj = form.Get(PdfName.AP);
            //Get new fields
            AcroFields fields = _stamper.AcroFields;
            // A null item means no field has this name yet, which selects the create path;
            // otherwise the existing field gets another widget.
            AcroFields.Item fieldItem = fields.GetFieldItem(_comboBoxName);

            // form1 carries the field-level entries: name, tooltip, value, options and DA. The
            // widgets hold only position, appearance and flags.
            PdfFormField form1 = PdfFormField.CreateCombo(_stamper.Writer, _enterText, _Comboitems, 0);
            form1.Put(PdfName.T, new PdfString(_comboBoxName, PdfObject.UNICODE));
            if (_toolTip != string.Empty)
            {
                form1.Put(PdfName.TU, new PdfString(_toolTip, PdfObject.UNICODE));
            }
            // _selectedIndex must be a valid index into _Comboitems. When export values are given,
            // V and DV are overwritten below.
            form1.ValueAsString = _Comboitems[_selectedIndex];
            form1.DefaultValueAsString = _Comboitems[_selectedIndex];
            form1.Put(PdfName.DA, new PdfString(defaultAppearance, PdfObject.UNICODE));
            if (exportValues != null)
            {
                // Each option becomes a pair [export, display], so lstDisplay needs at least as
                // many entries as exportValues. Export "US" with display "United States" gives
                // [(US) (United States)], and V stores "US".
                PdfArray opt = new PdfArray();
                for (int i = 0; i < exportValues.Length; i++)
                {
                    PdfArray ar = new PdfArray();
                    ar.Add(new PdfString(exportValues[i], PdfObject.UNICODE));
                    ar.Add(new PdfString(lstDisplay[i], PdfObject.UNICODE));
                    opt.Add(ar);
                }
                form1.Put(PdfName.OPT, opt);
                form1.ValueAsString = exportValues[_selectedIndex];
                form1.DefaultValueAsString = exportValues[_selectedIndex];
            }

            //To create new form fields
            if (fieldItem == null)
            {

                // New field: one widget whose PARENT is form1, with that widget as form1's only
                // kid, so field data and the visible box live in two dictionaries.
                PdfAnnotation widget = new PdfAnnotation(_stamper.Writer, pos);
                widget.Put(PdfName.TYPE, PdfName.ANNOT);
                widget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                widget.Put(PdfName.PARENT, form1.IndirectReference);
                widget.MKBackgroundColor = BaseColor.WHITE;
                widget.Put(PdfName.DA, new PdfString(defaultAppearance, PdfObject.UNICODE));
                widget.MKRotation = pageRotation;

                //Lock the field if requested
                if (locked)
                    widget.Flags = PdfAnnotation.FLAGS_LOCKED | PdfAnnotation.FLAGS_PRINT;
                else
                    widget.Flags = PdfAnnotation.FLAGS_PRINT;
                // The appearance drawn by the TextField is attached directly, so the widget has a
                // drawn box from the start.
                widget.Put(PdfName.AP, obj);
                _stamper.AddAnnotation(widget, int.Parse(pageNumber));

                PdfArray k = new PdfArray();
                k.Add(widget.IndirectReference);
                form1.Put(PdfName.KIDS, k);
                _stamper.AddAnnotation(form1, int.Parse(pageNumber));
            }
            //To edit the existing form fields
            else
            {
                // _comboBoxDirty is cleared while an existing field is edited and is set again
                // once stamping finishes.
                _comboBoxDirty = false;
                PdfAnnotation widget = new PdfAnnotation(_stamper.Writer, pos);
                widget.Put(PdfName.TYPE, PdfName.ANNOT);
                widget.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                widget.MKBackgroundColor = BaseColor.WHITE;
                widget.Put(PdfName.DA, new PdfString(defaultAppearance, PdfObject.UNICODE));
                widget.MKRotation = pageRotation;
                widget.Put(PdfName.AP, obj);
                //Lock the field if requested
                if (locked)
                    widget.Flags = PdfAnnotation.FLAGS_LOCKED | PdfAnnotation.FLAGS_PRINT;
                else
                    widget.Flags = PdfAnnotation.FLAGS_PRINT;
                PdfDictionary item = fieldItem.GetMerged(0);
                PdfNumber ff = item.GetAsNumber(PdfName.FF);
                PdfString da = item.GetAsString(PdfName.DA);
                PdfArray indices = item.GetAsArray(PdfName.I);
                // With export values, V and DV hold the export value, as on a new field.
                string val = exportValues != null ? exportValues[_selectedIndex] : _Comboitems[_selectedIndex];
                // A PARENT entry means the field already has a separate parent dictionary with
                // kids. Without one, field and widget share a single dictionary, which the else
                // branch splits apart.
                PdfDictionary dict = item.GetAsDict(PdfName.PARENT);
                
                //To update if only one form field in parent dictionary
                if (dict != null)
                {
                    if (_toolTip != "")
                    {
                        dict.Put(PdfName.TU, new PdfString(_toolTip, PdfObject.UNICODE));
                       
                    }

                    PdfArray opt = new PdfArray();
                    foreach (string s in _Comboitems)
                    {
                        opt.Add(new PdfString(s, PdfObject.UNICODE));
                    }
                    // With export values, the pair array already built on form1 is reused;
                    // otherwise OPT lists only the display items.
                    dict.Put(PdfName.OPT, exportValues != null ? form1.GetAsArray(PdfName.OPT) : new PdfArray(opt));
                    dict.Put(PdfName.DV, new PdfString(val, PdfObject.UNICODE));
                    // FF is rebuilt from _enterText alone: FF_COMBO, plus FF_EDIT when typing is
                    // allowed. These are the only bits it holds afterwards.
                    if (_enterText)
                        dict.Put(PdfName.FF, new PdfNumber(PdfFormField.FF_EDIT | PdfFormField.FF_COMBO));
                    else
                        dict.Put(PdfName.FF, new PdfNumber(PdfFormField.FF_COMBO));
                    dict.Put(PdfName.V, new PdfString(val, PdfObject.UNICODE));
                    // The new widget is appended to the existing kids and takes the same PARENT as
                    // the first kid, so it joins the existing field.
                    PdfArray kids = item.GetAsArray(PdfName.KIDS);
                    kids.Add(widget.IndirectReference);
                    PdfDictionary wd = kids.GetAsDict(0);
                    widget.Put(PdfName.PARENT, wd.Get(PdfName.PARENT));
                    //Update Appearance Streams
                    for(int k=0;k<kids.Size;k++)
                    {
                        // Each kid's appearance is redrawn with that kid's own RECT and its own DA
                        // font, size and colour, so old widgets show the new options. Kids that
                        // don't resolve to a dictionary are skipped.
                        PdfDictionary widgetDic = kids.GetAsDict(k);
                        if (widgetDic != null)
                        {
                            PdfArray stringValues = widgetDic.GetAsArray(PdfName.RECT);
                            // RECT values are parsed with the invariant culture so the decimal separator
                            // matches PdfNumber text, whatever the machine culture is.
                            Rectangle boundingbox = new Rectangle(float.Parse(stringValues[0].ToString(), CultureInfo.InvariantCulture), float.Parse(stringValues[1].ToString(), CultureInfo.InvariantCulture), float.Parse(stringValues[2].ToString(), CultureInfo.InvariantCulture), float.Parse(stringValues[3].ToString(), CultureInfo.InvariantCulture));
                            f.Box = boundingbox;
                            string exstDefaultAppearance = Convert.ToString(widgetDic.GetAsString(PdfName.DA));
                            // The result is used as [hex colour without '#', font name, size text,
                            // iTextSharp style number].
                            string[]ary = GetAppearanceFontInformation(exstDefaultAppearance);
                            clr = System.Drawing.ColorTranslator.FromHtml("#" + ary[0]);
                            _appFont = FontFactory.GetFont(ary[1], float.Parse(ary[2], CultureInfo.InvariantCulture), Convert.ToInt32(ary[3]));
                            _basefont = _appFont.BaseFont;
                            f.Font = _basefont;
                            f.FontSize = float.Parse(ary[2], CultureInfo.InvariantCulture);
                            f.TextColor = new BaseColor(clr);
                            // The redrawn AP replaces the kid's old appearance; after the loop,
                            // clr, _basefont and f keep the last kid's values.
                            PdfFormField forms = f.GetComboField();
                            //Get Appearance stream
                            PdfObject objct = forms.Get(PdfName.AP);
                            widgetDic.Put(PdfName.AP, objct);
                        }
                    }
                    // Only the widget is added here, because the parent dictionary was edited in
                    // place.
                    _stamper.AddAnnotation(widget, int.Parse(pageNumber));
                }
                else
                {
                    if (ff != null)
                    {
                        // FF_EDIT is bit 19 (262144) and FF_COMBO is bit 18 (131072); when ff is
                        // null, form1 keeps the flags CreateCombo gave it.
                        bool previous = (ff.IntValue & PdfFormField.FF_EDIT) == PdfFormField.FF_EDIT;
                        // FF_EDIT is added only when the bit is absent and subtracted only when it
                        // is present, so the arithmetic sets or clears it while keeping other
                        // bits: 131072 becomes 393216 when editing is turned on, and 393216 goes
                        // back to 131072 when it is turned off.
                        if (_enterText)
                        {
                            if (previous)
                            {
                                form1.Put(PdfName.FF, ff);
                            }
                            else
                            {
                                    ff = new PdfNumber(ff.IntValue + PdfFormField.FF_EDIT);
                                    form1.Put(PdfName.FF, ff);
                            }
                        }
                        else
                        {
                            if (previous)
                            {
                                ff = new PdfNumber(ff.IntValue - PdfFormField.FF_EDIT);
                                form1.Put(PdfName.FF, ff);
                            }
                            else
                            {  
                                    form1.Put(PdfName.FF, ff);
                            }
                        }
                    }

                    PdfArray opt = new PdfArray();
                    foreach (string s in _Comboitems)
                    {
                        opt.Add(new PdfString(s, PdfObject.UNICODE));
                    }

                    form1.Put(PdfName.OPT, exportValues != null ? form1.GetAsArray(PdfName.OPT) : new PdfArray(opt));
                    form1.Put(PdfName.DV, new PdfString(val, PdfObject.UNICODE));
                    form1.Put(PdfName.V, new PdfString(val, PdfObject.UNICODE));
                    form1.Put(PdfName.I, new PdfArray(new PdfNumber(_selectedIndex))); 

                    // wd is the old field's single dictionary, which also serves as its widget;
                    // below it becomes a plain kid of form1.
                    PdfDictionary wd = fieldItem.GetValue(0);

                    // A blank new tooltip keeps the old TU text instead of dropping it.
                    if (_toolTip != string.Empty)
                    {
                        form1.Put(PdfName.TU, new PdfString(_toolTip, PdfObject.UNICODE));
                    }
                    else
                    {
                        PdfString _tooltip = wd.GetAsString(PdfName.TU);
                        if (_tooltip != null)
                        {
                            form1.Put(PdfName.TU, _tooltip);
                        }
                    }

                    // V and DV are read before wd is stripped, and whether each is present decides
                    // which keys are removed below.
                    PdfString _value = wd.GetAsString(PdfName.V);
                    PdfString _defaultValue = wd.GetAsString(PdfName.DV);

                    PdfArray kids = new PdfArray();
                    // The existing widget stays the first kid, so fieldItem.GetWidgetRef(0) and the
                    // earlier widget order are preserved.
                    kids.Add(fieldItem.GetWidgetRef(0));
                    kids.Add(widget.IndirectReference);
                    form1.Put(PdfName.KIDS, kids);
                    // form1 takes over as the named parent, with the old widget reference and the
                    // new widget as its two kids.
                    _stamper.AddAnnotation(form1, int.Parse(pageNumber));

                    // The old widget is redrawn inside its own RECT, using the font and colour the
                    // TextField holds at this point, which are the new field's settings.
                    PdfArray stringValues = wd.GetAsArray(PdfName.RECT);
                    Rectangle boundingbox = new Rectangle(float.Parse(stringValues[0].ToString(), CultureInfo.InvariantCulture), float.Parse(stringValues[1].ToString(), CultureInfo.InvariantCulture), float.Parse(stringValues[2].ToString(), CultureInfo.InvariantCulture), float.Parse(stringValues[3].ToString(), CultureInfo.InvariantCulture));
                    f.Box = boundingbox;
                    PdfFormField forms1 = f.GetComboField();
                    //Get Appearance stream
                    PdfObject app = forms1.Get(PdfName.AP);
                    wd.Put(PdfName.AP, app);

                    wd.Put(PdfName.PARENT, form1.IndirectReference);

                    // Field-level keys now live on form1, so they are removed from the old widget,
                    // leaving position, flags and appearance; a widget that kept T would count as
                    // a separate field.
                    wd.Remove(PdfName.T);
                    wd.Remove(PdfName.TU);
                    wd.Remove(PdfName.FT);
                    if (da != null)
                    {
                        wd.Remove(PdfName.DA);
                    }
                    if (ff != null)
                    {
                        wd.Remove(PdfName.FF);
                    }
                    if (_value != null)
                    {
                        wd.Remove(PdfName.V);
                    }
                    if (_defaultValue != null)
                    {
                        wd.Remove(PdfName.DV);
                    }
                    if (indices != null)
                    {
                        wd.Remove(PdfName.I);
                    }
                    wd.Remove(PdfName.OPT);
                    // The new widget points to form1 as well, so both kids share one value.
                    widget.Put(PdfName.PARENT, form1.IndirectReference);
                    _stamper.AddAnnotation(widget, int.Parse(pageNumber));
                }

            }

            _comboBoxDirty = true;
            if (_stamper != null)
            {
                // Closing the stamper writes the finished document to the temp file, and the
                // reader is closed afterwards.
                System.Threading.Thread.Sleep(500);
                _stamper.Close();
            }
            if (_reader != null)
                _reader.Close();
            try
            {
                if (File.Exists(_pdfFile))
                {
                    // A forced collection and the pending finalizers run before the overwrite, so
                    // unreachable objects that still hold the file can release it.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                // The original is replaced with the temp file's bytes in a single write; if the
                // file is locked, the catch reports it and returns false.
                File.WriteAllBytes(_pdfFile, File.ReadAllBytes(TEMP_PATH));

                if (File.Exists(TEMP_PATH))
                {
                    GC.Collect();
                    System.Threading.Thread.Sleep(500);
                    File.Delete(TEMP_PATH);
                    TEMP_PATH = null;
                }
            }
            catch
            {
                MessageBox.Show("Unable to update the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure the temp copy is deleted too, so no stamped output is left behind.
                if (File.Exists(TEMP_PATH))
                {
                    GC.Collect();
                    System.Threading.Thread.Sleep(500);
                    File.Delete(TEMP_PATH);
                    TEMP_PATH = null;
                }
                return false;
            }
            return true;

        }

        #endregion




        /// <summary>
        /// Fills the caller's colour, size, style and family from a field's DA string. With several
        /// positions, the widget at Index is read first and the merged field is the fallback; with
        /// one position, only the merged field is read. Without any DA, the result is Helvetica 8
        /// Regular, and ColorName keeps the value passed in.
        /// </summary>
        private void GetFontdataFromdictionary(ref string ColorName, ref int fontsize, ref string ExistfontStyle, ref string fontFamilyname, FieldPositionList fTxtPosition, PdfDictionary item, AcroFields.Item itm, bool _IsCopy, int Index)
                {
                    bool bfontdat = false;
                    PdfString fontdat = null;
                    if (fTxtPosition.Count > 1)
                    {
                        fontdat = itm.GetWidget(Index).GetAsString(PdfName.DA);
                        if (fontdat == null)
                            fontdat = item.GetAsString(PdfName.DA);
                        if (fontdat != null)
                            bfontdat = true;
                        else
                            bfontdat = false;
                    }
                    else
                    {

                        fontdat = item.GetAsString(PdfName.DA);
                        if (fontdat != null)
                            bfontdat = true;
                    }
                    if (bfontdat && fontdat != null)
                    {
                        // DA text such as "/HeBo 10 Tf 0 g" is split on spaces, so the font
                        // resource is token 0 and the size is token 1.
                        string[] arrfontdat = fontdat.ToUnicodeString().Split(new char[] { ' ' });
                        string[] desiredFontParams = GetFontDataProperties(arrfontdat);
                        ColorName = desiredFontParams[0].ToString();

                        // A copy keeps the raw resource name, for example "HeBo"; otherwise the
                        // family resolved by GetFontDataProperties is used.
                        if (_IsCopy)
                        {
                            fontFamilyname = arrfontdat[0].Substring(1).ToString();
                        }
                        else
                        {
                            fontFamilyname = desiredFontParams[1].ToString();
                        }
                        // _actualFontName always gets the resolved family, for copies too.
                        _actualFontName = desiredFontParams[1].ToString();
                        // A fractional size such as "9.5" is rounded to the whole size the
                        // dialogs offer.
                        fontsize = Convert.ToInt32(float.Parse(desiredFontParams[2].ToString(), CultureInfo.InvariantCulture));

                        // The Convert.ToInt32 above rounds halves to even, so 8.5 becomes 8 and
                        // 9.5 becomes 10; the style is one of Regular, Bold, Italic or Bold
                        // Italic.
                        ExistfontStyle = desiredFontParams[3].ToString();
                    }
                    if (fontdat == null)
                    {
                        fontFamilyname = "Helvetica";
                        fontsize = 8;
                        ExistfontStyle = "Regular";
                    }
                }

        /// <summary>
        /// Returns four strings: the ARGB colour name, the font family, the size text and the
        /// style. fontDetails must begin with the font resource token followed by the size token.
        /// </summary>
        private string[] GetFontDataProperties(string[] fontDetails)
        {
            string[] arrFontparams = new string[4];
            string fontName = String.Empty;
            string desiredFontStyle = string.Empty;
            // The colour comes from the three numbers before "rg", each 0 to 1 and scaled to 0 to
            // 255, so "0 0 1 rg" gives "ff0000ff". Without an rg operator the colour falls back to
            // black, "ff000000".
            int i = Array.IndexOf(fontDetails, "rg");
            if (i > -1)
            {
                float redColor = float.Parse(fontDetails[i - 3].ToString(), CultureInfo.InvariantCulture) * 255;
                float greenColor = float.Parse(fontDetails[i - 2].ToString(), CultureInfo.InvariantCulture) * 255;
                float blueColor = float.Parse(fontDetails[i - 1].ToString(), CultureInfo.InvariantCulture) * 255;
                arrFontparams[0] = Color.FromArgb(Convert.ToInt32(redColor), Convert.ToInt32(greenColor), Convert.ToInt32(blueColor)).Name;
            }
            if (String.IsNullOrEmpty(arrFontparams[0]))
            {
                arrFontparams[0] = "ff000000";
            }
            #region Matching Widget exist fontname availability from field font list.
            // Token 0 is the font resource, and its first character, the slash, is stripped before
            // lookup.
            if (fontDetails[0].Contains("/"))
            {
                fontName = fontDetails[0].Substring(1).ToString();
            }
            // Reverse lookup by value: a short name such as "HeBO" maps back to
            // "Helvetica-BoldOblique", which splits into family "Helvetica" and style
            // "BoldOblique".
            var iStart = _FieldFontNames.Where(item1 => item1.Value == fontName).Select(item1 => item1.Key);

            if (iStart.ToList().Count > 0)
            {
                string result = iStart.ToList()[0].ToString();
                // Times-Roman contains a hyphen but names the regular face, so it is kept whole
                // with style Regular.
                if (result != "Times-Roman" && result.Contains("-"))
                {
                    fontName = result.Split('-')[0].ToString();
                    desiredFontStyle = result.Split('-')[1].ToString();
                }
                else
                {
                    fontName = result.ToString();
                    desiredFontStyle = "Regular";
                }
                if (fontName != "Times-Roman")
                {
                    iTextSharp.text.Font fonts = FontFactory.GetFont(fontName);
                    arrFontparams[1] = fonts.Familyname;
                }
                else
                    arrFontparams[1] = "Times-Roman";
            }
            else if (fontName.Contains(",") || fontName.Contains("-Bold") || fontName.Contains("-Regular") || fontName.Contains("-Italic") || fontName.ToString().Contains("-BoldItalic"))
            {
                // Names such as "Arial,Bold" or "Arial-BoldItalic" split on commas and hyphens
                // into family and style. The family is then matched against the registered
                // families, ignoring case and spaces.
                fontName = fontDetails[0].Substring(1).ToString().Split(new char[] { ',', '-' }, StringSplitOptions.RemoveEmptyEntries)[0].ToString();
                desiredFontStyle = fontDetails[0].Substring(1).ToString().ToString().Split(new char[] { ',', '-' }, StringSplitOptions.RemoveEmptyEntries)[1].ToString();
                var fontfam = iTextSharp.text.FontFactory.RegisteredFamilies;
                var fontname = fontfam.ToList<string>().Where(item => item.ToLower().Replace(" ", string.Empty) == fontName.Replace(" ", string.Empty).ToLower()).ToList<string>();
                if (fontname.Count() > 0)
                {
                    iTextSharp.text.Font fonts = FontFactory.GetFont(fontname[0]);
                    arrFontparams[1] = fonts.Familyname;
                }
                else
                    arrFontparams[1] = fontName;
            }
            else
            {
                // Any other name is used whole with style Regular. "SYMB" becomes "Symbol" only
                // for the fallback below, since GetFont still receives the raw name.
                fontName = fontDetails[0].Substring(1).ToString();
                if (fontName.ToUpper() == "SYMB")
                    fontName = "Symbol";
                desiredFontStyle = "Regular";
                iTextSharp.text.Font fonts = FontFactory.GetFont(fontDetails[0].Substring(1).ToString());
                arrFontparams[1] = fonts.Familyname;
            }
            // When the library reports the family as unknown, the stripped font name is returned
            // in its place.
            if (arrFontparams[1].ToUpper() == "UNKNOWN")
            {
                arrFontparams[1] = fontName;
            }
            #endregion

            // A size of 0, which in a PDF DA string means auto size, or an empty token becomes 12;
            // the caller's array is changed as well.
            if (string.IsNullOrEmpty(fontDetails[1]) || fontDetails[1].ToString() == "0") // Handling 0pt fonts.
            {
                fontDetails[1] = "12";
                arrFontparams[2] = "12";
            }
            else
            {
                arrFontparams[2] = fontDetails[1];
            }
            // The combined bold-italic forms are tested first because they also contain "ITALIC"
            // and "BOLD"; Oblique is treated as Italic.
            if (desiredFontStyle.ToUpper().Contains("BOLDOBLIQUE") || desiredFontStyle.ToUpper().Contains("BOLDITALIC"))
                arrFontparams[3] = "Bold Italic";
            else if (desiredFontStyle.ToUpper().Contains("OBLIQUE") || desiredFontStyle.ToUpper().Contains("ITALIC"))
                arrFontparams[3] = "Italic";
            else if (desiredFontStyle.ToUpper().Contains("BOLD"))
                arrFontparams[3] = "Bold";
            else
                arrFontparams[3] = "Regular";

            return arrFontparams;
        }



        #region PopulateFieldFontNames
        /// <summary>
        /// Populate Field Font  Names
        /// </summary>
        private void PopulateFieldFontNames()
        {

            // Maps the standard base font names to the short resource names found in DA strings.
            // GetFontDataProperties searches it by value, and each call replaces the whole
            // dictionary.
            _FieldFontNames = new Dictionary<string, string>();

            _FieldFontNames["Courier-BoldOblique"] = "CoBO";
            _FieldFontNames["Courier-Bold"] = "CoBo";
            _FieldFontNames["Courier-Oblique"] = "CoOb";
            _FieldFontNames["Courier"] = "Cour";
            _FieldFontNames["Helvetica-BoldOblique"] = "HeBO";
            _FieldFontNames["Helvetica-Bold"] = "HeBo";
            _FieldFontNames["Helvetica-Oblique"] = "HeOb";
            _FieldFontNames["Helvetica"] = "Helv";
            _FieldFontNames["Times-BoldItalic"] = "TiBI";
            _FieldFontNames["Times-Bold"] = "TiBo";
            _FieldFontNames["Times-Italic"] = "TiIt";
            _FieldFontNames["Times-Roman"] = "TiRo";


        }
        #endregion


    }
}
