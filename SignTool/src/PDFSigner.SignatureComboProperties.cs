/*
 * Shows property dialogs for a signature field and a combo-box field of the open PDF, and writes a
 * moved or resized field rectangle back into the form. Each method reads the field's widget
 * dictionary from AcroFields and converts its position into crop-box coordinates for the dialog.
 * After OK it converts the edited values back, maps them for _pageRotation and stores a new /Rect.
 * Both methods share form state: _reader, _stamper, the crop offsets, _ActualPageHeight,
 * _pageRotation and _dirty, and each call closes _stamper and _reader in its finally block, so
 * both must be open before a call and are closed after it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace SignTool
{
	public partial class PDFSigner : Form
	{
	    /// <summary>
	    /// Reads the lock, page-placement and annotation-flag settings of the named signature
	    /// field's first widget and shows them in a frmElecSignatureProp dialog. It writes back a
	    /// new /Rect only when the field is neither locked nor in a signed document and its
	    /// geometry changed. PageRect supplies the page height used to flip y between PDF bottom-up
	    /// and dialog top-down coordinates.
	    /// </summary>
	    private void ShowSignatureProperties(AcroFields acroFlds, string signFldName,Rectangle PageRect)
		{
			try
			{
				string readOnlyAction = string.Empty;
				string readOnlyList = string.Empty;
				string pageModeName = string.Empty;
				PdfNumber PdfFieldFlags = null;
				bool _signeddoc = false;
				bool lockflag = false;
				// When GetFieldItem finds no field of that name it returns null, so everything is
				// skipped and only the finally block runs.
				AcroFields.Item item = acroFlds.GetFieldItem(signFldName);
				if (item != null)
				{
					// Only widget 0 is examined, so for a field with several widgets the settings
					// and position of the first one are shown.
					PdfDictionary dict = item.GetWidget(0);
					if (dict != null)
					{
						PdfDictionary lockDict = dict.GetAsDict(PdfName.LOCK);
						PdfDictionary pagesDict = dict.GetAsDict(PdfName.PAGES);
						// signFieldCustomPages and signFieldcustompageNos are class fields, so
						// when the widget has no /Pages dictionary or page mode they keep the
						// values set by an earlier call.
						if (pagesDict != null)
						{
							// The /PageMode name maps to a dialog keyword: /Default to CURRENT,
							// /AllPages to ALL, /LastPage to LAST and /PageLayout to PAGES, the
							// last one also reading a page-number string. Any other name leaves
							// the fields unchanged.
							PdfName pagemode = (PdfName)pagesDict.Get(PdfName.PAGEMODE);
							if (pagemode != null)
							{
								pageModeName = pagemode.ToString();
								if (pageModeName == "/Default")
								{
									signFieldCustomPages = "CURRENT";
								}
								else if (pageModeName == "/AllPages")
								{
									signFieldCustomPages = "ALL";
								}
								else if (pageModeName == "/LastPage")
								{
									signFieldCustomPages = "LAST";
								}
								else if (pageModeName == "/PageLayout")
								{
									signFieldCustomPages = "PAGES";
									PdfString pagestring = (PdfString)pagesDict.Get(PdfName.PAGEELEMENT);
									if (pagestring != null)
									{
										// The page list is passed to the dialog's
										// SignatureFieldPagesText as the stored string, without
										// parsing.
										signFieldcustompageNos = pagestring.ToString();
									}
								}
							}
						}
						// The lock /Action name is handed to the dialog as-is, with its leading
						// slash, such as "/Include". For /Include and /Exclude, the /Fields array
						// is joined with commas.
						if (lockDict != null)
						{
							PdfName name = (PdfName)lockDict.Get(PdfName.ACTION);
							if ((name != null))
							{
								readOnlyAction = name.ToString();
								if (name.ToString() == "/Include")
								{
									PdfArray array = (PdfArray)lockDict.Get(PdfName.FIELDS);
									if (array != null)
									{
										readOnlyList = "";
										// Example: an array holding the strings A and B gives
										// "A,B", and an empty array leaves the list as "".
										for (int i = 0; i < array.Size; i++)
										{
											if (readOnlyList == "")
												readOnlyList = array[i].ToString();
											else
												readOnlyList = readOnlyList + "," + array[i];
										}
									}
								}
								// Both branches build the list the same way. Only readOnlyAction
								// tells the dialog which meaning the list has.
								if (name.ToString() == "/Exclude")
								{
									PdfArray array = (PdfArray)lockDict.Get(PdfName.FIELDS);
									if (array != null)
									{
										readOnlyList = "";
										for (int i = 0; i < array.Size; i++)
										{
											if (readOnlyList == "")
												readOnlyList = array[i].ToString();
											else
												readOnlyList = readOnlyList + "," + array[i];
										}
									}
								}
							}
						}

						PdfFieldFlags = null;
						// /F holds annotation flags, not form field flags. Its Locked bit (value
						// 128) sets lockflag, which later blocks any geometry change.
						PdfFieldFlags = dict.GetAsNumber(PdfName.F);


						if (PdfFieldFlags != null)
						{
							lockflag = false;
							if ((PdfFieldFlags.IntValue & PdfAnnotation.FLAGS_LOCKED) == PdfAnnotation.FLAGS_LOCKED)
							{
								lockflag = true;
							}
						}

						FieldPositionList pos = acroFlds.GetFieldPositions(signFldName);
						// SelectedIndex is zero-based and page numbers are one-based. With the
						// navigation combo at index 2, the dialog opens only if the field's first
						// position is on page 3; otherwise nothing is shown.
						if (pos.Count > 0 && hToolcmbNavigation.SelectedIndex + 1 == pos[0].page)
						{
							frmElecSignatureProp frmSigProp = new frmElecSignatureProp();
							frmSigProp.ShowProperties = true;
							frmSigProp.SigFieldName = signFldName;
							frmSigProp.SigFieldReadOnlyOption = readOnlyAction;
							frmSigProp.SigFieldReadOnlyList = readOnlyList;
                            frmSigProp.SignatureFieldPage = signFieldCustomPages;
                            frmSigProp.SignatureFieldPagesText = signFieldcustompageNos;

							string posLeft = pos[0].position.Left.ToString();
							// Bottom plus (Top minus Bottom) reduces to Top, so this is the
							// distance from the page top to the field's upper edge. Example:
							// height 792 and Top 700 give 92.
							string fieldYPos = ((PageRect.Height - (pos[0].position.Bottom + (pos[0].position.Top - pos[0].position.Bottom))).ToString());
							// The crop offsets turn page coordinates into crop-box coordinates: X
							// loses _cropLeft and Y loses the band between _ActualPageHeight and
							// _CropTop. Example: _ActualPageHeight 792, _CropTop 742 and fieldYPos
							// 92 give 92 - 50 = 42. posLeft and fieldYPos are formatted and parsed
							// with the current culture, so this round trip keeps its value.
							frmSigProp.FieldXPosition = (float.Parse(posLeft) - _cropLeft).ToString();
							frmSigProp.FieldYPosition = (float.Parse(fieldYPos) - (_ActualPageHeight - _CropTop)).ToString();
                            frmSigProp.FieldWidth = (pos[0].position.Right - pos[0].position.Left).ToString();
							frmSigProp.FieldHeight = (pos[0].position.Top - pos[0].position.Bottom).ToString();
							frmSigProp.PageHeight = PageRect.Height;
							frmSigProp.PageWidth = PageRect.Width;
							frmSigProp.DesignerMode = true;
							frmSigProp.FieldLocked = lockflag;
							// The document counts as signed when the reader reports at least one
							// signature name. A signed document disables geometry editing and has
							// _dirty cleared at the end.
							if (_reader.AcroFields.GetSignatureNames().Count > 0)
								_signeddoc = true;
							else
								_signeddoc = false;

							frmSigProp.SignedDoc = _signeddoc;
							if (_reader != null)
							{
								if(_reader.IsEncrypted())
								{
									frmSigProp.Securedoc = true;
								}
								else
								{
									frmSigProp.Securedoc = false;
								}
							}
							// _securedDoc is passed on as stored, while the encryption state is
							// read fresh from the reader.
							frmSigProp.AnyExceptExtractPage = _securedDoc;
							if (frmSigProp.ShowDialog() == DialogResult.OK)
							{
								// Dialog edits are applied only to an unlocked field in an
								// unsigned document; otherwise OK just closes the dialog.
								if (!lockflag && !_signeddoc)
								{
									// The values are compared after rounding with the current
									// culture's ToString. Small fractional differences therefore
									// count as unchanged and leave the document clean. X and Y
									// are taken in crop-box coordinates, as the dialog shows them.
									if (Math.Round(pos[0].position.Left - _cropLeft).ToString() != frmSigProp.FieldXPosition || Math.Round(float.Parse(fieldYPos) - (_ActualPageHeight - _CropTop)).ToString() != frmSigProp.FieldYPosition ||
									  Math.Round(pos[0].position.Right - pos[0].position.Left).ToString() != frmSigProp.FieldWidth || Math.Round(pos[0].position.Top - pos[0].position.Bottom).ToString() != frmSigProp.FieldHeight)
									{
										// These parses use _ixsaLiaCulture, while the dialog values
										// above were produced with the current culture. Both
										// cultures need the same decimal separator for the round
										// trip to hold.
										var x1 = (float.Parse(frmSigProp.FieldXPosition, _ixsaLiaCulture)) + _cropLeft;

										// Dialog values go back to page space by adding the same
										// crop offsets that were subtracted for display, and x2
										// and y2 add the width and height. y is still measured
										// from the top until the Rectangle flips it.
										var y1 = float.Parse(frmSigProp.FieldYPosition, _ixsaLiaCulture) + (_ActualPageHeight - _CropTop);
										
										var x2 = (float.Parse(frmSigProp.FieldXPosition, _ixsaLiaCulture) + float.Parse(frmSigProp.FieldWidth, _ixsaLiaCulture)) + _cropLeft;
										var y2 = (float.Parse(frmSigProp.FieldYPosition, _ixsaLiaCulture) + float.Parse(frmSigProp.FieldHeight, _ixsaLiaCulture)) + (_ActualPageHeight - _CropTop);
										// Example without rotation: page height 792, no crop
										// offsets, X 72, Y 100, width 144 and height 50 give x1
										// 72, y1 100, x2 216 and y2 150. The stored array is then
										// [72, 692, 216, 642], with the upper y corner first.
										var rect1 = new Rectangle(x1, PageRect.Height - y1, x2, PageRect.Height - y2);
										// A widget /Rect is stored in unrotated page space, so
										// rect1 is mapped back. At 90 degrees x and y swap with a
										// reflection against PageRect.Top, at 180 both axes are
										// reflected, and at 270 the axes swap with a reflection
										// against PageRect.Right. Any other rotation value stores
										// the plain array.
										if (_pageRotation == 90)
										{
											dict.Put(PdfName.RECT, new PdfRectangle(PageRect.Top - rect1.Bottom, rect1.Left, PageRect.Top - rect1.Top, rect1.Right));
										}
										else if (_pageRotation == 180)
										{
											dict.Put(PdfName.RECT, new PdfRectangle(PageRect.Right - rect1.Left, PageRect.Top - rect1.Bottom, PageRect.Right - rect1.Right, PageRect.Top - rect1.Top));
										}
										else if (_pageRotation == 270)
										{
											dict.Put(PdfName.RECT, new PdfRectangle(rect1.Bottom, PageRect.Right - rect1.Left, rect1.Top, PageRect.Right - rect1.Right));
										}
										else
										{
											dict.Put(PdfName.RECT, new PdfArray(new float[] { x1, PageRect.Height - y1, x2, PageRect.Height - y2 }));
										}

										// SetDirtyFlag is reached only after a new /Rect has been
										// put into the widget.
										SetDirtyFlag();
									}
								}
							}
						}
					}
				}
				// A signed document must never be reported as modified, so the
				// dirty state is cleared even after a dialog that was cancelled.
				if (_signeddoc)
				{
					_dirty = false;
				}
			}
			catch (System.Exception ex)
			{
				// Any exception in the body, such as a failed float.Parse of dialog text, ends
				// here in a message box. The method then returns normally and the finally block
				// still runs.
				MessageBox.Show(string.Format("ixsaLia Signer is unable to complete this operation. The problem is {0}",
					ex.Message), "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Both objects are closed on every exit path, even when no dialog was shown, so
				// the caller has to open fresh ones before the next call.
				if (_stamper != null)
					_stamper.Close();
				if (_reader != null)
					_reader.Close();
			}
		}
	
	    /// <summary>
	    /// Opens the drop-down property dialog for the field described by tagData, a semicolon
	    /// list. Index 2 holds the locked flag ("False" or anything else), indices 3-6 the
	    /// left/bottom/right/top bounds, 9 the kid index and 10 the name. Fewer than 11 parts throws,
	    /// which is caught and shown as a message. The method closes _stamper and _reader on exit.
	    /// </summary>
	    private void ShowComboBoxProperties(AcroFields acroFlds, string tagData, Rectangle pageRect)
	    {
            try
            {
                string fColor = string.Empty;
                int size = 0;
                string fStyle = string.Empty;
                string fName = string.Empty;
                bool _signeddoc = false;
                bool enterTextFlag = false;
                bool fieldfound = false;
                string rectMinX = string.Empty;
                string rectMinY = string.Empty;
                string rectWidth = string.Empty;
                string rectHeight = string.Empty;
                string tooltipText = string.Empty;
                string defval = string.Empty;
                PdfNumber PdfFieldFlags = null;
                PdfArray rectField = null;
                PdfString PdfDefaultValue = null;

                // Only parts 2, 3 to 6, 9 and 10 are read. A non-numeric part 9 makes
                // Convert.ToInt32 throw into the catch block.
                string[] arrTag = tagData.Split(';');
                string sFieldName = arrTag[10];
                string sFieldLeft = arrTag[3];
                string sFieldBottom = arrTag[4];
                string sFieldRight = arrTag[5];
                string sFieldTop = arrTag[6];
                int kidIndex = Convert.ToInt32(arrTag[9]);
                
                bool fieldLocked;
                // Only the exact text "False" counts as unlocked, so "false" or an empty part
                // means locked.
                if(arrTag[2] == "False")
                {
                    fieldLocked=false;
                }
                else
                {
                    fieldLocked=true;
                }
                AcroFields.Item PdfItem = acroFlds.GetFieldItem(sFieldName);
                // pos is passed to the font lookup, and pos1 below is fetched again for the same
                // name to search the widgets.
                FieldPositionList pos = acroFlds.GetFieldPositions(sFieldName);

                if (PdfItem != null)
                {
                    PdfDictionary dict = PdfItem.GetWidget(0);
                    if (dict != null)
                    {
                        // The default value and Ff flags are first taken from the widget. When the
                        // widget has no Ff, both are replaced with the values from its /Parent, so
                        // a parent without /DV resets PdfDefaultValue to null.
                        PdfDefaultValue = dict.GetAsString(PdfName.DV);
                        PdfDictionary dictV = PdfItem.GetValue(0);
                        // Font colour, size, style and name come back through ref parameters and
                        // are passed to the dialog unchanged.
                        GetFontdataFromdictionary(ref fColor, ref size, ref fStyle, ref fName, pos, dictV, PdfItem, false, kidIndex);
                        PdfFieldFlags = null;
                        PdfFieldFlags = dict.GetAsNumber(PdfName.FF);
                        if (PdfFieldFlags == null)
                        {
                            PdfDictionary parentDict = dict.GetAsDict(PdfName.PARENT);
                            if (parentDict != null)
                            {
                                PdfDefaultValue = parentDict.GetAsString(PdfName.DV);
                                PdfFieldFlags = parentDict.GetAsNumber(PdfName.FF);
                                if (PdfFieldFlags != null)
                                {
                                    // The Ff edit bit marks a combo box whose text can be typed,
                                    // not only picked, and it sets the dialog's EnterText option.
                                    if ((PdfFieldFlags.IntValue & PdfFormField.FF_EDIT) == PdfFormField.FF_EDIT)
                                    {
                                        enterTextFlag = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if ((PdfFieldFlags.IntValue & PdfFormField.FF_EDIT) == PdfFormField.FF_EDIT)
                            {
                                enterTextFlag = true;
                            }
                        }
                        // The tooltip (/TU) uses the same widget-then-parent lookup, and
                        // ToUnicodeString turns it into text.
                        PdfString getTU = dict.GetAsString(PdfName.TU);
                        if (getTU == null)
                        {
                            PdfDictionary tuParent = dict.GetAsDict(PdfName.PARENT);
                            if (tuParent != null)
                            {
                                getTU = tuParent.GetAsString(PdfName.TU);
                                if (getTU != null)
                                    tooltipText = getTU.ToUnicodeString();
                            }
                        }
                        else
                        {
                            tooltipText = getTU.ToUnicodeString();
                        }
                        PdfDictionary kidValue = null;
                        FieldPositionList pos1 = acroFlds.GetFieldPositions(sFieldName);
                        if (pos1.Count > 0)
                        {
                            // The loop searches the field's positions for one that contains the
                            // bounds stored in the tag, comparing whole numbers. Convert.ToInt32
                            // rounds, so a tag left of 100.4 and a position left of 99.6 both
                            // become 100 and pass the >= test.
                            for (int i = 0; i < pos1.Count; i++)
                            {
                                dict = null;
                                // With several positions GetValue(i) gives the merged dictionary
                                // of the i-th widget; with one position it gives the widget
                                // itself. dict is overwritten here, so after a match it refers to
                                // the matching dictionary, not widget 0, and the new appearance is
                                // written there.
                                if (pos1.Count > 1)
                                    dict = PdfItem.GetValue(i);
                                else
                                    dict = PdfItem.GetWidget(i);

                                rectField = dict.GetAsArray(PdfName.RECT);
                                // A dictionary without /Rect is treated as a parent whose /Kids
                                // hold the widgets. kidValue keeps the last kid visited, which
                                // after a match is the kid whose appearance and /Rect get updated.
                                if (rectField == null)
                                {
                                    if (dict.GetAsArray(PdfName.KIDS) != null)
                                    {
                                        PdfArray kids = dict.GetAsArray(PdfName.KIDS);
                                        for (int Kp = 0; Kp < kids.Size; Kp++)
                                        {
                                            kidValue = null;
                                            kidValue = kids.GetAsDict(Kp);
                                            if (kidValue != null)
                                            {
                                                if (Convert.ToInt32(float.Parse(sFieldLeft, _ixsaLiaCulture)) >= Convert.ToInt32(pos1[i].position.Left) && Convert.ToInt32(float.Parse(sFieldRight, _ixsaLiaCulture)) <= Convert.ToInt32(pos1[i].position.Right)
                                                        && Convert.ToInt32(float.Parse(sFieldTop, _ixsaLiaCulture)) <= Convert.ToInt32(pos1[i].position.Top) && Convert.ToInt32(float.Parse(sFieldBottom, _ixsaLiaCulture)) >= Convert.ToInt32(pos1[i].position.Bottom))
                                                {
                                                    rectMinX = string.Empty;
                                                    rectMinY = string.Empty;
                                                    rectWidth = string.Empty;
                                                    rectHeight = string.Empty;
                                                    // These strings use the current culture. rectMinX
                                                    // and rectWidth are parsed back with it, while
                                                    // rectMinY and rectHeight are parsed with
                                                    // _ixsaLiaCulture.
                                                    rectMinX = pos1[i].position.Left.ToString();
                                                    rectMinY = pos1[i].position.Bottom.ToString();
                                                    rectWidth = pos1[i].position.Width.ToString();
                                                    rectHeight = pos1[i].position.Height.ToString();
                                                    fieldfound = true;
                                                    break;
                                                }
                                                i += 1;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (Convert.ToInt32(float.Parse(sFieldLeft, _ixsaLiaCulture)) >= Convert.ToInt32(pos1[i].position.Left) && Convert.ToInt32(float.Parse(sFieldRight, _ixsaLiaCulture)) <= Convert.ToInt32(pos1[i].position.Right)
                                        && Convert.ToInt32(float.Parse(sFieldTop, _ixsaLiaCulture)) <= Convert.ToInt32(pos1[i].position.Top) && Convert.ToInt32(float.Parse(sFieldBottom, _ixsaLiaCulture)) >= Convert.ToInt32(pos1[i].position.Bottom))
                                    {
                                        rectMinX = string.Empty;
                                        rectMinY = string.Empty;
                                        rectWidth = string.Empty;
                                        rectHeight = string.Empty;
                                        rectMinX = pos1[i].position.Left.ToString();
                                        rectMinY = pos1[i].position.Bottom.ToString();
                                        rectWidth = pos1[i].position.Width.ToString();
                                        rectHeight = pos1[i].position.Height.ToString();
                                        fieldfound = true;
                                        break;
                                    }
                                }
                                if (fieldfound)
                                    break;
                            }
                        }
                        // When no position contains the tag bounds, no dialog appears and only the
                        // cleanup runs.
                        if (fieldfound)
                        {
                            List<string> fldoptsdisp = new List<string>(acroFlds.GetListSelection(sFieldName));
                            // Display texts fill the dialog list, and export values are used only
                            // to find the default entry.
                            string[] displayItems = acroFlds.GetListOptionDisplay(sFieldName);
                            string[] exportValues = acroFlds.GetListOptionExport(sFieldName);

                            frmComboBoxProp frmComboProp = new frmComboBoxProp();
                            frmComboProp.ShowProperties = true;

                            frmComboProp.ComboBoxName = sFieldName;
                            frmComboProp.tooltip = tooltipText;
                            frmComboProp.EnterText = enterTextFlag;
                            frmComboProp.ComboBoxItems = displayItems;
                            frmComboProp.FieldXPosition = Convert.ToString(float.Parse(rectMinX) - _cropLeft);
                            // This is the same flip as for signatures: page height minus the
                            // field's upper edge, minus the crop band. Example: height 792, bottom
                            // 600, field height 20, _ActualPageHeight 792 and _CropTop 792 give
                            // 792 - 620 - 0 = 172.
                            frmComboProp.FieldYPosition = (pageRect.Height - (float.Parse(rectMinY, _ixsaLiaCulture) + float.Parse(rectHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop)).ToString();
                            frmComboProp.FieldWidth = rectWidth;
                            frmComboProp.FieldHeight = rectHeight;
                            frmComboProp.PageWidth = pageRect.Width;
                            frmComboProp.PageHeight = pageRect.Height;
                            frmComboProp.FieldLocked = fieldLocked;
                            frmComboProp.FontName = fName;
                            frmComboProp.FontSize = size;
                            frmComboProp.FontStyle = fStyle;
                            frmComboProp.FontColor = fColor;

                            if (_reader.AcroFields.GetSignatureNames().Count > 0)
                                _signeddoc = true;
                            else
                                _signeddoc = false;

                            frmComboProp.SignedDoc = _signeddoc;
                            if (_reader != null)
                            {
                                if (_reader.IsEncrypted())
                                {
                                    frmComboProp.Securedoc = true;
                                }
                                else
                                {
                                    frmComboProp.Securedoc = false;
                                }
                            }
                            frmComboProp.AnyExceptExtractPage = _securedDoc;
                            // The preselected item is the first export value equal to the /DV
                            // text. With no /DV or no match, SelectedItemIndex keeps the dialog's
                            // own default.
                            if (PdfDefaultValue != null)
                            {
                                for (int l = 0; l < exportValues.Length; l++)
                                {
                                    if (exportValues[l] == PdfDefaultValue.ToUnicodeString())
                                    {
                                        frmComboProp.SelectedItemIndex = l;
                                        break;
                                    }
                                }
                            }

                            frmComboProp.DesignerMode = true;

                            if (frmComboProp.ShowDialog() == DialogResult.OK)
                            {
                                // Signatures are read again here instead of using _signeddoc,
                                // which gives the same result.
                                if (!fieldLocked && _reader.AcroFields.GetSignatureNames().Count == 0)
                                {
                                    // The current geometry is rounded to whole numbers and turned
                                    // into text, then compared with the dialog strings. Any
                                    // difference triggers the rewrite below.
                                    var fieldYPosition = System.Math.Round(pageRect.Height - (float.Parse(rectMinY, _ixsaLiaCulture) + float.Parse(rectHeight, _ixsaLiaCulture)) - (_ActualPageHeight - _CropTop)).ToString();
                                    rectMinX = Convert.ToString(System.Math.Round(float.Parse(rectMinX) - _cropLeft));
                                    if (rectMinX != frmComboProp.FieldXPosition || fieldYPosition != frmComboProp.FieldYPosition ||
                                      (System.Math.Round(float.Parse(rectWidth)).ToString()) != frmComboProp.FieldWidth || (System.Math.Round(float.Parse(rectHeight)).ToString()) != frmComboProp.FieldHeight)
                                    {
                                        var x1 = (float.Parse(frmComboProp.FieldXPosition, _ixsaLiaCulture)) + _cropLeft;
                                       
                                        var y1 = float.Parse(frmComboProp.FieldYPosition, _ixsaLiaCulture) + (_ActualPageHeight - _CropTop);

                                        var x2 = (float.Parse(frmComboProp.FieldXPosition, _ixsaLiaCulture) + float.Parse(frmComboProp.FieldWidth, _ixsaLiaCulture)) + _cropLeft;
                                        var y2 = (float.Parse(frmComboProp.FieldYPosition, _ixsaLiaCulture) + float.Parse(frmComboProp.FieldHeight, _ixsaLiaCulture)) + (_ActualPageHeight - _CropTop);
                                        var rect1 = new Rectangle(x1, pageRect.Height - y1, x2, pageRect.Height - y2);
                                        // TextField only builds a combo appearance for the new
                                        // rectangle with the chosen items and selection. Only its
                                        // /AP entry is copied, and the field object itself is not
                                        // added to the document.
                                        TextField tf = new TextField(_stamper.Writer, rect1, frmComboProp.ComboBoxName);
                                        tf.Choices = frmComboProp.ComboBoxItems;
                                        tf.ChoiceSelection = frmComboProp.SelectedItemIndex;
                                        PdfFormField field = tf.GetComboField();
                                        var toCopy = field.Get(PdfName.AP);
                                        dict.Put(PdfName.AP, toCopy);
                                        // When the match was found among /Kids, the kid gets the
                                        // new appearance and /Rect; otherwise the matched
                                        // dictionary does. The rotation mapping is the same as for
                                        // signature fields.
                                        if (kidValue != null)
                                        {
                                            kidValue.Put(PdfName.AP, toCopy);
                                            if (_pageRotation == 90)
                                            {
                                                kidValue.Put(PdfName.RECT, new PdfRectangle(pageRect.Top - rect1.Bottom, rect1.Left, pageRect.Top - rect1.Top, rect1.Right));
                                            }
                                            else if (_pageRotation == 180)
                                            {
                                                kidValue.Put(PdfName.RECT, new PdfRectangle(pageRect.Right - rect1.Left, pageRect.Top - rect1.Bottom, pageRect.Right - rect1.Right, pageRect.Top - rect1.Top));
                                            }
                                            else if (_pageRotation == 270)
                                            {
                                                kidValue.Put(PdfName.RECT, new PdfRectangle(rect1.Bottom, pageRect.Right - rect1.Left, rect1.Top, pageRect.Right - rect1.Right));
                                            }
                                            else
                                            {
                                                kidValue.Put(PdfName.RECT, new PdfArray(new float[] { x1, pageRect.Height - y1, x2, pageRect.Height - y2 }));
                                            }
                                        }
                                        else
                                        {
                                            if (_pageRotation == 90)
                                            {
                                                dict.Put(PdfName.RECT, new PdfRectangle(pageRect.Top - rect1.Bottom, rect1.Left, pageRect.Top - rect1.Top, rect1.Right));
                                            }
                                            else if (_pageRotation == 180)
                                            {
                                                dict.Put(PdfName.RECT, new PdfRectangle(pageRect.Right - rect1.Left, pageRect.Top - rect1.Bottom, pageRect.Right - rect1.Right, pageRect.Top - rect1.Top));
                                            }
                                            else if (_pageRotation == 270)
                                            {
                                                dict.Put(PdfName.RECT, new PdfRectangle(rect1.Bottom, pageRect.Right - rect1.Left, rect1.Top, pageRect.Right - rect1.Right));
                                            }
                                            else
                                            {
                                                dict.Put(PdfName.RECT, new PdfArray(new float[] { x1, pageRect.Height - y1, x2, pageRect.Height - y2 }));
                                            }
                                        }
                                        // SetDirtyFlag follows only an actual geometry write.
                                        SetDirtyFlag();
                                    }
                                }
                            }
                        }
                    }
                }
                // As in the signature method, a locked field alone does not clear the dirty state
                // here.
                if (_signeddoc)
                    _dirty = false;
            }
            catch (System.Exception ex)
            {
                // Any exception lands here, such as a tag with too few parts or a failed parse.
                // The finally block still closes _stamper and _reader.
                MessageBox.Show(string.Format("ixsaLia Forms Designer is unable to complete this operation. The problem is {0}",
                    ex.Message), "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (_stamper != null)
                    _stamper.Close();
                if (_reader != null)
                    _reader.Close();
            }
        }
	}
}
