/*
 * Adds a list box form field to the PDF at _pdfFile on the page picked in hToolcmbNavigation, and
 * prepares a copy of an existing check box. AddListBoxToPDFDocument opens the file with a
 * PdfReader, using the open password when _secureWithOpenPwd is set, and stamps the changes into a
 * temp file. It builds a field dictionary with a widget annotation as its kid; if a field of the
 * same name already exists, the new widget joins that field and shares its value, options and
 * flags. It then closes the stamper and reader and copies the temp file over the original.
 * CopyCheckBox parses a ';'-separated control tag, fits a copy of the field inside the page using
 * the shared _x1Pos/_y1Pos/_x2Pos/_y2Pos fields, and hands off to InsertCheckBox.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using INTERSIGNLib;
using System.IO;
using SigUtil;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using log4net;
using ceTe.DynamicPDF.Rasterizer;
using difference = System.Drawing.Point;
using Size = System.Drawing.Size;
using Rectangle = iTextSharp.text.Rectangle;
using System.Threading;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        /// <summary>
        /// Add Listbox to pdf
        /// </summary>
        /// <param name="_x1pos">Lower left x-coordinate</param>
        /// <param name="_y1Pos">Lower left y-coordinate</param>
        /// <param name="_x2Pos">Upper right x-coordinate</param>
        /// <param name="_y2Pos">Upper right y-coordinate</param>
        /// <param name="_ListboxName">Listbox name</param>
        /// <param name="_isMultiSelect">Is the listbox multiselect</param>
        /// <param name="_selectedIndex">Default selected index</param>
        /// <param name="_ToolTip">ToolTip to show</param>
        /// <param name="_ListBoxitems">List of items to show</param>
        /// <param name="locked">Listbox is locked</param>
        /// <param name="_fontName">Font Name</param>
        /// <param name="_fontstyle">Font style</param>
        /// <param name="_fontSize">Font size</param>
        /// <param name="_fontcolor">Font Color</param>
        /// <param name="clr">Text color</param>
        /// <param name="appearancefont">Font for listbox</param>
        /// <param name="CurrentSelectedIndex">Selected Index</param>
        /// <param name="exportValues">Export values</param>
        private bool AddListBoxToPDFDocument(float _x1pos, float _y1Pos, float _x2Pos, float _y2Pos
                          , string _ListboxName, bool _isMultiSelect, int _selectedIndex, string _ToolTip
                         , string[] _ListBoxitems, bool locked, string _fontName, string _fontstyle,
                         int _fontSize, string _fontcolor, System.Drawing.Color clr, string appearancefont, int CurrentSelectedIndex, string[] exportValues)
        {

            // Maps the style text, compared in lower case, to an iTextSharp font style constant.
            // Any other text, including an empty one, falls through to normal.
            var _fontstyleValue = 0;
            if (_fontstyle.ToLower() == "bold italic")
            {
                _fontstyleValue = iTextSharp.text.Font.BOLDITALIC; // Bold Italic
            }
            else if (_fontstyle.ToLower() == "bold")
            {
                _fontstyleValue = iTextSharp.text.Font.BOLD; // Bold
            }
            else if (_fontstyle.ToLower() == "italic")
            {
                _fontstyleValue = iTextSharp.text.Font.ITALIC; // Italic
            }
            else
            {
                _fontstyleValue = iTextSharp.text.Font.NORMAL; // Regular
            }

            // Builds the DA string from the font resource name, the size, the Tf operator and the
            // color operators from _fontcolor as given. For example, Helv at size 10 gives "/Helv
            // 10 Tf " followed by the color text.
            string defaultAppearance = "/" + _fontName + " " + _fontSize + " Tf " + _fontcolor;

            // The reader goes into the shared _reader field. Each return below closes it, both on
            // the error paths and after stamping.
            _reader = null;
            if (_secureWithOpenPwd)
            {

                // The open password is turned into bytes with the shared _encoding before
                // PdfReader checks it.
                _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            }
            else
            {
                _reader = new PdfReader(_pdfFile);
            }


            // The text of the selected navigation item is parsed as the page number. iTextSharp
            // pages start at 1, and this same number is used for the page size, the rotation and
            // the page that receives the annotations.
            var _selectedPage = this.hToolcmbNavigation.SelectedItem.ToString();
            Rectangle rect1 = _reader.GetPageSizeWithRotation(int.Parse(_selectedPage));
            int rotation = _reader.GetPageRotation(int.Parse(_selectedPage));
            
            // The page height is used to flip y values; the width is only computed here.
            float height = (rect1.Top - rect1.Bottom);

            float maxWidth = (rect1.Right - rect1.Left);

            float x1 = _x1pos;
            float x2 = _x2Pos;
            float y1 = _y1Pos;
            float y2 = _y2Pos;

            // The incoming y values are measured from the top of the page, while PDF measures from
            // the bottom, so each is subtracted from the page height and y2 becomes the lower
            // edge. For example, a page height of 792 with y1 100 and y2 130 gives a bottom of 662
            // and a top of 692.
            Rectangle fieldRect = new Rectangle(x1, height - y2, x2, height - y1);
            string _tempPath = Path.GetTempPath();

            if (!Directory.Exists(_tempPath))
            {
                System.Windows.Forms.MessageBox.Show("Unable to locate temporary directory path.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                _reader.Close();
                return false;
            }

            _stamper = null;
            FileStream _tempStream = null;
            try
            {
                string _infilename = Path.GetFileName(_pdfFile);

                // The temp name is the temp folder, then the input file name without its last
                // extension, then Environment.TickCount, then ".tmp". For example, "form.pdf" at
                // tick 123456 gives "form123456.tmp". A name with no '.' makes LastIndexOf return
                // -1, so Remove throws and the general catch below handles it.
                _tempPath = _tempPath + _infilename.Remove(_infilename.LastIndexOf(".")) + Environment.TickCount + ".tmp";

                // The stamper writes the whole changed PDF to the temp stream. The original file
                // is not touched until the copy step at the end.
                _stamper = new PdfStamper(_reader, _tempStream = new FileStream(_tempPath, FileMode.Create));
            }
            catch (DocumentException)
            {
                // Both handlers close the temp stream if it was opened, close the reader and
                // return false, so the caller knows the PDF was left as it was.
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                if (_tempStream != null)
                    _tempStream.Close();
                _reader.Close();
                return false;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                if (_tempStream != null)
                    _tempStream.Close();
                _reader.Close();
                return false;
            }
                // The font is looked up by the appearancefont name with the requested size and
                // mapped style. Its BaseFont draws the appearance stream.
                iTextSharp.text.Font fontToUse = iTextSharp.text.FontFactory.GetFont(appearancefont, _fontSize, _fontstyleValue);
                BaseFont fontCodeToUse = fontToUse.BaseFont;

                // The TextField serves only to build appearances. The field that GetListField
                // returns is never added; only its AP entry is copied onto widgets.
                TextField listField = new TextField(_stamper.Writer, fieldRect, _ListboxName);
            


            if (_isMultiSelect)
            {
                listField.Options = iTextSharp.text.pdf.TextField.MULTISELECT;
            }
            // These settings feed only the generated appearance. The field's real entries are
            // written on the listbox dictionary below.
            listField.ChoiceExports = exportValues;
            listField.Choices = _ListBoxitems;
            listField.ChoiceSelection = CurrentSelectedIndex;

            listField.Rotation = rotation;
            listField.FontSize = _fontSize;
            listField.Font = fontCodeToUse;
            listField.TextColor = new BaseColor(clr);

            // Renders the options and the selection into an appearance sized to fieldRect.
            PdfFormField field = listField.GetListField();
            PdfObject mergedAppearance = field.Get(PdfName.AP);


            // The stamper's AcroFields reflect the fields already in the file. The item is null
            // when no field has this name, and that decides between a brand new field and joining
            // an existing one.
            AcroFields fields = _stamper.AcroFields;

            // Now get the listbox item from the form fields property
            AcroFields.Item item = fields.GetFieldItem(_ListboxName);

            AcroFields.Item itemNew = null;

            PdfArray iArray = new PdfArray();
            iArray.Add(new PdfNumber(CurrentSelectedIndex));

            // The listbox dictionary is the parent field. It holds the name, flags, value and
            // options, and the widget annotations are listed as its kids.
            PdfFormField listbox = PdfFormField.CreateList(_stamper.Writer, _ListBoxitems, 0);
            listbox.Put(PdfName.T, new PdfString(_ListboxName, PdfObject.UNICODE));



            if (_isMultiSelect)
            {
                // FF is set to the multiselect flag alone, with no other field flags.
                listbox.Put(PdfName.FF, new PdfNumber(PdfFormField.FF_MULTISELECT));
            }
            // The tooltip is stored as the field's user name (TU) only when it is non-empty.
            if (_ToolTip != string.Empty)
            {
                listbox.UserName = _ToolTip;
            }
            // V gets the display text at CurrentSelectedIndex and DV the text at _selectedIndex.
            // Both indices must fall inside _ListBoxitems or the array access throws. When export
            // values are given, both are overwritten below.
            listbox.ValueAsString = _ListBoxitems[CurrentSelectedIndex];
            listbox.DefaultValueAsString = _ListBoxitems[_selectedIndex];
            listbox.Put(PdfName.DA, new PdfString(defaultAppearance, PdfObject.UNICODE));


            #region Support Exports

            // With export values, Opt becomes a list of [export, display] pairs and V/DV hold
            // export values. exportValues must not be longer than _ListBoxitems, because each i
            // also reads _ListBoxitems[i]. For example, exports {"A","B"} with items
            // {"Apple","Banana"} give Opt [[A Apple] [B Banana]], and a selection of 1 gives V
            // "B".
            if (exportValues != null)
            {

                PdfArray optArray = new PdfArray();

                for (int i = 0; i < exportValues.Length; i++)
                {

                    PdfArray expArray = new PdfArray();

                    expArray.Add(new PdfString(exportValues[i], PdfObject.UNICODE));
                    expArray.Add(new PdfString(_ListBoxitems[i], PdfObject.UNICODE));

                    optArray.Add(expArray);
                }



                listbox.Put(PdfName.OPT, optArray);

                listbox.ValueAsString = exportValues[CurrentSelectedIndex];
                listbox.DefaultValueAsString = exportValues[_selectedIndex];
            }
            #endregion

            if (item == null)
            {
                // New field: one widget at fieldRect, carrying the generated appearance and
                // pointing to the listbox through Parent.
                PdfAnnotation btn = new PdfAnnotation(_stamper.Writer, fieldRect);
                btn.Put(PdfName.TYPE, PdfName.ANNOT);
                btn.Put(PdfName.SUBTYPE, PdfName.WIDGET);

                btn.Put(PdfName.PARENT, listbox.IndirectReference);
                btn.Put(PdfName.AP, mergedAppearance);

                btn.Put(PdfName.DA, new PdfString(defaultAppearance, PdfObject.UNICODE));



                // A locked widget gets the locked and the print flag. An unlocked one gets only the
                // print flag.
                if (locked)
                {
                    btn.Flags = PdfAnnotation.FLAGS_LOCKED | PdfAnnotation.FLAGS_PRINT; // Sets locked to true
                }
                else
                {
                    btn.Flags = PdfAnnotation.FLAGS_PRINT; // Print only
                }
                // The MK background is white and the MK rotation matches the page rotation, the
                // same value given to listField for the appearance.
                btn.MKBackgroundColor = iTextSharp.text.BaseColor.WHITE;
                btn.MKRotation = rotation;
                // The widget is added to the selected page first. The listbox's Kids array then
                // refers to it, and the listbox itself is added on the same page.
                _stamper.AddAnnotation(btn, int.Parse(_selectedPage));

                //Internal kids array refrenced to Text field widget
                PdfArray kidsArray = new PdfArray();
                kidsArray.Add(btn.IndirectReference);

                listbox.Put(PdfName.KIDS, kidsArray);
                _stamper.AddAnnotation(listbox, int.Parse(_selectedPage));



            }
            else
            {
                // Clears the shared _listBoxDirty flag. This happens only when a field with this
                // name already exists.
                _listBoxDirty = false;

                // Same widget setup as for a new field, except Parent. That is set below, either
                // from the existing widgets or to the new listbox.
                PdfAnnotation btn = new PdfAnnotation(_stamper.Writer, fieldRect);
                btn.Put(PdfName.TYPE, PdfName.ANNOT);
                btn.Put(PdfName.SUBTYPE, PdfName.WIDGET);
                btn.Put(PdfName.DA, new PdfString(defaultAppearance, PdfObject.UNICODE));
                btn.Put(PdfName.AP, mergedAppearance);
                if (locked)
                {
                    btn.Flags = PdfAnnotation.FLAGS_LOCKED | PdfAnnotation.FLAGS_PRINT; // Sets locked to true
                }
                else
                {
                    btn.Flags = PdfAnnotation.FLAGS_PRINT; // Print only
                }
                btn.MKBackgroundColor = iTextSharp.text.BaseColor.WHITE;
                btn.MKRotation = rotation;
                PdfDictionary merged = item.GetMerged(0);
                PdfNumber ff = merged.GetAsNumber(PdfName.FF);
                PdfString da = merged.GetAsString(PdfName.DA);
                PdfArray i = merged.GetAsArray(PdfName.I);

                // With export values, V and DV hold export values, as on a new field.
                string newSelectedValue = exportValues != null ? exportValues[CurrentSelectedIndex] : _ListBoxitems[CurrentSelectedIndex];
                string defaultValue = exportValues != null ? exportValues[_selectedIndex] : _ListBoxitems[_selectedIndex];

                // A Parent means the existing field is already split into a field dictionary with
                // widget kids. Without one, field and widget share a single dictionary, which the
                // else branch splits.
                PdfDictionary parent = merged.GetAsDict(PdfName.PARENT);

                if (parent != null)
                {


                    if (_ToolTip != string.Empty)
                    {
                        parent.Put(PdfName.TU, new PdfString(_ToolTip, PdfObject.UNICODE));
                    }


                    // FF is set to either the multiselect flag or 0, so any other flags on the
                    // existing parent are dropped.
                    if (_isMultiSelect)
                    {
                        parent.Put(PdfName.FF, new PdfNumber(PdfFormField.FF_MULTISELECT));
                    }
                    else
                    {
                        parent.Put(PdfName.FF, new PdfNumber(0));
                    }


                    PdfArray iArrayList = new PdfArray();
                    foreach (string itmKid in _ListBoxitems)
                    {
                        iArrayList.Add(new PdfString(itmKid, PdfObject.UNICODE));
                    }

                    // Opt holds the display strings, or with export values the export/display
                    // pairs built on listbox above.
                    parent.Put(PdfName.OPT, exportValues != null ? listbox.GetAsArray(PdfName.OPT) : new PdfArray(iArrayList));
                    parent.Put(PdfName.DV, new PdfString(defaultValue, PdfObject.UNICODE));
                    parent.Put(PdfName.V, new PdfString(newSelectedValue, PdfObject.UNICODE));
                    parent.Put(PdfName.I, new PdfArray(new PdfNumber(CurrentSelectedIndex)));


                    //Internal kids array refrenced to Text field widget
                    PdfArray kidsArray = merged.GetAsArray(PdfName.KIDS);
                    kidsArray.Add(btn.IndirectReference);

                    PdfDictionary btnLevelID = kidsArray.GetAsDict(0);

                    btn.Put(PdfName.PARENT, btnLevelID.Get(PdfName.PARENT));

                    // Each kid's appearance is rebuilt at that kid's own Rect so every widget
                    // shows the new options and selection. Kids that don't resolve to a dictionary
                    // are skipped.
                    int kidssize = kidsArray.Size;
                    for (int j = 0; j < kidssize; ++j)
                    {

                        PdfDictionary widget = kidsArray.GetAsDict(j);

                        if (widget != null)
                        {


                            PdfArray rect = widget.GetAsArray(iTextSharp.text.pdf.PdfName.RECT);
                            string fontToUSeDA = Convert.ToString(widget.GetAsString(PdfName.DA));
                            // Rect numbers are parsed with the invariant culture so the decimal separator
                            // does not depend on the machine's culture.
                            Rectangle newRec = new Rectangle(float.Parse(rect[0].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(rect[1].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(rect[2].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(rect[3].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                            listField.Box = newRec;



                            if (!string.IsNullOrEmpty(fontToUSeDA))
                            {
                                // The parts used are color hex without '#', font name, size and an
                                // integer style, so a color part of FF0000 becomes "#FF0000".
                                // listField keeps these settings, so a later kid without DA is
                                // drawn with the previous kid's font, size and color.
                                string[] splitDA = GetAppearanceFontInformation(fontToUSeDA);

                                clr = System.Drawing.ColorTranslator.FromHtml("#" + splitDA[0]);
                                fontToUse = iTextSharp.text.FontFactory.GetFont(splitDA[1], float.Parse(splitDA[2], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToInt32(splitDA[3]));
                                fontCodeToUse = fontToUse.BaseFont;
                                listField.Font = fontCodeToUse;
                                listField.FontSize = float.Parse(splitDA[2], System.Globalization.CultureInfo.InvariantCulture);
                                listField.TextColor = new BaseColor(clr);

                            }



                            PdfFormField FieldKidskField = listField.GetListField();
                            PdfObject widgetmergedAppearance = FieldKidskField.Get(PdfName.AP);

                            widget.Put(PdfName.AP, widgetmergedAppearance);

                        }




                    }

                    // The new widget is added to the page only after all kids have been redrawn.
                    _stamper.AddAnnotation(btn, int.Parse(_selectedPage));
                }
                else
                {
                    // The existing field is one merged dictionary. Its FF flags are kept, with the
                    // multiselect bit set or cleared to match _isMultiSelect. For example,
                    // existing FF 2 without multiselect and _isMultiSelect true gives 2 +
                    // FF_MULTISELECT. When ff is null, the FF set earlier on listbox stays.
                    if (ff != null)
                    {
                        var IsMultiValue = ((ff.IntValue & PdfFormField.FF_MULTISELECT) == PdfFormField.FF_MULTISELECT);

                        if (_isMultiSelect)
                        {
                            if (IsMultiValue)
                            {
                                listbox.Put(PdfName.FF, ff);
                            }
                            else
                            {
                                // Adding the flag value sets the bit because IsMultiValue showed
                                // it was clear. Likewise, the subtraction below runs only when the
                                // bit is set.
                                ff = new PdfNumber(ff.IntValue + PdfFormField.FF_MULTISELECT);
                                listbox.Put(PdfName.FF, ff);
                            }
                        }
                        else if (IsMultiValue)
                        {
                            ff = new PdfNumber(ff.IntValue - PdfFormField.FF_MULTISELECT);
                            listbox.Put(PdfName.FF, ff);
                        }
                        else
                        {
                            listbox.Put(PdfName.FF, ff);
                        }

                    }

                    PdfArray iArrayList = new PdfArray();
                    foreach (string itmKid in _ListBoxitems)
                    {
                        iArrayList.Add(new PdfString(itmKid, PdfObject.UNICODE));
                    }

                    // With export values, the pair array already built on listbox is kept;
                    // otherwise Opt holds the display strings.
                    listbox.Put(PdfName.OPT, exportValues != null ? listbox.GetAsArray(PdfName.OPT) : new PdfArray(iArrayList));
                    listbox.Put(PdfName.DV, new PdfString(defaultValue, PdfObject.UNICODE));
                    listbox.Put(PdfName.V, new PdfString(newSelectedValue, PdfObject.UNICODE));
                    listbox.Put(PdfName.I, new PdfArray(new PdfNumber(CurrentSelectedIndex)));


                    // GetValue(0) is the existing merged dictionary itself. It is turned into a
                    // plain widget kid of the new listbox.
                    PdfDictionary btnLevelID = item.GetValue(0);
                    // A non-empty new tooltip wins; otherwise an existing TU is carried over to
                    // the listbox.
                    if (_ToolTip != string.Empty)
                    {
                        listbox.Put(PdfName.TU, new PdfString(_ToolTip, PdfObject.UNICODE));
                    }
                    else
                    {
                        PdfString toolTip = btnLevelID.GetAsString(PdfName.TU);
                        if (toolTip != null)
                        {
                            listbox.Put(PdfName.TU, toolTip);
                        }
                    }

                    // V and DV are read only to decide below whether to remove them from the old
                    // dictionary.
                    PdfString uString = btnLevelID.GetAsString(PdfName.V);
                    PdfString uStringDef = btnLevelID.GetAsString(PdfName.DV);

                    //Internal kids array refrenced to Text field widget
                    PdfArray kidsArray = new PdfArray();
                    // Kids lists the existing widget first, then the new one.
                    kidsArray.Add(item.GetWidgetRef(0));
                    kidsArray.Add(btn.IndirectReference);

                    listbox.Put(PdfName.KIDS, kidsArray);
                    _stamper.AddAnnotation(listbox, int.Parse(_selectedPage));

                    // The existing widget's appearance is redrawn at its own Rect, using
                    // listField's current font, size and color from this method's inputs rather
                    // than its old DA.
                    PdfArray mergedRects = btnLevelID.GetAsArray(iTextSharp.text.pdf.PdfName.RECT);
                    Rectangle newRec = new Rectangle(float.Parse(mergedRects[0].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(mergedRects[1].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(mergedRects[2].ToString(), System.Globalization.CultureInfo.InvariantCulture), float.Parse(mergedRects[3].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                    listField.Box = newRec;
                    PdfFormField FieldKidskField = listField.GetListField();
                    PdfObject widgetmergedAppearance = FieldKidskField.Get(PdfName.AP);


                    btnLevelID.Put(PdfName.AP, widgetmergedAppearance);
                    btnLevelID.Put(PdfName.PARENT, listbox.IndirectReference);
                    btnLevelID.Remove(PdfName.T);
                    btnLevelID.Remove(PdfName.TU);
                    btnLevelID.Remove(PdfName.FT);
                    if (da != null)
                    {
                        btnLevelID.Remove(PdfName.DA);
                    }
                    if (ff != null)
                    {
                        btnLevelID.Remove(PdfName.FF);
                    }
                    if (uString != null)
                    {
                        btnLevelID.Remove(PdfName.V);
                    }

                    if (uStringDef != null)
                    {
                        btnLevelID.Remove(PdfName.DV);
                    }
                    if (i != null)
                    {
                        btnLevelID.Remove(PdfName.I);
                    }
                    btnLevelID.Remove(PdfName.OPT);

                    btn.Put(PdfName.PARENT, listbox.IndirectReference);

                    _stamper.AddAnnotation(btn, int.Parse(_selectedPage));
                }
            }

            // Closing the stamper writes the finished PDF to the temp file, which has to be done
            // before that file is read below. The reader is closed afterwards.
            if (_stamper != null)
            {
                Thread.Sleep(500);
                _stamper.Close();
            }
            if (_reader != null)
                _reader.Close();

            try
            {
                // The original is overwritten with the whole temp file. The garbage collection
                // before it runs only when the original still exists.
                if (System.IO.File.Exists(_pdfFile))
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                System.IO.File.WriteAllBytes(_pdfFile, System.IO.File.ReadAllBytes(_tempPath));
                // The temp file is deleted after a successful copy, and the local path is cleared.
                if (System.IO.File.Exists(_tempPath))
                {
                    GC.Collect();
                    Thread.Sleep(500);
                    File.Delete(_tempPath);
                    _tempPath = null;
                }
            }
            catch
            {
                // Any failure in the copy or the delete shows the locked-file message, removes the
                // temp file if it is still there, and returns false.
                System.Windows.Forms.MessageBox.Show("Unable to update the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                if (System.IO.File.Exists(_tempPath))
                {
                    GC.Collect();
                    Thread.Sleep(500);
                    File.Delete(_tempPath);
                    _tempPath = null;
                }
                return false;
            }
            // True is returned only after the original file has been replaced.
            return true;


        }

        /// <summary>
        /// Copy checkbox
        /// </summary>
        /// <param name="_Ctrltag">Control tag data</param>
        private bool CopyCheckBox(string _Ctrltag)
        {
            string exportValue = string.Empty;
            string _newtxtbox_y1pos = string.Empty;
            string _newchkbox_x1pos = string.Empty;
            string toolTip = string.Empty;
            string _tooltip = string.Empty;

            bool isChecked = false;
            bool _locked = false;

            // The tag is ';'-separated. Index 1 (minus its first character) is the export value, 2
            // is checked, 3 is the tooltip, 4 is locked, 5 to 8 are x1, y1, x2, y2, 10 is the page,
            // and the last segment is the field name.
            string[] _ctrlarrofData = _Ctrltag.Split(';');
            // The page value read from the tag is not the one used below; the navigation combo box
            // picks the page.
            var _pageNo = _ctrlarrofData[10].ToString();
            // Substring(1) drops the first character of the segment, so an empty segment throws.
            exportValue = _ctrlarrofData[1].Substring(1).ToString();

            toolTip = _ctrlarrofData[3].ToString();

            // Any casing of "true" counts as true, and any other text as false.
            if (_ctrlarrofData[2].ToUpper().ToString() == "TRUE")
            {
                isChecked = true;
            }
            if (_ctrlarrofData[4].ToUpper().ToString() == "TRUE")
            { _locked = true; }

            // The coordinates are parsed with float.Parse in the current culture.
            float _ctrlX1Pos = float.Parse(_ctrlarrofData[5].ToString());
            float _ctrlX2Pos = float.Parse(_ctrlarrofData[7].ToString());
            float _ctrlY1Pos = float.Parse(_ctrlarrofData[6].ToString());
            float _ctrlY2Pos = float.Parse(_ctrlarrofData[8].ToString());

            float _width = _ctrlX2Pos - _ctrlX1Pos;
            float _height = _ctrlY2Pos - _ctrlY1Pos;


            toolTip = Convert.ToString(_ctrlarrofData[3]);

            // A local reader shadows the shared _reader field and is closed before the hand-off
            // below.
            PdfReader _reader = null;
            if (_secureWithOpenPwd)
            {

                _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            }
            else
            {
                _reader = new PdfReader(_pdfFile);
            }


            AcroFields fields = _reader.AcroFields;
            // The field name is the text after the last ';'. It is used to look up the source
            // field's item and positions.
            string _ctrldata = _Ctrltag.ToString().Substring(_Ctrltag.ToString().LastIndexOf(";") + 1);
            AcroFields.Item fieldItem = fields.GetFieldItem(_ctrldata);
            FieldPositionList fieldPositions = fields.GetFieldPositions(_ctrldata);

            // The source size is rounded up, so a width of 19.2 becomes 20.
            int _field_twidth = (int)Math.Ceiling(_width);
            int _field_theight = (int)Math.Ceiling(_height);

            if (fieldPositions != null)
            {
                Math.Ceiling(fieldPositions[0].position.Bottom).ToString();
            }
            else
            {
                Math.Ceiling(_ctrlY1Pos).ToString();
            }

            var _selectedPage = this.hToolcmbNavigation.SelectedItem.ToString();

            // The page size with rotation gives the bounds the copy must fit inside.
            Rectangle rect1 = _reader.GetPageSizeWithRotation(int.Parse(_selectedPage));
            int rotation = _reader.GetPageRotation(int.Parse(_selectedPage));

            float height = (rect1.Top - rect1.Bottom);

            float maxWidth = (rect1.Right - rect1.Left);


            // The copy is placed at the class-level _x1Pos/_y1Pos with the source size, then
            // pulled back inside the page. For example, page width 612, x1 600 and width 20 give
            // x2 620, an overflow of 8, so x1 becomes 587 and x2 becomes 607.
            _x2Pos = _field_twidth + _x1Pos;
            _y2Pos = _field_theight + _y1Pos;
            if (_x2Pos > maxWidth)
            {
                float len = _x2Pos - maxWidth;
                _x1Pos = _x1Pos - len - 5;
                _x2Pos = maxWidth - 5;
            }
            // Same pull-back for height. For example, page height 792 with y1 780 and height 20
            // gives y2 800, an overflow of 8, so y1 becomes 767 and y2 becomes 787.
            if (_y2Pos > height)
            {
                float len = _y2Pos - height;
                _y1Pos = _y1Pos - len - 5;
                _y2Pos = height - 5;
            }


            // The reader is closed before InsertCheckBox runs, so that call works with the file on
            // its own.
            if (_reader != null)
                _reader.Close();

            // The position reaches InsertCheckBox through the shared _x1Pos/_y1Pos/_x2Pos/_y2Pos
            // fields set above. Its result is returned as the result of the copy.
            return InsertCheckBox(toolTip, isChecked, true, exportValue);

        }

    }
}
