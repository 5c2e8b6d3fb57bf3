/*
 * Places Windows Forms check boxes, list boxes and combo boxes over the rendered page image, and
 * runs the dialogs that add new list box and combo box fields to the PDF. Each Create...Control
 * method converts the field's point rectangle to pixels using _imageDPI and the rotation-aware
 * crop offsets. It then packs the field's attributes into a semicolon-separated Tag string, which
 * the mouse handlers split and read by position. A left click on an unlocked field hands the
 * control to _pickBox for moving, but only when _securedDoc is set and GetSignedFieldCount returns
 * zero; other buttons open the shared context menu, whose Copy and Properties items are tagged
 * from the same string. InsertListBox and InsertComboBox read the page size with iTextSharp, clamp
 * the dragged rectangle to it and call the properties methods, which turn the dialog results back
 * into PDF coordinates, a colour operator and a standard font name before the field is added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ceTe.DynamicPDF;
using ceTe.DynamicPDF.Rasterizer;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Rectangle = iTextSharp.text.Rectangle;
using Color = System.Drawing.Color;

namespace SignTool
{
    public partial class PDFSigner : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds a check box over the field's area on the page image, sized square and slightly
        /// larger than the field, with a tag carrying the values the handlers below read back. On
        /// an exception it shows the error and still returns the partly set-up control, so callers
        /// always receive a control.
        /// </summary>
        private CheckBox CreateCheckBoxControl(string fieldName, Rectangle fldPosition, string toolTip, string checkedValue, string exportValue, bool locked, int pageNumber, int kidIndex)
        {
            MyCheckBox chkBox = new MyCheckBox();

            try
            {
                chkBox.Visible = true;

                float CorrectedCropTop;
                float CorrectedCropLeft;
                // The crop offsets depend on page rotation; subtracting them moves the field's PDF
                // coordinates into the cropped area that the page image shows.
                CalculateCropValuesWithRotation(out CorrectedCropTop, out CorrectedCropLeft);

                float Top = fldPosition.Top - CorrectedCropTop;
                float Left = fldPosition.Left - CorrectedCropLeft;

                // PDF units are points, 72 per inch. Each size is rounded up to a whole point,
                // scaled by _imageDPI and then integer-divided by 72, so at 96 DPI a 50.3 pt width
                // becomes 51 * 96 / 72 = 68 pixels.
                int PdfY = (int)(Math.Ceiling(fldPosition.Bottom) * _imageDPI) / 72;
                int TopApplied = (int)(Math.Ceiling(Top) * _imageDPI) / 72;

                int PdfWidth = (int)(Math.Ceiling(fldPosition.Width) * _imageDPI) / 72;
                int PdfHeight = (int)(Math.Ceiling(fldPosition.Height) * _imageDPI) / 72;

                // The control is normally shifted two pixels left so its border sits outside the
                // field. For a field starting within 3 points of the page's left edge the shift is
                // dropped, keeping the control from starting left of the image.
                if (fldPosition.Left < 3)
                {
                    chkBox.Left = (int)(Math.Ceiling(Left) * _imageDPI / 72.0f);
                }
                else
                {
                    chkBox.Left = (int)(Math.Ceiling(Left) * _imageDPI / 72.0f) - 2;
                }

                // PDF y grows upward and screen y grows downward, so the top edge is flipped
                // against the image height. At 96 DPI with a 1056-pixel image and a corrected top
                // of 700 pt, TopApplied is 933 and Top is 1056 - 933 - 2 = 121. The 2-pixel shift
                // is skipped when the unshifted value is under 3.
                if (_innerpic.Height - TopApplied < 3)
                {
                    chkBox.Top = _innerpic.Height - TopApplied;
                }
                else
                {
                    chkBox.Top = _innerpic.Height - TopApplied - 2;
                }

                // The check box is drawn square using the larger of the two sides, so a 20 by 12
                // pixel field becomes 20 by 20.
                if (PdfWidth < PdfHeight)
                {
                    PdfWidth = PdfHeight;
                }
                else
                {
                    PdfHeight = PdfWidth;
                }

                // Adding 4 to each side pairs with the 2-pixel shifts above, so the control
                // overlaps the field by two pixels all round.
                chkBox.Width = PdfWidth + 4;
                chkBox.Height = PdfHeight + 4;

                chkBox.AutoSize = false;
                chkBox.BackColor = System.Drawing.Color.White;
                // "/Off" is the PDF name for an unchecked appearance state. That value or an empty
                // one leaves the box unchecked, and any other state name checks it.
                if (checkedValue == "/Off" || checkedValue == string.Empty)
                {
                    chkBox.Checked = false;
                }
                else
                {
                    chkBox.Checked = true;
                }

                chkBox.Click += new System.EventHandler(chkbox_Click);
                chkBox.CheckStateChanged += new System.EventHandler(chkbox_CheckStateChanged);
                chkBox.MouseEnter += new System.EventHandler(chkbox_MouseEnter);
                chkBox.MouseDown += new System.Windows.Forms.MouseEventHandler(chkbox_MouseDown);
                chkBox.LostFocus += new System.EventHandler(chkbox_LostFocus);
                chkBox.MouseUp += new System.Windows.Forms.MouseEventHandler(chkbox_MouseUp);

                // Tag fields by position: 0 export value, 1 checked, 2 tooltip, 3 locked, 4 to 7
                // field left, bottom, right and top in points, 8 page, 9 control bounds, 10 kid
                // index, 11 field name. chkbox_MouseEnter reads index 2 and chkbox_MouseDown reads
                // index 3, so this order has to be kept.
                string sTag = string.Empty;
                sTag = exportValue + ";" + chkBox.Checked + ";" + toolTip + ";" + locked + ";" + fldPosition.Left + ";" + fldPosition.Bottom + ";" + fldPosition.Right + ";" + fldPosition.Top + ";" + pageNumber + ";" + chkBox.Bounds + ";" + kidIndex + ";" + fieldName;
                chkBox.Tag = sTag;

                return chkBox;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return chkBox;
            }
        }

        /// <summary>
        /// Enables saving only when the pick box reports that the control was moved, so a plain
        /// click leaves the Save commands as they were.
        /// </summary>
        private void chkbox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_pickBox.IsControlMoved == true)
            {
                hToolSave.Enabled = true;
                mnuFileSave.Enabled = true;
            }
        }

        /// <summary>
        /// Every click on a check box calls ResetAllFlags before any other handling of that click.
        /// </summary>
        private void chkbox_Click(object sender, System.EventArgs e)
        {
            ResetAllFlags();
        }

        /// <summary>
        /// Any change to the checked state marks the document as changed by enabling both the
        /// toolbar Save button and the File Save menu item.
        /// </summary>
        private void chkbox_CheckStateChanged(object sender, System.EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Checked)
            {
                chk.Checked = true;
            }
            else
            {
                chk.Checked = false;
            }

            hToolSave.Enabled = true;
            mnuFileSave.Enabled = true;            
        }

        /// <summary>
        /// Shows the tooltip stored at tag index 2 for 500 milliseconds, 20 pixels above the
        /// control's top-left corner.
        /// </summary>
        private void chkbox_MouseEnter(object sender, System.EventArgs e)
        {
            try
            {
                CheckBox chk = (CheckBox)sender;

                int ifor = 500;
                string[] sAttr = chk.Tag.ToString().Split(";".ToCharArray());

                ToolTip chkTooltip = this.toolTip1;
                chkTooltip.Show(sAttr[2], chk, 0, -20, ifor);
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// With the left button it turns off AutoCheck so the click does not toggle the box, then
        /// wires unlocked boxes to _pickBox for moving when _securedDoc is set and no field is
        /// signed. Any other button saves the field rectangles, unwires the pick box and opens the
        /// context menu.
        /// </summary>
        private void chkbox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                CheckBox chkbox = (CheckBox)sender;
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    string[] sAttr = chkbox.Tag.ToString().Split(";".ToCharArray());

                    // Tag index 3 holds the locked flag as written by bool.ToString, so only the
                    // exact text "True" counts as locked.
                    if (sAttr[3] != "True")
                    {
                        if (chkbox.Checked == true)
                        {
                            chkbox.Checked = true;
                            chkbox.AutoCheck = false;
                        }
                        else
                        {
                            chkbox.AutoCheck = false;
                        }

                        // When any signed field exists, the method returns here, before the
                        // control can be wired for moving.
                        int count = GetSignedFieldCount();
                        if (count > 0)
                        {
                            return;
                        }
                        if (_securedDoc == true)
                        {
                            _pickBox.InnerPic = _innerpic;
                            _pickBox.WireControl(chkbox);
                        }
                    }
                    else
                    {
                        if (chkbox.Checked == true)
                        {
                            chkbox.Checked = true;
                            chkbox.AutoCheck = false;
                        }
                        else
                        {
                            chkbox.AutoCheck = false;
                        }

                        int count = GetSignedFieldCount();
                        if (count > 0)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Before the menu opens, the current field rectangles are saved, every wired
                    // control is released and the image is redrawn.
                    SaveFormFieldRectangles();
                    _pickBox.UnWireAllWiredControls();
                    _innerpic.Refresh();

                    _rightClickProperties.Visible = true;
                    _rightClickPasteMnu.Visible = false;

                    // Copy is offered only when no field is signed and
                    // m_SecureOptions.ToolCheckbox allows check boxes.
                    if (GetSignedFieldCount() > 0 || m_SecureOptions.ToolCheckbox == false)
                    {
                        _rightClickCopyMnu.Visible = false;
                    }
                    else
                    {
                        _rightClickCopyMnu.Visible = true;
                    }

                    // The "Check;" prefix marks the copied tag as a check box, and the list box
                    // handler uses "L;" instead, so the first part of the copy tag names the field
                    // type.
                    _rightClickCopyMnu.Tag = "Check;" + chkbox.Tag.ToString();
                    _rightClickProperties.Tag = chkbox.Tag.ToString();
                    _contextProperties.Show(chkbox, new System.Drawing.Point(e.X, e.Y));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// When the check box loses focus, the pick box is released from every wired control.
        /// </summary>
        private void chkbox_LostFocus(object sender, System.EventArgs e)
        {
            _pickBox.UnWireAllWiredControls();
        }

        /// <summary>
        /// Prepares a new list box field from the rectangle dragged on the current page. It reads
        /// the page size, clamps the rectangle's far corner to it and opens the properties dialog
        /// with empty defaults. Returns the dialog step's result, or false after showing an error.
        /// </summary>
        private bool InsertListBox()
        {
            PdfReader reader = null;
            try
            {
                // A document with an open password can only be read by passing the password bytes,
                // encoded with _encoding.
                if (_secureWithOpenPwd == true)
                {
                    reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    reader = new PdfReader(_pdfFile);
                }

                string pageNo = string.Empty;
                // The page number is the text of the navigation combo's selected item, so a
                // non-numeric item fails in int.Parse and ends in the catch.
                pageNo = this.hToolcmbNavigation.SelectedItem.ToString();

                // The rotated page size gives the page's width and height as they are displayed.
                Rectangle mediaBox = reader.GetPageSizeWithRotation(int.Parse(pageNo));
                int pageRotation = reader.GetPageRotation(int.Parse(pageNo));

                float pageHeight = mediaBox.Top - mediaBox.Bottom;
                float pageWidth = mediaBox.Right - mediaBox.Left;

                // Clamping keeps the field inside the page: on a 612 by 792 point page, an end x
                // of 650 becomes 612. Only the far corner is clamped; _x1Pos and _y1Pos are used
                // as they are.
                if (_x2Pos > pageWidth)
                {
                    _x2Pos = pageWidth;
                }

                if (_y2Pos > pageHeight)
                {
                    _y2Pos = pageHeight;
                }

                // The local reader is closed before the dialog opens, so the file is not held open
                // while the dialog runs.
                if (reader != null) reader.Close();

                return InsertListBoxProperties(pageNo, pageHeight, string.Empty, string.Empty, string.Empty, 0, 0, null, null, false, false, string.Empty, null, null);
            }
            catch (Exception ex)
            {
                if (reader != null) reader.Close();
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // On every path, the finally also closes the form-level _stamper and _reader,
                // which are separate from the local reader.
                if (_stamper != null) _stamper.Close();
                if (_reader != null) _reader.Close();
            }
        }

        /// <summary>
        /// Shows the list box properties dialog seeded with the dragged rectangle and any existing
        /// settings, then turns its results into the arguments AddListBoxToPDFDocument needs.
        /// Returns that method's result on OK, false on Cancel and true for any other dialog
        /// result.
        /// </summary>
        private bool InsertListBoxProperties(string pageNo, float pageHeight, string fontFamilyname, string ExistfontStyle,
                     string Colorname, int fontsize, int currentSelectedIndex, string[] lstDiplay, string[] lstSelect, bool _isMultiSelect, bool _ispaste, string tooltip, string[] ExportValues, Dictionary<object, object> exportMap)
        {
            frmListBoxProp f = new frmListBoxProp();
            f.ShowProperties = false;
            f.PDFFileName = _pdfFile;
            f.strOwnerPassword = _openPwd;
            f.SecureWithOpenPassword = _secureWithOpenPwd;
            // The dialog receives the position as x, y, width and height strings; width and height
            // are the differences between the drag corners.
            f.FieldXPosition = Convert.ToString(_x1Pos);
            f.FieldYPosition = Convert.ToString(_y1Pos);
            f.FieldWidth = Convert.ToString(_x2Pos - _x1Pos);
            f.FieldHeight = Convert.ToString(_y2Pos - _y1Pos);
            f.PageNo = int.Parse(pageNo);
            f.FontName = fontFamilyname;
            f.FontSize = fontsize;
            f.FontStyle = ExistfontStyle;
            f.FontColor = Colorname;
            f.MultipleSelection = _isMultiSelect;
            f.tooltip = tooltip;
            f.ListItems = lstDiplay;
            f._ispaste = _ispaste;
            f.SelectedItemIndex = currentSelectedIndex;
            f.DesignerMode = true;
            DialogResult dlgRes = f.ShowDialog();
            if (dlgRes == DialogResult.OK)
            {
                // Dialog coordinates are mapped back to PDF space by adding _cropLeft to x and
                // pageHeight - _CropTop to y; with _cropLeft 10, a FieldX of 100 gives x 110. The
                // second corner adds width and height to the first corner.
                float xVal1 = float.Parse(f.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                float yVal1 = float.Parse(f.FieldYPosition, _ixsaLiaCulture) + (pageHeight - _CropTop);

                float xVal2 = float.Parse(f.FieldXPosition, _ixsaLiaCulture) + float.Parse(f.FieldWidth, _ixsaLiaCulture) + _cropLeft;
                float yVal2 = float.Parse(f.FieldYPosition, _ixsaLiaCulture) + float.Parse(f.FieldHeight, _ixsaLiaCulture) + (pageHeight - _CropTop);




                // The dialog returns the colour as "R;G;B" with components from 0 to 255. Each
                // component is divided by 255 and written with invariant culture, and the string
                // ends in the PDF rg operator, which sets the RGB fill colour; "255;0;51" becomes
                // "1 0 0.2 rg ".
                string[] color = f.FontColor.Split(";".ToCharArray());
                string iTextFontColor = (float.Parse(color[0].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " ";
                iTextFontColor += (float.Parse(color[1].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " ";
                iTextFontColor += (float.Parse(color[2].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " rg ";

                // Builds a standard PDF font name. Times takes its style word directly, as in
                // "Times-Bold" or "Times-Italic". Other families get a Bold, Oblique or
                // BoldOblique suffix and nothing for other styles, so Helvetica with "Bold Italic"
                // gives "Helvetica-BoldOblique".
                string _tempiTextFont = f.FontName;
                string fontstyle = f.FontStyle;
                if (_tempiTextFont == "Times")
                {
                    _tempiTextFont = _tempiTextFont + "-" + fontstyle;
                }
                else
                {
                    if (fontstyle == "Italic")
                    {
                        _tempiTextFont += "-Oblique";
                    }
                    else if (fontstyle == "Bold")
                    {
                        _tempiTextFont += "-Bold";
                    }
                    else if (fontstyle == "Bold Italic")
                    {
                        _tempiTextFont += "-BoldOblique";
                    }
                }
                // Spaces are stripped after the suffix is added, so "Times-Bold Italic" becomes
                // "Times-BoldItalic".
                _tempiTextFont = _tempiTextFont.Replace(" ", string.Empty);
                // GetActualFontname receives the name before the "Times-Regular" to "Times-Roman"
                // mapping below; only the name passed later as the iTextSharp font gets the mapped
                // form.
                string fontName = GetActualFontname(_tempiTextFont, fontstyle);

                if (_tempiTextFont == "Times-Regular")
                {
                    _tempiTextFont = "Times-Roman";
                }


                // A System.Drawing colour is also built from the same three components and passed
                // on as color1.
                string colorName = Color.FromArgb(Convert.ToInt32(color[0]), Convert.ToInt32(color[1]), Convert.ToInt32(color[2])).Name;
                Color color1 = System.Drawing.ColorTranslator.FromHtml("#" + colorName);
                // The item list is taken back from the dialog, where it may have been edited.
                lstDiplay = f.ListItems;

                string[] lstExportValues = null;
                // When pasting with a saved export map, each item's export value is looked up by
                // its display text, falling back to the text itself. Items "Yes" and "No" with a
                // map of Yes to "Y" give "Y" and "No". Otherwise the export values stay null.
                if (_ispaste == true && exportMap != null)
                {
                    lstExportValues = new string[lstDiplay.Length];
                    for (int i = 0; i < lstDiplay.Length; i++)
                    {
                        var lst = exportMap.Where(kvp => kvp.Key.ToString() == lstDiplay[i]).ToList();
                        if (lst.Count > 0)
                            lstExportValues[i] = lst[0].Value.ToString();
                        else
                        {
                            lstExportValues[i] = lstDiplay[i].ToString();
                        }
                    }
                }

                // f.SelectedItemIndex is passed in two positions of this call.
                return AddListBoxToPDFDocument(xVal1, yVal1, xVal2, yVal2, f.ListBoxName, f.MultipleSelection,
                                    f.SelectedItemIndex, f.tooltip, f.ListItems, false, fontName,
                                    fontstyle, f.FontSize, iTextFontColor, color1, _tempiTextFont, f.SelectedItemIndex, lstExportValues);
            }
            else if (dlgRes == DialogResult.Cancel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a list box over the field's area, filled with the field's items and selections,
        /// with a tag describing the field. On an exception it shows the error and still returns
        /// the control.
        /// </summary>
        private System.Windows.Forms.ListBox CreateListBoxControl(string fieldName, string[] lstSelection, string[] lstDisplay, string[] lstExportValues, Rectangle fldPosition, bool multiSelect, string toolTip, bool locked, int pageNumber, int kidIndex, bool fontDataExists, string[] fontdetails, string fontColor)
        {
            System.Windows.Forms.ListBox lstBox = new System.Windows.Forms.ListBox();
            // With IntegralHeight off, the height can match the field exactly instead of being
            // rounded to whole item rows.
            lstBox.IntegralHeight = false;
            try
            {
                lstBox.MouseEnter += new System.EventHandler(this.lstBox_MouseEnter);
                lstBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstBox_MouseDown);
                lstBox.LostFocus += new System.EventHandler(this.lstBox_LostFocus);
                lstBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstBox_MouseUp);

                lstBox.Visible = true;

                float CorrectedCropTop;
                float CorrectedCropLeft;
                CalculateCropValuesWithRotation(out CorrectedCropTop, out CorrectedCropLeft);

                float Top = fldPosition.Top - CorrectedCropTop;
                float Left = fldPosition.Left - CorrectedCropLeft;


                    // Converts the point rectangle to pixels the same way CreateCheckBoxControl
                    // does: round up, multiply by _imageDPI, then integer-divide by 72.
                    int PdfY = (int)(Math.Ceiling(fldPosition.Bottom) * _imageDPI) / 72;
                    int TopApplied = (int)(Math.Ceiling(Top) * _imageDPI) / 72;

                    int PdfWidth = (int)(Math.Ceiling(fldPosition.Width) * _imageDPI) / 72;
                    int PdfHeight = (int)(Math.Ceiling(fldPosition.Height) * _imageDPI) / 72;

                    


                string sTag = string.Empty;
                lstBox.Items.Clear();

                // Each item keeps both its display text and its export value. lstExportValues is
                // read at the same index, so it must be at least as long as lstDisplay.
                if (lstDisplay != null)
                {
                    for (int i = 0; i < lstDisplay.Length; i++)
                    {
                        ListBoxItem itm = new ListBoxItem();
                        itm.ItemText = lstDisplay[i];
                        itm.ItemValue = lstExportValues[i];
                        lstBox.Items.Add(itm);
                    }

                    // Selections are matched by export value, not display text. Each item is
                    // compared against every selected value, so a multi-select field can show
                    // several selected items.
                    for (int i = 0; i < lstBox.Items.Count; i++)
                    {
                        ListBoxItem itm = lstBox.Items[i] as ListBoxItem;
                        for (int j = 0; j < lstSelection.Length; j++)
                        {
                            if (itm.ItemValue == lstSelection[j])
                            {
                                lstBox.SetSelected(i, true);
                                break;
                            }
                        }
                    }
                }

                if (fontDataExists == true)
                {
                    ApplyExistingFontDetails(lstBox, fontdetails, fontColor);
                }

                // SelectionMode None stops items from being selected by the user in the designer.
                lstBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
                // Uses the same 2-pixel shift and 4-pixel width growth as the check box, but
                // without its edge exceptions, and adds 6 pixels to the height rather than 4.
                lstBox.Left = (int)(Math.Ceiling(Left) * _imageDPI / 72.0f) - 2;
                lstBox.Top = _innerpic.Height - TopApplied - 2;
                lstBox.Width = PdfWidth + 4;
                lstBox.Height = PdfHeight + 6;

                // Tag fields by position: 0 "MultiSelect" or "SingleSelect", 1 tooltip, 2 locked,
                // 3 to 6 field left, bottom, right and top, 7 page, 8 control bounds, 9 kid index,
                // 10 field name. The handlers read indexes 1 and 2, one less than in the check box
                // tag, which starts with its export value.
                if (multiSelect)
                {
                    sTag = "MultiSelect" + ";" + toolTip + ";" + locked + ";" + fldPosition.Left + ";" + fldPosition.Bottom + ";" + fldPosition.Right + ";" + fldPosition.Top + ";" + pageNumber + ";" + lstBox.Bounds + ";" + kidIndex + ";" + fieldName;
                }
                else
                {
                    sTag = "SingleSelect" + ";" + toolTip + ";" + locked + ";" + fldPosition.Left + ";" + fldPosition.Bottom + ";" + fldPosition.Right + ";" + fldPosition.Top + ";" + pageNumber + ";" + lstBox.Bounds + ";" + kidIndex + ";" + fieldName;
                }

                lstBox.Tag = sTag;

                return lstBox;

            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return lstBox;
            }


        }

        /// <summary>
        /// As with check boxes, the Save commands are enabled only after the pick box reports a
        /// move.
        /// </summary>
        private void lstBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_pickBox.IsControlMoved == true)
            {
                hToolSave.Enabled = true;
                mnuFileSave.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the list box's tooltip from tag index 1 for 500 milliseconds, 20 pixels above the
        /// control.
        /// </summary>
        private void lstBox_MouseEnter(object sender, System.EventArgs e)
        {
            try
            {  
                ListBox lstbox = (ListBox)sender;

                string[] sAttr = lstbox.Tag.ToString().Split(";".ToCharArray());
                int ifor = 500;

                ToolTip lstTooltip = this.toolTip1;
                lstTooltip.Show(sAttr[1], lstbox, 0, -20, ifor);

            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// ResetAllFlags runs on every press. A left press on an unlocked list box wires it for
        /// moving under the same signed-field and _securedDoc conditions as check boxes, while a
        /// left press on a locked one does nothing further. Any other button opens the context
        /// menu.
        /// </summary>
        private void lstBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {  
                ListBox lstbox = (ListBox)sender;

                ResetAllFlags();

                string[] sAttr = lstbox.Tag.ToString().Split(";".ToCharArray());
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    // Tag index 2 holds the locked flag; only the exact text "True" counts as
                    // locked.
                    if (sAttr[2] != "True")
                    {
                        int count = GetSignedFieldCount();
                        if (count > 0)
                        {
                            return;
                        }

                        if (_securedDoc == true)
                        {
                            _pickBox.InnerPic = _innerpic;
                            _pickBox.WireControl(lstbox);
                        }
                    }
                }
                else
                {
                    SaveFormFieldRectangles();
                    _pickBox.UnWireAllWiredControls();
                    _innerpic.Refresh();

                    // Copy is offered only when no field is signed and m_SecureOptions.ToolListbox
                    // allows list boxes.
                    if (GetSignedFieldCount() > 0 || m_SecureOptions.ToolListbox == false)
                    {
                        _rightClickCopyMnu.Visible = false;
                    }
                    else
                    {
                        _rightClickCopyMnu.Visible = true;
                    }
                    _rightClickPasteMnu.Visible = false;
                    // The "L;" prefix marks the copied tag as a list box.
                    _rightClickCopyMnu.Tag = "L;" + lstbox.Tag.ToString();

                    _rightClickProperties.Visible = true;
                    _rightClickProperties.Tag = lstbox.Tag.ToString();
                    this._contextProperties.Show(lstbox, new System.Drawing.Point(e.X, e.Y));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// When the list box loses focus, the pick box is released from every wired control.
        /// </summary>
        private void lstBox_LostFocus(object sender, System.EventArgs e)
        {
            _pickBox.UnWireAllWiredControls();
        }

        /// <summary>
        /// Prepares a new combo box field in the same steps as InsertListBox: read the page size,
        /// clamp the dragged corner, then open the combo box properties dialog. Returns the dialog
        /// step's result, or false after showing an error.
        /// </summary>
        private bool InsertComboBox()
        {
            PdfReader reader = null;
            try
            {
                if (_secureWithOpenPwd == true)
                {
                    reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    reader = new PdfReader(_pdfFile);
                }

                string pageNo = string.Empty;
                pageNo = this.hToolcmbNavigation.SelectedItem.ToString();

                Rectangle mediaBox = reader.GetPageSizeWithRotation(int.Parse(pageNo));
                int pageRotation = reader.GetPageRotation(int.Parse(pageNo));

                float pageHeight = mediaBox.Top - mediaBox.Bottom;
                float pageWidth = mediaBox.Right - mediaBox.Left;

                if (_x2Pos > pageWidth)
                {
                    _x2Pos = pageWidth;
                }

                if (_y2Pos > pageHeight)
                {
                    _y2Pos = pageHeight;
                }

                if (reader != null) reader.Close();

                // The defaults are no items, selections or export values, index 0, empty font and
                // colour, not editable, not a paste and no export map.
                return InsertComboBoxProperties(pageNo, pageHeight, null, null, null, 0, string.Empty, string.Empty, 0, string.Empty, false, false, string.Empty, null);
            }
            catch (Exception ex)
            {
                if (reader != null) reader.Close();
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                if (_stamper != null) _stamper.Close();
                if (_reader != null) _reader.Close();
            }
        }

        /// <summary>
        /// Shows the combo box properties dialog and, on OK, converts its results for
        /// AddComboBoxToPDFDocument exactly as the list box version does. Returns false on Cancel
        /// and true for any other dialog result.
        /// </summary>
        private bool InsertComboBoxProperties(string pageNo, float pageHeight, string[] lstDisplay, string[] lstSelect, string[] exportValues, int selectedindex, string fontFamilyname, string ExistfontStyle,
                                              int fontsize, string Colorname, bool enterText, bool _ispaste, string toolTip, Dictionary<object, object> _exportMap)
        {
            frmComboBoxProp f = new frmComboBoxProp();
            f.ShowProperties = false;
            f.PDFFileName = _pdfFile;
            f.ownerpassword = _openPwd;
            f.SecureWithOpenPassword = _secureWithOpenPwd;
            f.FieldXPosition = Convert.ToString(_x1Pos);
            f.FieldYPosition = Convert.ToString(_y1Pos);
            f.FieldWidth = Convert.ToString(_x2Pos - _x1Pos);
            f.FieldHeight = Convert.ToString(_y2Pos - _y1Pos);
            f.PageNo = int.Parse(pageNo);
            f.ComboBoxItems = lstDisplay;
            f.FontName = fontFamilyname;
            f.tooltip = toolTip;
            f.FontSize = fontsize;
            f.FontStyle = ExistfontStyle;
            f.FontColor = Colorname;
            f.EnterText = enterText;
            f._isPaste = _ispaste;
            f.SelectedItemIndex = selectedindex;
            f.DesignerMode = true;
            DialogResult dlgRes = f.ShowDialog();
            if (dlgRes == DialogResult.OK)
            {
                // Uses the same mapping as InsertListBoxProperties: x gains _cropLeft and y gains
                // pageHeight - _CropTop, and the far corner adds width and height.
                float xVal1 = float.Parse(f.FieldXPosition, _ixsaLiaCulture) + _cropLeft;
                float yVal1 = float.Parse(f.FieldYPosition, _ixsaLiaCulture) + (pageHeight - _CropTop);

                float xVal2 = float.Parse(f.FieldXPosition, _ixsaLiaCulture) + float.Parse(f.FieldWidth, _ixsaLiaCulture) + _cropLeft;
                float yVal2 = float.Parse(f.FieldYPosition, _ixsaLiaCulture) + float.Parse(f.FieldHeight, _ixsaLiaCulture) + (pageHeight - _CropTop);

                // Colour components become the same "r g b rg " string of fractions of 255 as in
                // the list box case.
                string[] color = f.FontColor.Split(";".ToCharArray());
                string iTextFontColor = (float.Parse(color[0].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " ";
                iTextFontColor += (float.Parse(color[1].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " ";
                iTextFontColor += (float.Parse(color[2].ToString(), _ixsaLiaCulture) / 255).ToString(CultureInfo.InvariantCulture) + " rg ";

                // Font naming follows the list box rules, including the space stripping and the
                // "Times-Regular" to "Times-Roman" mapping after GetActualFontname.
                string _tempiTextFont = f.FontName;
                string fontstyle = f.FontStyle;
                if (_tempiTextFont == "Times")
                {
                    _tempiTextFont = _tempiTextFont + "-" + fontstyle;
                }
                else
                {
                    if (fontstyle == "Italic")
                    {
                        _tempiTextFont += "-Oblique";
                    }
                    else if (fontstyle == "Bold")
                    {
                        _tempiTextFont += "-Bold";
                    }
                    else if (fontstyle == "Bold Italic")
                    {
                        _tempiTextFont += "-BoldOblique";
                    }
                }
                _tempiTextFont = _tempiTextFont.Replace(" ", string.Empty);
                string fontName = GetActualFontname(_tempiTextFont, fontstyle);

                if (_tempiTextFont == "Times-Regular")
                {
                    _tempiTextFont = "Times-Roman";
                }

                string colorName = Color.FromArgb(Convert.ToInt32(color[0]), Convert.ToInt32(color[1]), Convert.ToInt32(color[2])).Name;
                Color color1 = System.Drawing.ColorTranslator.FromHtml("#" + colorName);

                string[] lstExportValues = null;
                lstDisplay = f.ComboBoxItems;
                // Export values are looked up by display text from the paste map, with the text
                // itself as the fallback; otherwise they stay null.
                if (_ispaste == true && _exportMap != null)
                {
                    lstExportValues = new string[lstDisplay.Length];
                    for (int i = 0; i < lstDisplay.Length; i++)
                    {
                        var lst = _exportMap.Where(kvp => kvp.Key.ToString() == lstDisplay[i]).ToList();
                        if (lst.Count > 0)
                            lstExportValues[i] = lst[0].Value.ToString();
                        else
                        {
                            lstExportValues[i] = lstDisplay[i].ToString();
                        }
                    }
                }

                // Both the dialog items and lstDisplay, which now hold the same list, are passed
                // on.
                return AddComboBoxToPDFDocument(xVal1, yVal1, xVal2, yVal2, f.ComboBoxName, f.SelectedItemIndex, f.EnterText,
                    f.tooltip, f.ComboBoxItems, false, fontName, fontstyle, f.FontSize, iTextFontColor, color1, _tempiTextFont, lstExportValues, lstDisplay);
            }
            else if (dlgRes == DialogResult.Cancel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a combo control over the field's area, showing the display text of the selected
        /// export value, with a tag describing the field. On an exception it shows the error and
        /// still returns the control.
        /// </summary>
        private ixsaLiaCombo CreateComboBoxControl(string fieldName, string[] cmbSelection, string[] cmbDisplay, string[] cmbExportValues, Rectangle fldPosition, bool enterText, string toolTip, int kidIndex, bool locked, int pageNumber, int lstKidIndex, bool fontDataExists, string[] fontdetails, string colorName)
        {
            ixsaLiaCombo combobox = new ixsaLiaCombo();

            try
            {
                // The control name joins the field name and kidIndex, so field "State" with index
                // 2 is named "State2".
                combobox.Name = fieldName + kidIndex.ToString();
                combobox.MouseEnter += new System.EventHandler(this.cmbBox_MouseEnter);
                combobox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmbBox_MouseDown);
                combobox.LostFocus += new System.EventHandler(this.cmbBox_LostFocus);
                combobox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cmbBox_MouseUp);

                combobox.Visible = true;

                float CorrectedCropTop;
                float CorrectedCropLeft;
                CalculateCropValuesWithRotation(out CorrectedCropTop, out CorrectedCropLeft);

                float Top = fldPosition.Top - CorrectedCropTop;
                float Left = fldPosition.Left - CorrectedCropLeft;

                // Converts the point rectangle to pixels the same way as the other controls: round
                // up, multiply by _imageDPI, then integer-divide by 72.
                int PdfY = (int)(Math.Ceiling(fldPosition.Bottom) * _imageDPI) / 72;
                int TopApplied = (int)(Math.Ceiling(Top) * _imageDPI) / 72;

                int PdfWidth = (int)(Math.Ceiling(fldPosition.Width) * _imageDPI) / 72;
                int PdfHeight = (int)(Math.Ceiling(fldPosition.Height) * _imageDPI) / 72;

                

                if (cmbDisplay != null)
                {
                    // A temporary ComboBox only holds the items during the search. The first item
                    // whose export value equals cmbSelection[0] sets the shown text through both
                    // Text and SetValue. cmbSelection must have at least one element whenever
                    // cmbDisplay is set.
                    System.Windows.Forms.ComboBox comboboxTemp = new System.Windows.Forms.ComboBox();
                    for (int i = 0; i < cmbDisplay.Length; i++)
                    {
                        ListBoxItem itm = new ListBoxItem();
                        itm.ItemText = cmbDisplay[i];
                        itm.ItemValue = cmbExportValues[i];
                        comboboxTemp.Items.Add(itm);
                    }

                    for (int i = 0; i < comboboxTemp.Items.Count; i++)
                    {
                        ListBoxItem itm = comboboxTemp.Items[i] as ListBoxItem;
                        if (itm.ItemValue == cmbSelection[0])
                        {
                            combobox.Text = cmbDisplay[i];
                            combobox.SetValue(cmbDisplay[i].ToString());
                            break;
                        }
                    }

                    // If no item matched, Text is still empty and the raw selected value is shown
                    // instead.
                    if (combobox.Text == string.Empty)
                    {
                        combobox.Text = cmbSelection[0];
                        combobox.SetValue(cmbSelection[0].ToString());
                    }
                }

                if (fontDataExists == true)
                {
                    ApplyExistingFontDetails(combobox, fontdetails, colorName);
                }


                // Uses the same 2-pixel shift and 4-pixel growth on each axis as the check box,
                // without its edge exceptions.
                combobox.Left = (int)(Math.Ceiling(Left) * _imageDPI / 72.0f) - 2;
                combobox.Top = _innerpic.Height - TopApplied - 2;
                combobox.Width = PdfWidth + 4;
                combobox.Height = PdfHeight + 4;

                string sTag = "";
                // The tag has the list box layout with "EditTrue" or "EditFalse" first. Index 9
                // holds lstKidIndex, not the kidIndex used in the control name.
                if (enterText)
                {
                    sTag = "EditTrue" + ";" + toolTip + ";" + locked + ";" + fldPosition.Left + ";" + fldPosition.Bottom + ";" + fldPosition.Right + ";" + fldPosition.Top + ";" + pageNumber + ";" + combobox.Bounds + ";" + lstKidIndex + ";" + fieldName;
                }
                else
                {
                    sTag = "EditFalse" + ";" + toolTip + ";" + locked + ";" + fldPosition.Left + ";" + fldPosition.Bottom + ";" + fldPosition.Right + ";" + fldPosition.Top + ";" + pageNumber + ";" + combobox.Bounds + ";" + lstKidIndex + ";" + fieldName;
                }

                combobox.Tag = sTag;

                return combobox;

            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return combobox;
            }


        }

        /// <summary>
        /// As with the other controls, the Save commands are enabled only after the pick box
        /// reports a move.
        /// </summary>
        private void cmbBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_pickBox.IsControlMoved == true)
            {
                hToolSave.Enabled = true;
                mnuFileSave.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the combo's tooltip from tag index 1 for 500 milliseconds, 20 pixels above the
        /// control.
        /// </summary>
        private void cmbBox_MouseEnter(object sender, System.EventArgs e)
        {
            try
            {  
                ixsaLiaCombo combobox = (ixsaLiaCombo)sender;

                string[] sAttr = combobox.Tag.ToString().Split(";".ToCharArray());

                int ifor = 500;

                ToolTip cmbTooltip = this.toolTip1;
                cmbTooltip.Show(sAttr[1], combobox, 0, -20, ifor);

            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
