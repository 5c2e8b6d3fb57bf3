/*
 * Adds a checkbox form field to the page selected in the navigation box of a PDF, then saves the
 * result over the source file. It also hides the registration menu for a licensed, non-trial
 * install. AddCheckBoxToPDF reads the document, using the open password when one is required, and
 * writes a full copy through a stamper to a temporary file. It then copies those bytes over the
 * original. With no field of the given name it creates a new checkbox field with one widget;
 * otherwise the new widget joins the existing field, under its current parent or under a new
 * parent built around its single widget.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Text;
using System.Resources;
using iTextSharp.text;
using iTextSharp.text.pdf;
using ceTe.DynamicPDF.Rasterizer;
using System.Xml.XPath;
using System.Xml.Schema;
using Microsoft.Win32;
using System.Xml.Linq;


namespace SignTool
{
	/// <summary>
	/// Provides methods to sign a PDF using Digital Signature and display signature status
    /// on the PDF viewer
	/// </summary>
    public partial class PDFSigner : System.Windows.Forms.Form
	{ 
		/// <summary>
		/// Password for opening _pdfFile, turned into bytes with _encoding when _secureWithOpenPwd
		/// is set.
		/// </summary>
		private string _openPwd;
		/// <summary>
		/// Path of the PDF that AddCheckBoxToPDF reads and then overwrites with the updated copy.
		/// </summary>
		private string _pdfFile;
		/// <summary>
		/// AddCheckBoxToPDF declares parameters with these same names, so inside that method the
		/// parameters are used, not these fields.
		/// </summary>
		private float _x1Pos, _x2Pos, _y1Pos, _y2Pos; 
		private bool _secureWithOpenPwd;
		
		/// <summary>
		/// Holds the on-screen CheckBox controls; AddCheckBoxToPDF ticks the ones whose Tag ends
		/// with the field name.
		/// </summary>
		private PictureBox _innerpic;

		private System.Text.UTF8Encoding _encoding;

		/// <summary>
		/// When set, matching on-screen checkboxes are ticked while the selected state is written
		/// into an existing field's kids.
		/// </summary>
		private bool _chkBoxDirty;


		/// <summary>
		/// Hides the registration menu item only when a stored license key resolves to an
		/// application that is not expired and has a trial period of 0. An empty key or any other
		/// result leaves the item visible, and any exception is shown in a message box instead of
		/// being thrown.
		/// </summary>
		private void CheckForExpiry()
        {
            try
            {
                UpdateRegistry updateRegistry = new UpdateRegistry();
                updateRegistry.GetAboutRegistryValues();
                string licenseKey = updateRegistry.GetLicensekeyInfo();
                INTERSIGNLib.KSMain ksMain = new INTERSIGNLib.KSMainClass();
                INTERSIGNLib.Application application = null;
                if (licenseKey != string.Empty)
                {
                    ksMain.GetApplication(licenseKey, out application);
                    if (application != null && !application.HasExpired() && application.TrialPeriod == 0)
                    {
                        mnuAboutRegister.Visible = false;
                    }
                }
                application = null;
                ksMain = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Message : " + ex.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Delimiter that splits checkBoxList[0] into the field record read by AddCheckBoxToPDF.
        /// </summary>
        private string _endSeperator;


		/// <summary>
		/// Writes one checkbox widget into the PDF and returns true once the updated file has
		/// replaced the original, or false after an error already shown in a message box. Only
		/// checkBoxList[0] is read. Its parts give the field name (replacing the checkBoxName
		/// argument), user name, export value, selected flag and, at index 8, whether a selected
		/// value also becomes the default.
		/// </summary>
		private bool AddCheckBoxToPDF(float _x1Pos, float _y1Pos, float _x2Pos, float _y2Pos, string checkBoxName, bool _checkBoxState, string toolTip, List<string> checkBoxList,bool locked)
		{
			// The record needs at least four parts or the reads below throw. Index 8 is read on
			// the selected paths and when an existing default is cleared.
			String[] checkBoxData = checkBoxList[0].Split(new string[] { _endSeperator }, StringSplitOptions.None);
			checkBoxName = checkBoxData[0].ToString();
			string checkBoxUserName = checkBoxData[1].ToString();
			string checkBoxValue = checkBoxData[2].ToString();
			string checkBoxIsSelected = checkBoxData[3].ToString();
			// Only the exact text "True" selects the box; "true" or any other text leaves it
			// unselected.
			bool chk_isSelected = false;
			if (checkBoxIsSelected == "True")
			{
				chk_isSelected = true;
			}
			else 
			{
				chk_isSelected = false;
			}
			
			float x = _x1Pos;
			float y = _y1Pos;
			float x2 = _x2Pos;
			float y2 = _y2Pos;
			_reader = null;


            // An encrypted document is opened with the password bytes produced by _encoding.
            if (_secureWithOpenPwd)
			{
				_reader = new iTextSharp.text.pdf.PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
			}
			else
			{
				_reader = new iTextSharp.text.pdf.PdfReader(_pdfFile);
			}

			string tmpFileName = System.IO.Path.GetTempPath();
			if (!(System.IO.Directory.Exists(tmpFileName)))
			{
				MessageBox.Show("Unable to locate temporary directory path.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			_stamper = null;
			FileStream tmpStream = null;

			try
			{
				string strFileName = Path.GetFileName(_pdfFile);
				// For a file order.pdf at tick count 123456 this gives the temp path followed by
				// order123456.tmp, so the name varies between runs.
				tmpFileName = tmpFileName + strFileName.Remove(strFileName.LastIndexOf(".")) + System.Environment.TickCount.ToString() + ".tmp";
              // A '\0' version keeps the source PDF version, and append false writes a complete
              // new file rather than an incremental update. The original stays untouched until the
              // copy back below.
              _stamper = new iTextSharp.text.pdf.PdfStamper(_reader, tmpStream = new FileStream(tmpFileName, FileMode.Create), '\0', false)
                   ;
            }
            catch (iTextSharp.text.DocumentException)
			{
				MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
				_reader.Close();
				if (tmpStream != null) tmpStream.Close();
				return false;
			}
			catch (Exception ex)
			{
				MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
				_reader.Close();
				if (tmpStream != null) tmpStream.Close();
				return false;
			}
			
			// The selected navigation item must parse as a 1-based page number; it is parsed again
			// for each page lookup and annotation below.
			string nPage=hToolcmbNavigation.SelectedItem.ToString();
			iTextSharp.text.Rectangle prt = _reader.GetPageSizeWithRotation(Int32.Parse(nPage));
			int rotation = _reader.GetPageRotation(Int32.Parse(nPage));
			// Converts top-down screen coordinates into PDF's bottom-up space by subtracting from
			// the rotated page height. On a 792-unit page, y = 100 and y2 = 120 give a rectangle
			// from 672 up to 692.
			float hBox = prt.Top - prt.Bottom;
			iTextSharp.text.Rectangle rt = new iTextSharp.text.Rectangle(x, hBox-y2, x2, hBox-y);
			
			iTextSharp.text.pdf.AcroFields acroFields =_stamper.AcroFields;
			// Null when the document has no field of this name, which selects between creating a
			// new field and extending an existing one.
			iTextSharp.text.pdf.AcroFields.Item checkboxFields = acroFields.GetFieldItem(checkBoxName);
			string onState = string.Empty;  
			// An empty export value falls back to "Yes". The same name keys the on appearance and
			// is written as the field value.
			if (checkBoxValue == string.Empty)
			{
				onState = "Yes";
			}
			else 
			{
				onState = checkBoxValue;
			}
			
			iTextSharp.text.pdf.RadioCheckField checkbox = null;
			checkbox = new RadioCheckField(_stamper.Writer, rt, checkBoxName, onState);
			checkbox.Rotation = rotation;
			checkbox.CheckType = RadioCheckField.TYPE_CHECK;
			checkbox.BackgroundColor = iTextSharp.text.BaseColor.WHITE;
			checkbox.BorderColor = iTextSharp.text.BaseColor.BLACK;

			// Checked and unchecked appearances, registered on each new widget under onState and
			// "Off".
			PdfAppearance onAppearance = checkbox.GetAppearance(false, true);
            PdfAppearance offAppearance = checkbox.GetAppearance(false, false);
			iTextSharp.text.pdf.PdfFormField pdfFormField = iTextSharp.text.pdf.PdfFormField.CreateCheckBox(_stamper.Writer);
			pdfFormField.FieldName = checkBoxName;
            if (checkBoxUserName != string.Empty)
            {
                pdfFormField.UserName = checkBoxUserName;
            }

			// New field: a single widget annotation becomes the only kid of pdfFormField.
			if (checkboxFields == null)
			{
				iTextSharp.text.pdf.PdfAnnotation checkboxAnnot = new iTextSharp.text.pdf.PdfAnnotation(_stamper.Writer, rt);
				checkboxAnnot.Put(PdfName.TYPE, PdfName.ANNOT);
				checkboxAnnot.Put(PdfName.SUBTYPE, PdfName.WIDGET);
				checkboxAnnot.MKBackgroundColor = iTextSharp.text.BaseColor.WHITE;
				checkboxAnnot.MKBorderColor = iTextSharp.text.BaseColor.BLACK;
				checkboxAnnot.MKRotation = rotation;
                
                if (locked)
                {
                    // A locked box keeps the print flag.
                    checkboxAnnot.Flags = iTextSharp.text.pdf.PdfAnnotation.FLAGS_LOCKED | iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT; // bits 128 and 4
                }
                else
                {
                    checkboxAnnot.Flags = iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT; // bit 4
                }
                
				// Links the widget up to its field; the Kids array built below links the field
				// down to the widget.
				checkboxAnnot.Put(PdfName.PARENT, pdfFormField.IndirectReference);
				checkboxAnnot.SetHighlighting(PdfAnnotation.HIGHLIGHT_INVERT);
				// When selected, V always takes onState, but the widget shows on and DV is set
				// only when index 8 is "True". Otherwise the box is displayed off while its value
				// is on.
				if (chk_isSelected)
				{
                    if (checkBoxData[8] == "True")
                    {
                        pdfFormField.DefaultValueAsName = onState;
                        checkboxAnnot.AppearanceState = onState;
                    }
                    else
                    {
                        checkboxAnnot.AppearanceState = "Off";
                    }
					pdfFormField.ValueAsName = onState;
				}
				else
				{
					checkboxAnnot.AppearanceState = "Off";
				}

				checkboxAnnot.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, onState, onAppearance);
                checkboxAnnot.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", offAppearance);
				_stamper.AddAnnotation(checkboxAnnot, Int32.Parse(nPage));

				PdfArray ar = new PdfArray();
				ar.Add(checkboxAnnot.IndirectReference);
				pdfFormField.Put(PdfName.KIDS, ar);
				// The field dictionary is added after its widget, whose reference it lists in
				// Kids.
				_stamper.AddAnnotation(pdfFormField, Int32.Parse(nPage));
			}
			else
			{
				// Existing field: the new widget gets the same colours, rotation and flags, and
				// its shown state follows the same selected and index 8 rules before the existing
				// field's structure is examined.
				iTextSharp.text.pdf.PdfAnnotation checkboxAnnot = new iTextSharp.text.pdf.PdfAnnotation(_stamper.Writer, rt);
				checkboxAnnot.Put(PdfName.TYPE, PdfName.ANNOT);
				checkboxAnnot.Put(PdfName.SUBTYPE, PdfName.WIDGET);
				checkboxAnnot.MKBackgroundColor = iTextSharp.text.BaseColor.WHITE;
				checkboxAnnot.MKBorderColor = iTextSharp.text.BaseColor.BLACK;
				checkboxAnnot.MKRotation = rotation;
				
                if (locked)
                {
                    checkboxAnnot.Flags = iTextSharp.text.pdf.PdfAnnotation.FLAGS_LOCKED | iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT; // bits 128 and 4
                }
                else
                {
                    checkboxAnnot.Flags = iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT; // bit 4
                }

				if (chk_isSelected)
				{
					if (checkBoxData[8] == "True")
                    {
                        checkboxAnnot.AppearanceState = onState;
                    }
					else
                    {
                        checkboxAnnot.AppearanceState = "Off";
                    }
				}
				else
                {
                    checkboxAnnot.AppearanceState = "Off";
                }
				checkboxAnnot.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, onState, onAppearance);
				checkboxAnnot.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, "Off", offAppearance);
				// Reads the field's first widget merged with its ancestors, so FF, DV, V and FT
				// are found whether stored on the widget or on a parent.
				PdfDictionary value = checkboxFields.GetMerged(0);
				PdfNumber fieldFlags = value.GetAsNumber(PdfName.FF);
				PdfObject dv = value.Get(PdfName.DV);
				PdfObject v = value.Get(PdfName.V);
				PdfObject ft = value.Get(PdfName.FT);

				// A Parent entry means field and widgets are already separate dictionaries, so the
				// new widget is appended to the Kids array reached through the merge.
				PdfDictionary parent = value.GetAsDict(PdfName.PARENT);
				if (parent != null)
				{
                    if (checkBoxUserName != string.Empty)
                    {
                        parent.Put(PdfName.TU, new PdfString(checkBoxUserName, PdfObject.TEXT_UNICODE));
                    }
                    
					PdfArray kids = value.GetAsArray(PdfName.KIDS);
					if (kids != null)
					{
						// Selecting: every existing kid whose on-state name differs from onState
						// is switched off, and every kid whose name matches is switched on. A kid
						// without an AS entry is left alone.
						if (chk_isSelected)
						{
							for (int ik = 0; ik < kids.Size; ik++)
							{
								PdfDictionary pdfDictionary = kids.GetAsDict(ik);
								if (pdfDictionary != null)
								{
									// Each kid must carry an AP entry with an N dictionary, or
									// this line throws.
									PdfDictionary pdfDictionary2 = pdfDictionary.GetAsDict(PdfName.AP).GetAsDict(PdfName.N);
									foreach (PdfName pdfName in pdfDictionary2.Keys)
									{
										if (pdfName.ToString() != "/Off")
										{
											string checkBoxOnState = pdfName.ToString();
											// PdfName.ToString includes the leading slash, so
											// Substring(1) compares the bare name; "/Yes" becomes
											// "Yes".
											if (onState != checkBoxOnState.Substring(1))
											{
												PdfObject pdfObject = pdfDictionary.Get(PdfName.AS);
												if (pdfObject != null)
												{
													pdfDictionary.Put(PdfName.AS, new PdfName("Off"));
												}									
											}
											else if (onState == checkBoxOnState.Substring(1))
											{													
												PdfObject pdfObject = pdfDictionary.Get(PdfName.AS);
												if (pdfObject != null)
												{
													pdfDictionary.Put(PdfName.AS, new PdfName(onState));
                                                    // A control matches when its Tag text after the last
                                                    // ';' equals the field name; a Tag ending in
                                                    // ";Agree" matches the field Agree.
                                                    if (_chkBoxDirty)
                                                    {
                                                        for (int i = 0; i < _innerpic.Controls.Count; i++)
                                                        {
                                                            if (_innerpic.Controls[i] is CheckBox)
                                                            {
                                                                CheckBox chkctrl = (CheckBox)_innerpic.Controls[i];

                                                                string chkLabel = chkctrl.Tag.ToString().Substring(chkctrl.Tag.ToString().LastIndexOf(";") + 1);

                                                                if (chkLabel == checkBoxName)
                                                                {
                                                                    chkctrl.Checked = true;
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
                            // DV is set only when index 8 is "True"; V on the parent always
                            // becomes onState.
                            if (checkBoxData[8] == "True")
                            {
                                parent.Put(PdfName.DV, new PdfName(onState));
                            }
							parent.Put(PdfName.V, new PdfName(onState));
						}
						else if (dv != null)
						{
                            // Unselected with a default present: the default is dropped from the
                            // parent. The new widget shows its value when index 8 is "True", or
                            // when that value equals the field's current value.
                            parent.Remove(PdfName.DV);

                            String fieldValue = _stamper.AcroFields.GetField(checkBoxData[0]);
                            if (checkBoxData[8] == "True")
                            {
                                checkboxAnnot.AppearanceState = checkBoxValue;
                            }
                            else
                            {
                                if (checkBoxValue == fieldValue)
                                {
                                    checkboxAnnot.AppearanceState = checkBoxValue;
                                }
                                else
                                {
                                    checkboxAnnot.AppearanceState = "Off";
                                }
                            }
						}
						else
						{
                            // Unselected with no default: the new widget is shown on only if an
                            // existing kid with the same on-state name is currently showing it.
                            // Setting ik to kids.Size and breaking leaves both loops at the first
                            // match.
                            for (int ik = 0; ik < kids.Size; ik++)
                            {
                                PdfDictionary pdfDictionary = kids.GetAsDict(ik);
                                if (pdfDictionary != null)
                                {
                                    PdfDictionary pdfDictionary2 = pdfDictionary.GetAsDict(PdfName.AP).GetAsDict(PdfName.N);
                                    foreach (PdfName pdfName in pdfDictionary2.Keys)
                                    {
                                        if (pdfName.ToString() != "/Off")
                                        {
                                            string checkBoxOnState = pdfName.ToString();
                                            if (onState == checkBoxOnState.Substring(1))
                                            {
                                                PdfObject pdfObject = pdfDictionary.Get(PdfName.AS);
                                                if (pdfObject != null)
                                                {
                                                    if (onState == pdfObject.ToString().Substring(1))
                                                    {
                                                        checkboxAnnot.AppearanceState = onState;
                                                        ik = kids.Size;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
						}

						// The new widget's Parent is copied from the first kid, the one at index 0
						// before the new reference was added.
						kids.Add(checkboxAnnot.IndirectReference);
						PdfDictionary firstKid = kids.GetAsDict(0);
						checkboxAnnot.Put(PdfName.PARENT, firstKid.Get(PdfName.PARENT));
						_stamper.AddAnnotation(checkboxAnnot, Int32.Parse(nPage));
					}
				}
                else
                {
                    
                    // No parent yet: the existing field is a combined field and widget. A new
                    // parent dictionary takes the name, user name, value and flags, and the old
                    // and new widgets become its two kids.
                    PdfAnnotation parentField = new PdfAnnotation(_stamper.Writer, rt);
                    parentField.Put(PdfName.T, new PdfString(checkBoxName, PdfObject.TEXT_UNICODE));
                    parentField.Put(PdfName.TU, new PdfString(checkBoxUserName, PdfObject.TEXT_UNICODE));

                    // _checkBoxState sets onState as both default and value. Otherwise DV is kept
                    // only if it differs from this box's export value. V is kept and switches the
                    // new widget on when it equals that export value; an existing V of /Yes with
                    // export value Yes shows the new widget checked.
                    if(_checkBoxState)
                    {
                      parentField.Put(PdfName.DV, new PdfName(onState));                                             
						parentField.Put(PdfName.V, new iTextSharp.text.pdf.PdfName(onState));
                    }
                    else
                    {
						if (dv != null) {
							if (dv.ToString ().Substring (1) != checkBoxValue) {
								parentField.Put(PdfName.DV, dv);
							}
						}
						if (v != null) {
							parentField.Put(PdfName.V, v);
							if (v.ToString ().Substring (1) == checkBoxValue) {
								checkboxAnnot.AppearanceState = checkBoxValue;
							}
						}
                    }					
                    parentField.Put(PdfName.FF, fieldFlags);
					parentField.Put(PdfName.FT, ft);

					// The PdfAnnotation constructor stored a Rect, which is taken off this parent
					// because it is not a widget.
					parentField.Remove(PdfName.RECT);
                 
                    PdfArray ar = new PdfArray();
                    ar.Add(checkboxFields.GetWidgetRef(0));
                    ar.Add(checkboxAnnot.IndirectReference);
                    parentField.Put(PdfName.KIDS, ar);

					PdfDictionary merged = checkboxFields.GetValue (0);
                    // A non-empty toolTip writes the user name into TU again. An empty one
                    // replaces TU with the old widget's TU when that widget has one.
                    if (toolTip != string.Empty)
                    {
						parentField.Put(PdfName.TU, new PdfString(checkBoxUserName, PdfObject.TEXT_UNICODE));
                    }
                    else
                    {
                        PdfString pString = merged.GetAsString(PdfName.TU);
                        if (pString != null)
                        {
                            parentField.Put(PdfName.TU, pString);
                        }
                    }
                    
					// When selected, the old widget is switched on only if its on-state name
					// equals onState, and off otherwise; when unselected its AS is left as it was.
					PdfDictionary normalAppearances = merged.GetAsDict(PdfName.AP).GetAsDict(PdfName.N);
					foreach (PdfName onStateName in normalAppearances.Keys)
					{
						if (onStateName.ToString() != "/Off")
						{
							string checkBoxOnState = onStateName.ToString();
							if (chk_isSelected)
							{
								if (onState == checkBoxOnState.Substring(1))
								{
									merged.Put(PdfName.AS, new PdfName(checkBoxOnState.Substring(1)));
								}
								else
								{
									merged.Put(PdfName.AS, new PdfName("Off"));
								}
							}
						}
					}
					// Field-level keys now live on the new parent, so they are removed from the
					// old widget, which is then pointed at that parent.
					merged.Remove(PdfName.V);
					merged.Remove(PdfName.DV);
					merged.Remove(PdfName.FF);
					merged.Remove(PdfName.T);
					merged.Remove(PdfName.TU);
					merged.Remove(PdfName.FT);
					merged.Put(PdfName.PARENT, parentField.IndirectReference);

					checkboxAnnot.Put(PdfName.PARENT, parentField.IndirectReference);

					// Adding the parent through AddAnnotation puts it in the output. The last
					// entry of the page's Annots, the one just appended for it, is then removed so
					// the page lists only widgets.
					_stamper.AddAnnotation(checkboxAnnot, Int32.Parse(nPage));
					_stamper.AddAnnotation(parentField, Int32.Parse(nPage));

					PdfDictionary pdfpage= _reader.GetPageN(Int32.Parse(nPage));
					PdfArray ark = pdfpage.GetAsArray(PdfName.ANNOTS);
					ark.Remove(ark.Size - 1);
				}
				
			}

			// Closing the stamper completes the temporary file, which has to happen before its
			// bytes are copied over the original below.
			if (_stamper != null)
			{
				System.Threading.Thread.Sleep(500);
				_stamper.Close();
			}

			if (_reader != null)
			{
				_reader.Close();
			}

			try
			{
				// Runs a collection and waits for pending finalizers before the original file is
				// overwritten.
				if (File.Exists(_pdfFile))
				{
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
				}
				// The whole temporary file is read into memory and written over the original; only
				// afterwards is the temporary file deleted.
				File.WriteAllBytes(_pdfFile, File.ReadAllBytes(tmpFileName));

				if (File.Exists(tmpFileName))
				{
					System.GC.Collect();	// garbage collect to release the file lock
					System.Threading.Thread.Sleep(500);
					File.Delete(tmpFileName);
					tmpFileName = null;
				}
			}
			catch
			{
				// Any failure while copying or deleting is reported as a locked file. The
				// temporary file is deleted if it still exists, and false is returned.
				MessageBox.Show("Unable to update the PDF. The PDF file seems to be locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
				if (File.Exists(tmpFileName))
				{
					System.GC.Collect();	// garbage collect to release the file lock
					System.Threading.Thread.Sleep(500);
					File.Delete(tmpFileName);
					tmpFileName = null;
				}
				return false;
			}
			finally
			{
				// Runs after both the success and failure paths, closing the stamper and reader
				// again and disposing the reader.
				if (_stamper != null)
				{
					_stamper.Close();
				}
				if (_reader != null)
				{
					_reader.Close();
					_reader.Dispose();
				}
			}
			return true;
		}
	}
}
