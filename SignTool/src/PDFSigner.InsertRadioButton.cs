/*
 * Adds one radio button, or a set of them, to a page of the open PDF. The user sizes the button in
 * a properties dialog, and the file is then rewritten with iTextSharp. The method reads the
 * selected page's rotated size, clamps the drag rectangle held in _x1Pos/_y1Pos/_x2Pos/_y2Pos and
 * makes it square, then passes it to frmRadioButtonProp, which returns a list of
 * separator-delimited entries. Each entry joins an existing group under its parent, turns a lone
 * existing widget into a parent with several kids, or starts a new radio group. All edits go
 * through a PdfStamper into _memoryStream, and _pdfFile is overwritten with those bytes after the
 * stamper and reader are closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Threading;
using System.Security.AccessControl;
using System.Xml.Serialization;
using System.Xml.Linq;

using SigUtil;

using ceTe.DynamicPDF;
using iTextSharp.text;
using iTextSharp.text.pdf;
using log4net;






namespace SignTool
{
	public partial class PDFSigner : System.Windows.Forms.Form
	{
        /// <summary>
        /// Returns true when the dialog was accepted and the file was rewritten, and also when the
        /// dialog ends with a result other than OK or Cancel. Returns false on Cancel or on any
        /// error, after showing a message box for the error. The tooltip, check and exportValue
        /// arguments are read only when _ispaste is set, to pre-fill the dialog. The method changes
        /// the shared fields _x2Pos, _y2Pos, _reader, _stamper and _memoryStream as it runs.
        /// </summary>
        private bool InsertRadioButton(String tooltip, bool check, bool _ispaste, String exportValue)
        {    	
            // This reader is used only to measure the page. It is closed before the dialog opens,
            // and the stamper later reopens the file through _reader.
            PdfReader tmp_reader = null;
            string pageNo = string.Empty;
            int Rotation = 0;
            // height and width hold the page size after rotation. They bound the selection and
            // later flip dialog y values into PDF bottom-up coordinates.
            float height = 0;
            float width = 0;
            try
            {
                // A document protected by an open password is read by passing the stored password,
                // turned into bytes with _encoding, as the reader's password.
                if (_secureWithOpenPwd)
                {
                    tmp_reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    tmp_reader = new PdfReader(_pdfFile);
                }

                        pageNo = string.Empty;
                            // The page number comes from the text of the navigation combo's
                            // selected item. A value that is not an integer makes int.Parse throw,
                            // and the outer catch then reports it.
                            pageNo = hToolcmbNavigation.SelectedItem.ToString();
                         

                        // GetPageSizeWithRotation swaps width and height for pages turned by 90 or
                        // 270 degrees, so these values match the page as it is shown. Example: a
                        // 612x792 page with Rotate 90 gives width 792 and height 612.
                        Rectangle page = tmp_reader.GetPageSizeWithRotation(int.Parse(pageNo));
                        // The /Rotate value is kept so that each new widget's appearance can be
                        // turned to match the page through MKRotation.
                        Rotation = tmp_reader.GetPageRotation(int.Parse(pageNo));
                        height = page.Top - page.Bottom;
                        width = page.Right - page.Left;

                        // Clamps the dragged right edge to the page width. Example: width 612 and
                        // _x2Pos 700 give _x2Pos 612. Only the far corner is clamped; _x1Pos and
                        // _y1Pos are not checked here.
                        if (_x2Pos > width)
                        {
                            _x2Pos = width;
                        }

                        if (_y2Pos > height)
                        {
                            _y2Pos = height;
                        }

                        // tmp_reader is never null here, because either constructor above returned
                        // or threw into the catch.
                        if (tmp_reader != null)
                        {
                            tmp_reader.Close();
                        }

                        // These two tests trim the longer side so the box is square, since a radio
                        // button is drawn as a circle. Example: x1=10, x2=50, y1=20, y2=40 gives a
                        // width of 40 and a height of 20, so x2 becomes 30. After that the second
                        // test cannot fire, so at most one side changes.
                        if ((_x2Pos - _x1Pos) > (_y2Pos - _y1Pos))
                        {
                            _x2Pos = _x1Pos + (_y2Pos - _y1Pos);
                        }

                        if ((_y2Pos - _y1Pos) > (_x2Pos - _x1Pos))
                        {
                            _y2Pos = _y1Pos + (_x2Pos - _x1Pos);
                        }
                        

                        frmRadioButtonProp dlgRadioButtonProp;
                        // The dialog gets the file name, the password details, the page number and
                        // the squared box as strings. The user may move, resize or add buttons
                        // there before accepting.
                        dlgRadioButtonProp = new frmRadioButtonProp();
                        dlgRadioButtonProp.ShowProperties = false;
                        dlgRadioButtonProp.PDFFileName = _pdfFile;
                        dlgRadioButtonProp.strOwnerPassword = _openPwd;
                        dlgRadioButtonProp.SecurewithOpenPwd = _secureWithOpenPwd;
                        dlgRadioButtonProp.FieldXPosition = Convert.ToString(_x1Pos);
                        dlgRadioButtonProp.FieldYPosition = Convert.ToString(_y1Pos);
                        dlgRadioButtonProp.FieldWidth = (_x2Pos - _x1Pos).ToString();
                        dlgRadioButtonProp.FieldHeight = (_y2Pos - _y1Pos).ToString();
                        dlgRadioButtonProp.PageNo = int.Parse(pageNo);

                        // In paste mode the copied button's tooltip, checked state and export
                        // value are placed in the dialog, so the new button starts as a copy.
                        if (_ispaste)
                        {
                            dlgRadioButtonProp._ispaste = true;
                            dlgRadioButtonProp.RadioBtnToolTip = tooltip;
                            dlgRadioButtonProp.RadioBtnCheckedState = check;
                            dlgRadioButtonProp.RadioBtnExportValue = exportValue;

                        }

                        dlgRadioButtonProp.DesignerMode = true;
                        // ShowDialog blocks until the user closes the form. Only OK leads to any
                        // change in the PDF.
                        System.Windows.Forms.DialogResult result = dlgRadioButtonProp.ShowDialog();
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            // Turns the dialog's x and the box's top y into page space by adding
                            // the crop offsets. Example: Y=100, page.Height=792 and _CropTop=792
                            // give fieldYPos=100. The numbers are parsed with the culture field,
                            // not the thread culture.
                            float fieldXPos = float.Parse(dlgRadioButtonProp.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                            float fieldYPos = float.Parse(dlgRadioButtonProp.FieldYPosition, _ixsaLiaCulture) + (page.Height - _CropTop);

                            // fieldXPos2 and fieldYPos2 are the far edges, found by adding the
                            // dialog's width and height. Example: X=50 and W=20 with _cropLeft 0
                            // give fieldXPos2=70.
                            float fieldXPos2 = float.Parse(dlgRadioButtonProp.FieldXPosition, _ixsaLiaCulture) + float.Parse(dlgRadioButtonProp.FieldWidth, _ixsaLiaCulture) + _cropLeft;
                            float fieldYPos2 = float.Parse(dlgRadioButtonProp.FieldYPosition, _ixsaLiaCulture) + float.Parse(dlgRadioButtonProp.FieldHeight, _ixsaLiaCulture) + (page.Height - _CropTop);
                            // Each list entry is one button, with its parts joined by
                            // _endSeperator. The parts are: [0] group name, [1] tooltip, [2]
                            // export value, [3] checked flag, and in the multi-button path [4] x,
                            // [5] y, [6] width, [7] height. An empty list writes nothing, and the
                            // method still returns true.
                            List<string> _radioBtnList = dlgRadioButtonProp.RadioBtnList;
                            if (_radioBtnList.Count > 0)
                            {
                                if (_radioBtnList.Count == 1)
                                {
                                    // StringSplitOptions.None keeps empty parts in their slots, so
                                    // an empty tooltip still sits at index 1. An entry with fewer
                                    // than four parts throws IndexOutOfRange, which the outer
                                    // catch reports.
                                    string[] arrTemp = _radioBtnList[0].Split(new string[] { _endSeperator }, StringSplitOptions.None);
                                    string radioFieldName = arrTemp[0].ToString();
                                    string toolTip = arrTemp[1].ToString();
                                    string radioExportValue = arrTemp[2].ToString();
                                    string strState = arrTemp[3].ToString();
                                    bool isChecked = false;
                                    // The flag must be exactly "True", the form bool.ToString()
                                    // gives. Any other text, including "true", counts as
                                    // unchecked.
                                    if (strState == "True")
                                    {
                                        isChecked = true;
                                    }
                                    else
                                    {
                                        isChecked = false;
                                    }
                                    // Rectangle takes lower-left and upper-right corners in PDF
                                    // space, where y grows upward, so the top-down values are
                                    // subtracted from height. Example: height 792, fieldYPos 100
                                    // and fieldYPos2 120 give lly 672 and ury 692.
                                    iTextSharp.text.Rectangle box = new iTextSharp.text.Rectangle(fieldXPos, height - fieldYPos2, fieldXPos2, height - fieldYPos);
                                    // The stamper needs its own reader, because tmp_reader is
                                    // already closed. This one is kept in _reader so the finally
                                    // block can close it.
                                    _reader = null;
                                    if (_secureWithOpenPwd)
                                    {
                                        _reader = new iTextSharp.text.pdf.PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                                    }
                                    else
                                    {
                                         _reader = new iTextSharp.text.pdf.PdfReader(_pdfFile);
                                    }
                                    
                                    _memoryStream = null;
                                    // The stamper writes into this memory stream, and nothing
                                    // touches the file on disk until WriteAllBytes at the end of
                                    // the block. An early return inside the block disposes the
                                    // stream.
                                    using (_memoryStream = new MemoryStream())
                                    {
                                           
                                        _stamper = null;

                                        try
                                        {
                                            // The '\0' version keeps the source PDF version, and
                                            // append=false writes a complete new file rather than
                                            // an incremental update. If construction fails,
                                            // _stamper stays null, so the finally block closes
                                            // only the reader.
                                            _stamper = new PdfStamper(_reader, _memoryStream, '\0', false);
                                        }
                                        catch (iTextSharp.text.DocumentException)
                                        {
                                            MessageBox.Show("ixsaLia Signer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return false;
                                        }
                                        catch (Exception eStamper)
                                        {
                                            MessageBox.Show("ixsaLia Signer is unable to complete this operation. The problem is " + eStamper.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return false;
                                        }
                                        


                                        RadioCheckField radio = null;
                                        string exportValueString = string.Empty;
                                        // An empty export value becomes "Yes". That name is used
                                        // as the widget's on-state and, in the paths below, as the
                                        // group value.
                                        if (radioExportValue != string.Empty)
                                        {
                                            exportValueString = radioExportValue;
                                        }
                                        else
                                        {
                                            exportValueString = "Yes";
                                        }
                                       
                                            // RadioCheckField only collects settings. The widget
                                            // dictionary is built later, when RadioField is read,
                                            // so every style property must be set before that.
                                            radio = new RadioCheckField(_stamper.Writer,
                                            box, radioFieldName, exportValueString);

                                            radio.CheckType = RadioCheckField.TYPE_CIRCLE;
                                            radio.BackgroundColor = GrayColor.GRAYWHITE;
                                            radio.BorderColor = GrayColor.GRAYBLACK;
                                            // FLAGS_PRINT sets the widget's Print flag, so the
                                            // button appears when the page is printed.
                                            radio.Visibility = PdfAnnotation.FLAGS_PRINT;
                                        
                                        if (isChecked)
                                        {
                                            radio.Checked = true;
                                        }
                                        else
                                        {
                                            radio.Checked = false;
                                        }

                                        // Reading RadioField builds a widget field with its
                                        // appearance streams from the current settings: box, name,
                                        // on-value, style and checked state.
                                        PdfFormField radioWidget = radio.RadioField;
                                        // MKRotation writes the rotation into the widget's
                                        // appearance characteristics, so the circle is drawn
                                        // upright on a rotated page.
                                        radioWidget.MKRotation = Rotation;

                                        // When the group-existence check reports the name, the
                                        // button joins that group instead of starting a new one.
                                        // Which of the two join paths runs depends on whether the
                                        // group's first widget has Kids.
                                        if (CheckRadioGroupExists(radioFieldName, _reader))
                                        {
                                            AcroFields form = _stamper.AcroFields;
                                            AcroFields.Item fieldItem = form.GetFieldItem(radioFieldName);

                                            // GetMerged(0) returns the first widget's dictionary
                                            // together with keys inherited from its parents. The
                                            // flags, DV, V and FT are read before anything
                                            // changes, because the path without kids copies them
                                            // onto a new parent.
                                            PdfDictionary merged = fieldItem.GetMerged(0);
                                            PdfNumber fieldFlags = merged.GetAsNumber(PdfName.FF);
                                                PdfObject dv = merged.Get(PdfName.DV);
                                                PdfObject v = merged.Get(PdfName.V);
                                                PdfObject ft = merged.Get(PdfName.FT);
                                                // A non-empty tooltip replaces the group tooltip
                                                // (TU) on the parent. A field with no PARENT entry
                                                // gets nothing here.
                                                if (toolTip != string.Empty)
                                                {
                                                    PdfDictionary parent = merged.GetAsDict(PdfName.PARENT);
                                                    if (parent != null)
                                                        parent.Put(PdfName.TU, new PdfString(toolTip, "UnicodeBig"));
                                                }
                                                //get the existing kids
                                                PdfArray existingKids = merged.GetAsArray(PdfName.KIDS);
                                                //remove the checked status of the existing kids if we are going to check this one
                                                if (existingKids != null)
                                                {  
                                                    // When the new button is to be checked, every
                                                    // existing kid with an appearance state is set to
                                                    // Off, so at most one button in the group shows as
                                                    // on.
                                                    if (isChecked == true)
                                                    {
                                                        for (int iK = 0; iK < existingKids.Size; iK++)
                                                        {
                                                            PdfDictionary kid = existingKids.GetAsDict(iK);
                                                            if (kid != null)
                                                            {
                                                                PdfObject obj = kid.Get(PdfName.AS);
                                                                if (obj != null)
                                                                {
                                                                    kid.Put(PdfName.AS, new PdfName("Off"));
                                                                }
                                                            }
                                                        }
                                                    }
                                                    //get the parent object
                                                    PdfDictionary parent = merged.GetAsDict(PdfName.PARENT);
                                                    if (parent != null)
                                                    {
                                                        //get the options array
                                                        PdfArray options = parent.GetAsArray(PdfName.OPT);
                                                        int count;
                                                        // Where the group has an Opt array, the new button's
                                                        // export value is added to it, and the button's
                                                        // state names use the Opt index in place of the
                                                        // export text.
                                                        if (options != null)
                                                        {
                                                            //store the number of items
                                                            count = options.Size;
                                                            //now add the exports value of the current button to the radio group's options array
                                                            options.Add(new PdfString(exportValueString, "UnicodeBig"));
                                                            
                                                            //now set the state of the 'x' widget
                                                            PdfDictionary ap = radioWidget.GetAsDict(PdfName.AP);
                                                            // Example: with Opt holding RadioBtn1 and RadioBtn2,
                                                            // count is 2, RadioBtn3 is appended, and the
                                                            // widget's first normal-appearance key is renamed
                                                            // /2. That key is the one the group's V and the
                                                            // widget's AS refer to below.
                                                            if (ap != null)
                                                            {
                                                                //based on itest at experiment, it seems to me that the 'x' widget needs to have a dictionary with one key. the sequence is the following :-
                                                                //if the options array had 2 elements, then the dictionary will have 0,1 and 2 or according to this example 0,1,2. Hence first item index is 0, second item index is 1,
                                                                //the third item index and the key is 2.This is what i found from the experiment which i was able to use with a 3 radio group with 
                                                                //export values: RadioBtn1,RadioBtn2 and RadioBtn3 and the keys required by iTestPdf which i could get were 0,1 and 2.
                                                                //so what is required is to give the new widget a key which is the length of the options array and change the current key which is Off to this particular key.

                                                                //so take all the keys in the N dictionary. Ideallt there should be only 1 but in case there are more then only modify the first key.
                                                                PdfDictionary n = ap.GetAsDict(PdfName.N);

                                                                // Only the first key the enumeration gives is
                                                                // renamed. The break right after the Remove/Put pair
                                                                // is required, because changing the dictionary
                                                                // during a foreach invalidates the enumerator on the
                                                                // next step.
                                                                foreach (PdfName pn in n.Keys)
                                                                {
                                                                    PdfObject val = n.Get(pn);
                                                                    if (val == null)
                                                                        break;

                                                                    //remove the old key
                                                                    n.Remove(pn);

                                                                    //put new pair
                                                                    n.Put(new PdfName(count.ToString()), val);
                                                                    break;
                                                                }
                                                            }

                                                            //if checked is true then change the others' state to unchecked or off for the parent 
                                                            if (isChecked == true)
                                                            {
                                                                // With Opt present, V and DV name the Opt index as a
                                                                // PDF name, such as /2, and the new widget's AS is
                                                                // set to the same name so it shows as on.
                                                                parent.Put(PdfName.DV, new PdfName(count.ToString()));
                                                                parent.Put(PdfName.V, new PdfName(count.ToString()));
                                                                //change the state of the 'x' widget by setting its AS to the new widget created by radio.RadioField;
                                                                radioWidget.Put(PdfName.AS, new PdfName(count.ToString()));
                                                            }

                                                        }
                                                        else
                                                            if (isChecked == true)
                                                            {
                                                                // Without Opt, the group value is the export value
                                                                // itself as a name, which matches the widget's
                                                                // on-state built by RadioCheckField.
                                                                parent.Put(PdfName.DV, new PdfName(exportValueString));
                                                                parent.Put(PdfName.V, new PdfName(exportValueString));
                                                            }
                                                    }
                                                    
                                                    //now set the parent object by using its indirect reference
                                                    existingKids.Add(radioWidget.IndirectReference);
                                                    // Entry 0 is an existing kid, because the new
                                                    // reference was appended at the end. Its PARENT
                                                    // reference is copied, so the new widget points at
                                                    // the same group node as its siblings.
                                                    PdfDictionary dicOne = existingKids.GetAsDict(0);
                                                    radioWidget.Put(iTextSharp.text.pdf.PdfName.PARENT, dicOne.Get(PdfName.PARENT));
                                                    //add the field
                                                    _stamper.AddAnnotation(radioWidget, int.Parse(pageNo));
                                                    //remove the field from C/AP/Fields
                                                    PdfDictionary catalog = _reader.Catalog;
                                                    // AddAnnotation also lists the new form field in the
                                                    // AcroForm Fields array. This step relies on it
                                                    // being the last entry there, and removing it leaves
                                                    // the widget reachable only through the group's
                                                    // Kids.
                                                    PdfDictionary documentLevelacroFormDictionary = (iTextSharp.text.pdf.PdfDictionary)iTextSharp.text.pdf.PdfReader.GetPdfObject(catalog.Get(PdfName.ACROFORM), catalog);
                                                    PdfArray fields1 = documentLevelacroFormDictionary.GetAsArray(PdfName.FIELDS);
                                                    fields1.Remove(fields1.Size - 1);
                                                }
                                                else
                                                {
                                                    // Here the existing field is one dictionary that is
                                                    // both field and widget. A new parent node is built
                                                    // to hold that old widget and the new one as kids.
                                                    // The box only satisfies the constructor; the Rect
                                                    // is removed below.
                                                    PdfAnnotation parent = new PdfAnnotation(_stamper.Writer, box);
                                                    parent.Put(PdfName.T, new PdfString(radioFieldName, "UnicodeBig"));
                                                    parent.Put(PdfName.TU, new PdfString(toolTip, "UnicodeBig"));

                                                    // This path takes the group value from the dialog's
                                                    // own checked flag. The Off state of the old widget,
                                                    // set below, follows the entry's flag in isChecked.
                                                    if (dlgRadioButtonProp.RadioBtnCheckedState == true)
                                                    {
                                                        parent.Put(PdfName.DV, new PdfName(exportValueString));
                                                        parent.Put(PdfName.V, new PdfName(exportValueString));
                                                    }
                                                    else
                                                    {
                                                        // When the new button is not checked, the old
                                                        // field's DV and V move to the parent, so the
                                                        // selected state is kept.
                                                        if (dv != null)
                                                        {
                                                            parent.Put(PdfName.DV, dv);
                                                        }
                                                        if (v != null)
                                                        {
                                                            parent.Put(PdfName.V, v);
                                                        }
                                                    }
                                                    // FF and FT come from the old field, so the new
                                                    // parent keeps its radio flags and button type once
                                                    // these keys are removed from the old widget.
                                                    parent.Put(PdfName.FF, fieldFlags);
                                                    parent.Put(PdfName.FT, ft);
                                                    // Rect is removed because the parent is a field
                                                    // node, not a widget, and has no area of its own on
                                                    // the page.
                                                    parent.Remove(PdfName.RECT);

                                                    PdfArray parentKids = new PdfArray();
                                                    // Kids gets the old widget's reference first and the
                                                    // new widget second.
                                                    parentKids.Add(fieldItem.GetWidgetRef(0));
                                                    parentKids.Add(radioWidget.IndirectReference);
                                                    parent.Put(PdfName.KIDS, parentKids);

                                                    // GetValue(0) is the old field's own dictionary,
                                                    // which from here on is a plain widget under the new
                                                    // parent.
                                                    PdfDictionary dicOne = fieldItem.GetValue(0);
                                                    // The parent's TU is the new tooltip when one was
                                                    // given. Otherwise it is the old field's tooltip, if
                                                    // it had one.
                                                    if (toolTip != string.Empty)
                                                        parent.Put(PdfName.TU, new PdfString(toolTip, "UnicodeBig"));
                                                    else
                                                    {                               
                                                        PdfString tuString = dicOne.GetAsString(PdfName.TU);
                                                        if (tuString != null)
                                                        {
                                                            parent.Put(PdfName.TU, tuString);
                                                        }
                                                    }
                                                    if (isChecked == true)
                                                    {
                                                        dicOne.Put(PdfName.AS, new PdfName("Off"));
                                                    }

                                                    // Field-level keys are removed from the old widget
                                                    // so that value, flags, name, tooltip and type are
                                                    // inherited from the parent. Left in place, the
                                                    // widget would still carry its own name and value.
                                                    dicOne.Remove(PdfName.V);
                                                    dicOne.Remove(PdfName.DV);
                                                    dicOne.Remove(PdfName.FF);
                                                    dicOne.Remove(PdfName.T);
                                                    dicOne.Remove(PdfName.TU);
                                                    dicOne.Remove(PdfName.FT);

                                                    //now set the parent object by using its indirect reference

                                                    dicOne.Put(PdfName.PARENT, parent.IndirectReference);
                                                    // Both widgets point at the same parent through its
                                                    // indirect reference, which matches the Kids array
                                                    // built above.
                                                    radioWidget.Put(PdfName.PARENT, parent.IndirectReference);

                                                    //now add the new radio button to the document
                                                    _stamper.AddAnnotation(radioWidget, int.Parse(pageNo));
                                                    // The parent is added only so that it gets written.
                                                    // AddAnnotation also puts it into the page's Annots,
                                                    // and the last Annots entry is then removed, because
                                                    // a field node without a Rect is not a page
                                                    // annotation.
                                                    _stamper.AddAnnotation(parent, int.Parse(pageNo));

                                                    PdfDictionary pageDict = _reader.GetPageN(int.Parse(pageNo));
                                                    PdfArray annotations = pageDict.GetAsArray(PdfName.ANNOTS);
                                                    annotations.Remove(annotations.Size - 1);
                                                }
                                            }
                                        else
                                        {
                                            //as this is the first radio button then lets create the radio group
                                            PdfFormField radioGroup = radio.GetRadioGroup(true, false);
                                            radioGroup.AddKid(radioWidget);
                                            if (toolTip != string.Empty)
                                                radioGroup.UserName = toolTip;
                                            // In this path only DV is set, from the dialog's
                                            // checked flag. The widget's own checked state still
                                            // comes from the entry through radio.Checked.
                                            if (dlgRadioButtonProp.RadioBtnCheckedState == true)
                                            {
                                                radioGroup.DefaultValueAsName = exportValueString;
                                            }

                                            // Adding the group writes the group field and its kid
                                            // widget onto the page.
                                            _stamper.AddAnnotation(radioGroup, int.Parse(pageNo));
                                        }

                                        if (_stamper != null)
                                        {
                                            System.Threading.Thread.Sleep(500);
                                            // Close finishes the PDF in _memoryStream. The stamper
                                            // must be closed before ToArray below, or the bytes
                                            // would be incomplete.
                                            _stamper.Close();
                                        }

                                        if (_reader != null)
                                        {
                                            // The reader is closed before the file is overwritten,
                                            // so it no longer reads from _pdfFile during the
                                            // write.
                                            _reader.Close();
                                        }

                                        // Free memory used by cache
                                        if (File.Exists(_pdfFile))
                                        {
                                            // A full collection runs, and the method waits for
                                            // finalizers. This happens only when the target file
                                            // is already present; the write below runs either way.
                                            GC.Collect();
                                            GC.WaitForPendingFinalizers();
                                        }
                                        
                                        // MemoryStream.ToArray still returns the data after the
                                        // stream has been closed by the stamper. The whole file is
                                        // replaced with the new bytes.
                                        File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());

                                    }
                                }
                                else if (_radioBtnList.Count > 1)
                                {
                                    // The first entry supplies the group name, tooltip and default
                                    // export value. Each entry's own position and state are read
                                    // inside the loops below.
                                    string[] arrTemp = _radioBtnList[0].Split(new string[] { _endSeperator }, StringSplitOptions.None);
                                    string radioFieldName = arrTemp[0].ToString();
                                    string toolTip = arrTemp[1].ToString();
                                    string radioExportValue = arrTemp[2].ToString();
                                    string strState = arrTemp[3].ToString();
                                    bool isChecked = false;
                                    // The dialog's checked flag takes precedence over the first
                                    // entry's flag when choosing the starting isChecked.
                                    if (dlgRadioButtonProp.RadioBtnCheckedState)
                                    {
                                        isChecked = true;
                                    }
                                    else if (strState == "True")
                                    {
                                        isChecked = true;
                                    }
                                    else
                                    {
                                        isChecked = false;
                                    }


                                     _reader = null;
                                    if (_secureWithOpenPwd)
                                    {
                                        _reader = new iTextSharp.text.pdf.PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                                    }
                                    else
                                    {
                                        _reader = new iTextSharp.text.pdf.PdfReader(_pdfFile);
                                    }
                                    
                                    _memoryStream = null;
                                    using (_memoryStream = new MemoryStream())
                                    {
                                        
                                        _stamper = null;

                                        try
                                        {
                                            _stamper = new PdfStamper(_reader, _memoryStream, '\0', false);
                                        }
                                        catch (iTextSharp.text.DocumentException)
                                        {
                                            MessageBox.Show("ixsaLia Signer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return false;
                                        }
                                        catch (Exception eStamper)
                                        {
                                            MessageBox.Show("ixsaLia Signer is unable to complete this operation. The problem is " + eStamper.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return false;
                                        }
                                        



                                        RadioCheckField radio = null;
                                        string exportValueString = string.Empty;
                                        if (radioExportValue != string.Empty)
                                        {
                                            exportValueString = radioExportValue;
                                        }
                                        else
                                        {
                                            exportValueString = "Yes";
                                        }
                                        // initialbox comes from the dialog's main position. It is
                                        // used for the first RadioCheckField and for the Rect of a
                                        // new parent, which is then removed.
                                        iTextSharp.text.Rectangle initialbox = new iTextSharp.text.Rectangle(fieldXPos, height - fieldYPos2, fieldXPos2, height - fieldYPos);

                                            // One RadioCheckField is reused for every entry. Its
                                            // properties are changed and RadioField is read again
                                            // to build a fresh widget each time.
                                            radio = new RadioCheckField(_stamper.Writer,
                                            initialbox, radioFieldName, exportValueString);
                                            radio.CheckType = RadioCheckField.TYPE_CIRCLE;
                                            radio.BackgroundColor = GrayColor.GRAYWHITE;
                                            radio.BorderColor = GrayColor.GRAYBLACK;
                                            radio.Visibility = PdfAnnotation.FLAGS_PRINT;
                                       
                                        if (isChecked)
                                        {
                                            radio.Checked = true;
                                        }
                                        else
                                        {
                                            radio.Checked = false;
                                        }

                                        // The three branches below match those of the
                                        // single-button path, but with a loop over all entries.
                                        if (CheckRadioGroupExists(radioFieldName, _reader))
                                        {
                                            AcroFields form = _stamper.AcroFields;
                                            AcroFields.Item fieldItem = form.GetFieldItem(radioFieldName);

                                            PdfDictionary merged = fieldItem.GetMerged(0);
                                            PdfNumber fieldFlags = merged.GetAsNumber(PdfName.FF);
                                                PdfObject dv = merged.Get(PdfName.DV);
                                                PdfObject v = merged.Get(PdfName.V);
                                                PdfObject ft = merged.Get(PdfName.FT);
                                                if (toolTip != string.Empty)
                                                {
                                                    PdfDictionary parent = merged.GetAsDict(PdfName.PARENT);
                                                    if (parent != null)
                                                        parent.Put(PdfName.TU, new PdfString(toolTip, "UnicodeBig"));
                                                }

                                                //get the existing kids
                                                PdfArray existingKids = merged.GetAsArray(PdfName.KIDS);

                                                if (existingKids != null)
                                                {
                                                    // Each pass takes one entry and appends it to the
                                                    // existing group's Kids, in list order.
                                                    for (int i = 0; i < _radioBtnList.Count; i++)
                                                    {
                                                        arrTemp = null;
                                                        arrTemp = _radioBtnList[i].Split(new string[] { _endSeperator }, StringSplitOptions.None);


                                                        // The y offset here uses height, the rotated page
                                                        // height, where the single-button path uses
                                                        // page.Height. Example: y=100, W=H=20, height 792,
                                                        // _CropTop 792 and _cropLeft 0 give a box from (x,
                                                        // 672) to (x+20, 692).
                                                        fieldXPos = float.Parse(arrTemp[4], _ixsaLiaCulture) + _cropLeft;
                                                        fieldYPos = float.Parse(arrTemp[5], _ixsaLiaCulture) + (height - _CropTop);

                                                        fieldXPos2 = float.Parse(arrTemp[4], _ixsaLiaCulture) + float.Parse(arrTemp[6], _ixsaLiaCulture) + _cropLeft;
                                                        fieldYPos2 = float.Parse(arrTemp[5], _ixsaLiaCulture) + float.Parse(arrTemp[7], _ixsaLiaCulture) + (height - _CropTop);
                                                        
                                                        // isChecked is set again for each entry, so only
                                                        // checked entries turn off the kids and set the
                                                        // group value.
                                                        if (arrTemp[3] == "True")
                                                        {
                                                            radio.Checked = true;
                                                            isChecked = true;
                                                        }
                                                        else
                                                        {
                                                            radio.Checked = false;
                                                            isChecked = false;
                                                        }
                                                        
                                                        // OnValue takes the entry's export value as given.
                                                        // The "Yes" default applies only to the first
                                                        // RadioCheckField.
                                                        radio.OnValue = arrTemp[2];
                                                        radio.Box = new iTextSharp.text.Rectangle(fieldXPos, height - fieldYPos2, fieldXPos2, height - fieldYPos);
                                                        radio.CheckType = RadioCheckField.TYPE_CIRCLE;
                                                        radio.BackgroundColor = GrayColor.GRAYWHITE;
                                                        radio.BorderColor = GrayColor.GRAYBLACK;
                                                        radio.Visibility = PdfAnnotation.FLAGS_PRINT;

                                                        PdfFormField field = radio.RadioField;
                                                        field.MKRotation = Rotation;

                                                        // A checked entry sets AS to Off on every dictionary
                                                        // in existingKids at that moment, which also
                                                        // includes kids appended by earlier passes.
                                                        if (isChecked)
                                                        {
                                                            for (int iK = 0; iK < existingKids.Size; iK++)
                                                            {
                                                                PdfDictionary kid = existingKids.GetAsDict(iK);
                                                                if (kid != null)
                                                                {
                                                                    PdfObject obj = kid.Get(PdfName.AS);
                                                                    if (obj != null)
                                                                    {
                                                                        kid.Put(PdfName.AS, new PdfName("Off"));
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        PdfDictionary parent = merged.GetAsDict(PdfName.PARENT);
                                                        if (parent != null)
                                                        {
                                                            PdfArray options = parent.GetAsArray(PdfName.OPT);
                                                            int count;
                                                            // count is read before the Add, so each entry's
                                                            // state name is its own index in Opt. Example: Opt
                                                            // of size 3 gives the first new entry /3 and the
                                                            // next one /4.
                                                            if (options != null)
                                                            {
                                                                //store the number of items
                                                                count = options.Size;
                                                                //now add the exports value of the current button to the radio group's options array
                                                                options.Add(new PdfString(arrTemp[2], "UnicodeBig"));

                                                                //now set the state of the 'x' widget
                                                                PdfDictionary ap = field.GetAsDict(PdfName.AP);
                                                                if (ap != null)
                                                                {
                                                                    //based on itest at experiment, it seems to me that the 'x' widget needs to have a dictionary with one key. the sequence is the following :-
                                                                    //if the options array had 2 elements, then the dictionary will have 0,1 and 2 or according to this example 0,1,2. Hence first item index is 0, second item index is 1,
                                                                    //the third item index and the key is 2.This is what i found from the experiment which i was able to use with a 3 radio group with 
                                                                    //export values: RadioBtn1,RadioBtn2 and RadioBtn3 and the keys required by iTestPdf which i could get were 0,1 and 2.
                                                                    //so what is required is to give the new widget a key which is the length of the options array and change the current key which is Off to this particular key.

                                                                    //so take all the keys in the N dictionary. Ideallt there should be only 1 but in case there are more then only modify the first key.
                                                                    PdfDictionary n = ap.GetAsDict(PdfName.N);

                                                                    // Only the first appearance key is renamed, and the
                                                                    // break right after the change is needed so the
                                                                    // foreach does not go on over a changed dictionary.
                                                                    foreach (PdfName pn in n.Keys)
                                                                    {
                                                                        PdfObject val = n.Get(pn);
                                                                        if (val == null)
                                                                            break;

                                                                        //remove the old key
                                                                        n.Remove(pn);

                                                                        //put new pair
                                                                        n.Put(new PdfName(count.ToString()), val);
                                                                        break;
                                                                    }
                                                                }

                                                                //if checked is true then change the others' state to unchecked or off for the parent 
                                                                if (isChecked == true)
                                                                {
                                                                    // When several entries are checked, each later one
                                                                    // overwrites DV and V, so the last checked entry is
                                                                    // the group value.
                                                                    parent.Put(PdfName.DV, new PdfName(count.ToString()));
                                                                    parent.Put(PdfName.V, new PdfName(count.ToString()));
                                                                    //change the state of the 'x' widget by setting its AS to the new widget created by radio.RadioField;
                                                                    field.Put(PdfName.AS, new PdfName(count.ToString()));
                                                                }

                                                            }
                                                            else
                                                                if (isChecked == true)
                                                                {
                                                                    // Without Opt, the group value is the entry's raw
                                                                    // export value as a name.
                                                                    parent.Put(PdfName.DV, new PdfName(arrTemp[2]));
                                                                    parent.Put(PdfName.V, new PdfName(arrTemp[2]));
                                                                }
                                                        }


                                                        //now set the parent object by using its indirect reference
                                                        existingKids.Add(field.IndirectReference);
                                                        // Index 0 is still an original kid, so its PARENT is
                                                        // the group node the new widget must point at.
                                                        PdfDictionary dicOne = existingKids.GetAsDict(0);
                                                        field.Put(iTextSharp.text.pdf.PdfName.PARENT, dicOne.Get(PdfName.PARENT));

                                                        //add the field
                                                        _stamper.AddAnnotation(field, int.Parse(pageNo));

                                                        //remove the field from CatAP
                                                        PdfDictionary catalog = _reader.Catalog;
                                                        PdfDictionary documentLevelacroFormDictionary = (iTextSharp.text.pdf.PdfDictionary)iTextSharp.text.pdf.PdfReader.GetPdfObject(catalog.Get(PdfName.ACROFORM), catalog);
                                                        PdfArray fields1 = documentLevelacroFormDictionary.GetAsArray(PdfName.FIELDS);
                                                        // One Fields entry is removed per pass, which undoes
                                                        // the entry that this pass's AddAnnotation added.
                                                        fields1.Remove(fields1.Size - 1);
                                                    }
                                                }
                                                else
                                                {
                                                    // The new parent replaces the single existing field,
                                                    // with the old widget as kid 0 and one new widget
                                                    // for each entry.
                                                    PdfAnnotation parent = new PdfAnnotation(_stamper.Writer, initialbox);
                                                    parent.Put(PdfName.T, new PdfString(radioFieldName, "UnicodeBig"));
                                                    parent.Put(PdfName.TU, new PdfString(toolTip, "UnicodeBig"));
                                                    // At this point arrTemp is still the first entry, so
                                                    // a checked start uses the first entry's export
                                                    // value for DV and V.
                                                    if (isChecked == true)
                                                    {
                                                        parent.Put(PdfName.DV, new PdfName(arrTemp[2]));
                                                        parent.Put(PdfName.V, new PdfName(arrTemp[2]));
                                                    }
                                                    else
                                                    {
                                                        if (dv != null)
                                                        {
                                                            parent.Put(PdfName.DV, dv);
                                                        }
                                                        if (v != null)
                                                        {
                                                            parent.Put(PdfName.V, v);
                                                        }
                                                    }
                                                    parent.Put(PdfName.FF, fieldFlags);
                                                    parent.Put(PdfName.FT, ft);
                                                    parent.Remove(PdfName.RECT);

                                                    PdfArray parentKids = new PdfArray();
                                                    parentKids.Add(fieldItem.GetWidgetRef(0));
                                                    PdfFormField field = null;
                                                    for (int i = 0; i < _radioBtnList.Count; i++)
                                                    {
                                                        arrTemp = null;
                                                        arrTemp = _radioBtnList[i].Split(new string[] { _endSeperator }, StringSplitOptions.None);

                                                        fieldXPos = float.Parse(arrTemp[4], _ixsaLiaCulture) + _cropLeft;
                                                        fieldYPos = float.Parse(arrTemp[5], _ixsaLiaCulture) + (height - _CropTop);

                                                        fieldXPos2 = float.Parse(arrTemp[4], _ixsaLiaCulture) + float.Parse(arrTemp[6], _ixsaLiaCulture) + _cropLeft;
                                                        fieldYPos2 = float.Parse(arrTemp[5], _ixsaLiaCulture) + float.Parse(arrTemp[7], _ixsaLiaCulture) + (height - _CropTop);

                                                        
                                                        if (arrTemp[3] == "True")
                                                        {
                                                            radio.Checked = true;
                                                            isChecked = true;
                                                            // A checked entry sets DV and V to its export value.
                                                            // With several checked entries, the last one wins.
                                                            parent.Put(PdfName.DV, new PdfName(arrTemp[2]));
                                                            parent.Put(PdfName.V, new PdfName(arrTemp[2]));
                                                        }
                                                        else
                                                        {
                                                            // An unchecked entry does not clear isChecked, so
                                                            // once it is true it stays true for the rest of the
                                                            // loop.
                                                            radio.Checked = false;
                                                        }

                                                        radio.OnValue = arrTemp[2];
                                                        radio.Box = new iTextSharp.text.Rectangle(fieldXPos, height - fieldYPos2, fieldXPos2, height - fieldYPos);
                                                        radio.CheckType = RadioCheckField.TYPE_CIRCLE;
                                                        radio.BackgroundColor = GrayColor.GRAYWHITE;
                                                        radio.BorderColor = GrayColor.GRAYBLACK;
                                                        radio.Visibility = PdfAnnotation.FLAGS_PRINT;

                                                        field = radio.RadioField;
                                                        field.MKRotation = Rotation;
                                                        // Kids is stored on the parent on every pass. The
                                                        // array is the same object each time, so later
                                                        // additions show up in it as well.
                                                        parentKids.Add(field.IndirectReference);
                                                        parent.Put(PdfName.KIDS, parentKids);

                                                        // The same old widget dictionary is fetched and
                                                        // stripped on each pass. After the first pass the
                                                        // removals find nothing left to remove.
                                                        PdfDictionary dicOne = fieldItem.GetValue(0);
                                                        if (toolTip != string.Empty)
                                                            parent.Put(PdfName.TU, new PdfString(toolTip, "UnicodeBig"));
                                                        else
                                                        {
                                                            PdfString tuString = dicOne.GetAsString(PdfName.TU);
                                                            if (tuString != null)
                                                            {
                                                                parent.Put(PdfName.TU, tuString);
                                                            }
                                                        }
                                                        // The old widget is switched off once isChecked is
                                                        // set, before the loop or by a checked entry.
                                                        if (isChecked == true)
                                                        {
                                                            dicOne.Put(PdfName.AS, new PdfName("Off"));
                                                        }

                                                        dicOne.Remove(PdfName.V);
                                                        dicOne.Remove(PdfName.DV);
                                                        dicOne.Remove(PdfName.FF);
                                                        dicOne.Remove(PdfName.T);
                                                        dicOne.Remove(PdfName.TU);
                                                        dicOne.Remove(PdfName.FT);

                                                        //now set the parent object by using its indirect reference

                                                        dicOne.Put(PdfName.PARENT, parent.IndirectReference);
                                                        field.Put(PdfName.PARENT, parent.IndirectReference);

                                                        //now add the new radio button to the document
                                                        _stamper.AddAnnotation(field, int.Parse(pageNo));
                                                    }
                                                    // The parent is added once, after all kids, and its
                                                    // entry in the page Annots is removed right after,
                                                    // as in the single-button path.
                                                    _stamper.AddAnnotation(parent, int.Parse(pageNo));

                                                    PdfDictionary pageDict = _reader.GetPageN(int.Parse(pageNo));
                                                    PdfArray annotations = pageDict.GetAsArray(PdfName.ANNOTS);
                                                    annotations.Remove(annotations.Size - 1);

                                                }
                                            }
                                        else
                                        {
                                            //as this is the first radio button then lets create the radio group
                                            PdfFormField radioGroup = radio.GetRadioGroup(true, false);
                                            // The group was created from the first entry's name,
                                            // and each entry adds one kid widget built from its
                                            // own box and export value.
                                            for (int i = 0; i < _radioBtnList.Count; i++)
                                            {
                                                arrTemp = null;
                                                arrTemp = _radioBtnList[i].Split(new string[] { _endSeperator }, StringSplitOptions.None);
                                                
                                                // A checked entry sets both DV and V on the group,
                                                // so with several checked entries the last one
                                                // decides the selection.
                                                if (arrTemp[3] == "True")
                                                {
                                                    radio.Checked = true;
                                                    radioGroup.DefaultValueAsName = arrTemp[2];
                                                    radioGroup.ValueAsName = arrTemp[2];
                                                }
                                                else
                                                {
                                                    radio.Checked = false;
                                                }

                                                // The box is computed as in the branches above:
                                                // dialog space plus the crop offsets, then flipped
                                                // with height.
                                                fieldXPos = float.Parse(arrTemp[4], _ixsaLiaCulture) + _cropLeft;
                                                fieldYPos = float.Parse(arrTemp[5], _ixsaLiaCulture) + (height - _CropTop);

                                                fieldXPos2 = float.Parse(arrTemp[4], _ixsaLiaCulture) + float.Parse(arrTemp[6], _ixsaLiaCulture) + _cropLeft;
                                                fieldYPos2 = float.Parse(arrTemp[5], _ixsaLiaCulture) + float.Parse(arrTemp[7], _ixsaLiaCulture) + (height - _CropTop);

                                                radio.OnValue = arrTemp[2];
                                                radio.Box = new iTextSharp.text.Rectangle(fieldXPos, height - fieldYPos2, fieldXPos2, height - fieldYPos);

                                                PdfFormField field = radio.RadioField;
                                                field.MKRotation = Rotation;

                                                radioGroup.AddKid(field);
                                            }
                                            // The group tooltip comes from the first entry and is
                                            // set only when it is not empty.
                                            if (toolTip != string.Empty)
                                                radioGroup.UserName = toolTip;

                                            // The group is added after the loop, so all of its
                                            // kids are written with it.
                                            _stamper.AddAnnotation(radioGroup, int.Parse(pageNo));
                                         }

                                        if (_stamper != null)
                                        {
                                            System.Threading.Thread.Sleep(500);
                                            // Close writes the finished PDF into the memory
                                            // stream, which must happen before its bytes are
                                            // copied out below.
                                            _stamper.Close();
                                        }

                                        if (_reader != null)
                                        {
                                            _reader.Close();
                                        }

                                        // Free memory used by cache
                                        if (File.Exists(_pdfFile))
                                        {
                                            GC.Collect();
                                            GC.WaitForPendingFinalizers();
                                        }
                                        
                                        // The file is overwritten only after the stamper and
                                        // reader are closed. A failure before this line leaves the
                                        // file on disk unchanged.
                                        File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Only Cancel is reported as false. Any other result that is not OK
                            // falls through to the true return.
                            if (result == System.Windows.Forms.DialogResult.Cancel)
                            {
                                return false;
                            }
                        }

                        // Reached after a successful write, after OK with an empty list, and after
                        // any dialog result other than OK or Cancel.
                        return true;
                    
                

            }
            catch(Exception ex)
            {

                // Every failure in this method, including parse errors and bad entry strings, ends
                // here with a message box. The file is not written in that case, because the write
                // is the last step of each path. A stamper made before the failure writes into a
                // memory stream that is disposed by now, so it is dropped, not closed below.
                _stamper = null;
                MessageBox.Show("ixsaLia Signer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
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
           
        }
	}
}
