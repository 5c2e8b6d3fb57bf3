/*
 * Turns the list-box and combo-box fields of the page chosen in hToolcmbNavigation into controls
 * on _innerpic, and writes control values and read-only flags back into the PDF at _pdfFile. The
 * write paths share one order: open a PdfReader, attach an append-mode PdfStamper over a new
 * _memoryStream, change fields, close stamper and reader, then overwrite _pdfFile with the
 * buffered bytes. _reader, _stamper and _memoryStream are shared form state, reset before use and
 * closed again in finally blocks. Field names come from the text after the last ';' in a control's
 * Tag, and failures are shown in a message box and returned as false.
 */
namespace SignTool
{
	using ceTe.DynamicPDF.Rasterizer;
	using iTextSharp.text;
	using iTextSharp.text.pdf;
	using iTextSharp.text.pdf.security;
	using log4net;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Globalization;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Security;
	using System.Text;
	using System.Threading;
	using System.Windows.Forms;

	public partial class PDFSigner : Form
	{
		#region Methods

		/// <summary>
		/// Adds one list-box control per widget of the named field that lies on the current page.
		/// Widgets whose own or parent Ff has the read-only bit are skipped with continue and get
		/// no control. Colour, multi-select and locked state are read from the widget's
		/// dictionaries and passed to CreateListBoxControl together with the field's selection,
		/// display and export arrays.
		/// </summary>
		private void ReadListBox(AcroFields acroFlds, string listBoxName)
		{
			try
			{
				// do not remove fieldItem assignment; We need to make sure the next declarations are within try catch
				AcroFields.Item fieldItem = null;
				// local variables
				bool multiSelect = false, locked = false, colorStringDefined = false;
				string[] fontdetails = null;
				string ColorString = string.Empty;

				// Each entry pairs a widget rectangle with its page; j indexes both this list and
				// the field item's widgets, so the two stay aligned. A name with no widgets gives
				// an empty list and no control.
				FieldPositionList fieldPositions = acroFlds.GetFieldPositions(listBoxName);

				if (fieldPositions.Count > 0)
				{
					for (int j = 0; j < fieldPositions.Count; j++)
					{
						// SelectedIndex is zero-based while positions carry one-based page
						// numbers, so index 0 matches page 1.
						if (hToolcmbNavigation.SelectedIndex + 1 == fieldPositions[j].page)
						{
							fieldItem = acroFlds.GetFieldItem(listBoxName);
							// variables local to for
							string ToolTip = string.Empty;

							if (fieldItem != null)
							{
								PdfDictionary Merge = null;
								// With several widgets the dictionary comes from the field item's
								// value list at j; with one, j is 0 and the widget dictionary
								// itself is used. Later lookups fall back to /Parent when a key is
								// absent here.
								if (fieldPositions.Count > 1)
								{
									Merge = fieldItem.GetValue(j);
								}
								else
								{
									Merge = fieldItem.GetWidget(j);
								}
								if (Merge != null)
								{

									PdfString DA = null;

									// For a multi-widget field the widget's own DA wins over
									// Merge's and colorStringDefined is recomputed for each
									// widget; for a single widget it is only ever set true, so a
									// missing DA keeps the earlier value.
									if (fieldPositions.Count > 1)
									{
										DA = fieldItem.GetWidget(j).GetAsString(PdfName.DA);
										if (DA == null) DA = Merge.GetAsString(PdfName.DA); // Now merge
										if (DA != null)
											colorStringDefined = true;
										else
											colorStringDefined = false;
									}
									else
									{
										DA = Merge.GetAsString(PdfName.DA);
										if (DA != null)
											colorStringDefined = true;
									}

									if (colorStringDefined && DA != null)
									{
										// DA is split on single spaces, and the three tokens just
										// before "rg" are the red, green and blue parts in 0..1.
										// For example "0 0.5 1 rg" gives 0, 128 and 255, named
										// "ff0080ff". A missing "rg" leaves ColorString as it was,
										// and float.Parse reads the PDF's dot decimals whatever the culture.
										fontdetails = DA.ToUnicodeString().Split(' ');
										int indexOf = Array.IndexOf(fontdetails, "rg");
										if (indexOf > -1)
										{
											float red = float.Parse(fontdetails[indexOf - 3], CultureInfo.InvariantCulture) * 255,
												  green = float.Parse(fontdetails[indexOf - 2], CultureInfo.InvariantCulture) * 255,
												  blue = float.Parse(fontdetails[indexOf - 1], CultureInfo.InvariantCulture) * 255;
											ColorString = Color.FromArgb(Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue)).Name;
										}
									}

									// Ff is looked up on Merge first and on its /Parent only when
									// absent there; a read-only bit in either place skips this
									// widget before any tooltip or lock is read.
									PdfNumber Flags = Merge.GetAsNumber(PdfName.FF);
									if (Flags == null)
									{
										PdfDictionary tempDic = Merge.GetAsDict(PdfName.PARENT);
										if (tempDic != null)
										{
											Flags = tempDic.GetAsNumber(PdfName.FF);
											if (Flags != null) // It has it's parents flags
											{
												if ((Flags.IntValue & PdfFormField.FF_READ_ONLY) == PdfFormField.FF_READ_ONLY)
													continue;

												// FF_MULTISELECT sets multiSelect and it is never
												// cleared, so once set it stays set for the later
												// widgets of this field.
												if ((Flags.IntValue & PdfFormField.FF_MULTISELECT) == PdfFormField.FF_MULTISELECT)
												{ multiSelect = true; }; //Multi-select flag set					
											}
										}
									}
									else
									{
										// Flags found on Merge itself are tested the same way, and
										// the parent is not consulted.
										if ((Flags.IntValue & PdfFormField.FF_READ_ONLY) == PdfFormField.FF_READ_ONLY)
											continue;

										if ((Flags.IntValue & PdfFormField.FF_MULTISELECT) == PdfFormField.FF_MULTISELECT)
										{ multiSelect = true; }; //Multi-select flag set
									}


									// Tooltip Text
									PdfString TU = Merge.GetAsString(PdfName.TU);
									// The tooltip falls back to the parent's TU; with neither,
									// ToolTip stays empty, as it is re-created for each widget.
									if (TU == null)
									{
										PdfDictionary tempDic = Merge.GetAsDict(PdfName.PARENT);
										if (tempDic != null)
										{
											TU = tempDic.GetAsString(PdfName.TU);
											if (TU != null) ToolTip = TU.ToUnicodeString();
										}
									}
									else
										ToolTip = TU.ToUnicodeString();

									// Hidden Properties
									PdfNumber F = Merge.GetAsNumber(PdfName.F);
									// With no F on Merge and no /Kids array, locked keeps the
									// value left by the previous widget.
									if (F != null)
									{
										// Annotation flag 0x80 is the Locked bit.
										if ((F.IntValue & PdfAnnotation.FLAGS_LOCKED) == PdfAnnotation.FLAGS_LOCKED)
											locked = true;
										else
											locked = false;
									}
									else
									{
										// With no F on the merged dictionary, the flag is taken
										// from the j-th kid. That kid is expected to exist, or the
										// catch below reports the error; a kid without F sets locked false.
										if (Merge.GetAsArray(PdfName.KIDS) != null) // Kids
										{
											PdfArray temp = Merge.GetAsArray(PdfName.KIDS);
											PdfDictionary d = temp.GetAsDict(j);
											F = d.GetAsNumber(PdfName.F);
											if (F != null && (F.IntValue & PdfAnnotation.FLAGS_LOCKED) == PdfAnnotation.FLAGS_LOCKED)
												locked = true;
											else
												locked = false;
										}
									}
								}
							}
							// The control is added even when fieldItem is null or a flag lookup failed,
							// using whatever colour and flag values earlier widgets left behind.
							string[] stValues = acroFlds.GetListSelection(listBoxName);
							// Selection, display and export arrays are read for the whole field,
							// so every widget of it gets the same options and selection.
							string[] stDisplay = acroFlds.GetListOptionDisplay(listBoxName);
							string[] stExports = acroFlds.GetListOptionExport(listBoxName);
							_innerpic.Controls.Add(CreateListBoxControl(listBoxName, stValues, stDisplay, stExports, fieldPositions[j].position, multiSelect, ToolTip, locked, fieldPositions[j].page, j, colorStringDefined, fontdetails, ColorString));
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An exception, such as a malformed rg operand or a missing /Kids entry, ends the
				// loop: controls already added stay and the remaining widgets get none.
				System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

			}
		}

		/// <summary>
		/// Builds combo-box controls for the named field's widgets on the current page the same way
		/// ReadListBox does, with FF_EDIT in place of FF_MULTISELECT deciding whether text can be
		/// typed. Unlike ReadListBox, a control is created only when the field item and its
		/// dictionary are found, and after adding it the control's height is set from the widget
		/// rectangle scaled to the image DPI.
		/// </summary>
		private void ReadComboBox(AcroFields AcroFlds, string comboBoxName)
		{
			try
			{
				// do not remove fieldItem assignment; We need to make sure the next declarations are within try catch
				AcroFields.Item fieldItem = null;

				// local variables
				bool colorStringDefined = false, enterText = false, locked = false;
				string[] fontdetails = null;
				string ColorString = string.Empty;

				FieldPositionList FldPositions = AcroFlds.GetFieldPositions(comboBoxName);
				if (FldPositions.Count > 0)
				{
					for (int j = 0; j < FldPositions.Count; j++)
					{
						if (hToolcmbNavigation.SelectedIndex + 1 == FldPositions[j].page)
						{
							// variables local to for
							string ToolTip = string.Empty;

							fieldItem = AcroFlds.GetFieldItem(comboBoxName);
							if (fieldItem != null)
							{
								PdfDictionary Merge = null;
								if (FldPositions.Count > 1)
								{
									Merge = fieldItem.GetValue(j);
								}
								else
								{
									Merge = fieldItem.GetWidget(j);
								}
								if (Merge != null)
								{

									PdfString DA = null;
									// DA handling matches ReadListBox: the widget's DA first for
									// multi-widget fields, else the dictionary's own, then the
									// same three-tokens-before-rg colour parse.
									if (FldPositions.Count > 1)
									{
										DA = fieldItem.GetWidget(j).GetAsString(PdfName.DA);
										if (DA == null) DA = Merge.GetAsString(PdfName.DA); // Now merge
										if (DA != null)
											colorStringDefined = true;
										else
											colorStringDefined = false;
									}
									else
									{
										DA = Merge.GetAsString(PdfName.DA);
										if (DA != null)
											colorStringDefined = true;
									}

									if (colorStringDefined && DA != null)
									{
										fontdetails = DA.ToUnicodeString().Split(' ');
										int indexOf = Array.IndexOf(fontdetails, "rg");
										if (indexOf > -1)
										{
											float red = float.Parse(fontdetails[indexOf - 3], CultureInfo.InvariantCulture) * 255,
												  green = float.Parse(fontdetails[indexOf - 2], CultureInfo.InvariantCulture) * 255,
												  blue = float.Parse(fontdetails[indexOf - 1], CultureInfo.InvariantCulture) * 255;
											ColorString = Color.FromArgb(Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue)).Name;
										}
									}

									// A read-only Ff on the dictionary or its parent skips the
									// widget, so no combo box is added for it.
									PdfNumber Flags = Merge.GetAsNumber(PdfName.FF);
									if (Flags == null)
									{
										PdfDictionary tempDic = Merge.GetAsDict(PdfName.PARENT);
										if (tempDic != null)
										{
											Flags = tempDic.GetAsNumber(PdfName.FF);
											if (Flags != null) // It has it's parents flags
											{
												if ((Flags.IntValue & PdfFormField.FF_READ_ONLY) == PdfFormField.FF_READ_ONLY)
													continue;

												// FF_EDIT lets text be typed. As in
												// ReadListBox, enterText is never reset within the
												// loop.
												if ((Flags.IntValue & PdfFormField.FF_EDIT) == PdfFormField.FF_EDIT)
												{ enterText = true; }; //Edit flag set					
											}
										}
									}
									else
									{
										if ((Flags.IntValue & PdfFormField.FF_READ_ONLY) == PdfFormField.FF_READ_ONLY)
											continue;

										if ((Flags.IntValue & PdfFormField.FF_EDIT) == PdfFormField.FF_EDIT)
										{ enterText = true; }; //Edit flag set
									}

									PdfString TU = Merge.GetAsString(PdfName.TU);
									if (TU == null)
									{
										PdfDictionary tempDic = Merge.GetAsDict(PdfName.PARENT);
										if (tempDic != null)
										{
											TU = tempDic.GetAsString(PdfName.TU);
											if (TU != null) ToolTip = TU.ToUnicodeString();
										}
									}
									else
										ToolTip = TU.ToUnicodeString();

									//
									// Hidden
									//
									PdfNumber F = Merge.GetAsNumber(PdfName.F);
									if (F != null)
									{
										if ((F.IntValue & PdfAnnotation.FLAGS_LOCKED) == PdfAnnotation.FLAGS_LOCKED)
											locked = true;
										else
											locked = false;
									}
									else
									{
										if (Merge.GetAsArray(PdfName.KIDS) != null) // Kids
										{
											PdfArray temp = Merge.GetAsArray(PdfName.KIDS);
											PdfDictionary d = temp.GetAsDict(j);
											// Unlike ReadListBox, a missing kid is skipped here; a
											// kid without F sets locked false.
											if(d != null) {
												F = d.GetAsNumber(PdfName.F);
												if (F != null && (F.IntValue & PdfAnnotation.FLAGS_LOCKED) == PdfAnnotation.FLAGS_LOCKED)
													locked = true;
												else
													locked = false;
											}
										}
									}

									_innerpic.Controls.Add(CreateComboBoxControl(comboBoxName, AcroFlds.GetListSelection(comboBoxName), AcroFlds.GetListOptionDisplay(comboBoxName),
										AcroFlds.GetListOptionExport(comboBoxName), FldPositions[j].position, enterText, ToolTip, j, locked, FldPositions[j].page, j,
										colorStringDefined, fontdetails, ColorString));
									// Height in points is rounded up, multiplied by _imageDPI,
									// cast to int and integer-divided by 72: a 15.2-point widget
									// at 96 DPI gives 16, 16 * 96 = 1536, and 1536 / 72 = 21
									// pixels after truncation.
									int iCMBMergeFieldHeight = ((int)(Math.Ceiling(FldPositions[j].position.Height) * _imageDPI)) / 72; // DPI Adjustment
									// The control is found by the key comboBoxName followed by j,
									// so it must have been named that way when created; if the key
									// is missing the indexer gives null, Handle throws and the
									// catch reports it.
									SendMessage(_innerpic.Controls[comboBoxName + j.ToString()].Handle, 0x153, -1, iCMBMergeFieldHeight);
								}
							}
						}
					}
				}
			}
			catch (Exception exADD)
			{
				System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exADD.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}
		/// <summary>
		/// Clears every tool-mode flag before the dialog opens, so they stay cleared even when it
		/// is cancelled. Returns true only when frmDeleteField returns OK, after the shared reader
		/// is closed and SaveFieldsAndRedraw has run; any other result returns false.
		/// </summary>
		private bool DeleteFields()
		{
			try
			{
				_sign = false;
				_comments = false;
				_pencil = false;
				_textBox = false;
				_radioButton = false;
				_listBox = false;
				_comboBox = false;
				_checkBox = false;
				// The dialog gets _openPwd through its strOwnerPassword property, plus
				// _secureWithOpenPwd, the tablet flag and the current one-based page.
				DialogResult dlgrslt = new frmDeleteField(this) { Win8TabletPc = _tabletPC, PDFFileName = _pdfFile, strOwnerPassword = _openPwd, SecurewithOpenPwd = _secureWithOpenPwd, PageNumber = hToolcmbNavigation.SelectedIndex + 1 }.ShowDialog();
				if (dlgrslt == System.Windows.Forms.DialogResult.OK)
				{
					if (_reader != null) _reader.Close();
					SaveFieldsAndRedraw();
					// When the signature list is showing it is redrawn, the signature-fields tab
					// is set white and the attachments tab goes back to the control colour.
					if (_signList) { DrawSignaturePanel(); vToolAttachments.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control); vToolSignatureFields.BackColor = System.Drawing.Color.White; } // Previously created Annotation removed
					return true;
				}
				else
					return false;
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + e.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return false;
			}
		}

		/// <summary>
		/// Applies the /Lock dictionary of the named signature field's first widget: /All marks
		/// every form field read-only, /Include only the fields named in /Fields, /Exclude every
		/// field not named there. Each case stamps in append mode, so the change is added as an
		/// incremental update, and the stamped bytes replace _pdfFile. Returns true also when there
		/// is no field, widget, lock, action or field to change; false when the stamper cannot be
		/// created or a step throws.
		/// </summary>
		private bool SetReadOnlyFlags(string signFldName)
		{
			_reader = null; // Reset
			try
			{
				// The open password is turned into bytes with _encoding for PdfReader; without
				// _secureWithOpenPwd the file is opened without one.
				if (_secureWithOpenPwd)
					_reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
				else
					_reader = new PdfReader(_pdfFile);
				if (_reader != null)
				{
					AcroFields.Item fieldItem = _reader.AcroFields.GetFieldItem(signFldName);
					if (fieldItem != null)
					{
						var widget = fieldItem.GetWidget(0);

						if (widget != null)
						{
							// PdfReader.GetPdfObject resolves /Lock when it is an indirect
							// reference, so lockDict is the dictionary itself or null.
							PdfDictionary lockDict = (PdfDictionary)PdfReader.GetPdfObject(widget.Get(PdfName.LOCK));
							if (lockDict != null)
							{
								PdfName Action = (PdfName)lockDict.Get(PdfName.ACTION);
								if (Action != null)
								{
									// PdfName.ToString keeps the leading slash, hence the
									// comparison with "/Include".
									if (Action.ToString() == "/Include")
									{
										PdfArray arr = (PdfArray)lockDict.Get(PdfName.FIELDS);
										if (arr != null && arr.Size > 0)
										{
											_memoryStream = null;
											// _memoryStream is assigned the same buffer as the
											// using variable, so the catch blocks and the later
											// ToArray reach it.
											using (MemoryStream memstream = _memoryStream = new MemoryStream())
											{
												_stamper = null;
												try
												{
													// The true argument opens the stamper in append
													// mode, and '\0' keeps the document's PDF version.
													_stamper = new PdfStamper(_reader, memstream, '\0', true);
												}
												catch (iTextSharp.text.DocumentException)
												{
													System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
													// On stamper failure the buffer and reader are
													// released here, and the finally block below still
													// runs on this return.
													if (_memoryStream != null)
														_memoryStream.Dispose();
													if (_reader != null)
														_reader.Close();
													return false;
												}
												catch (Exception ex)
												{
													System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
													if (_memoryStream != null)
														_memoryStream.Dispose();
													if (_reader != null)
														_reader.Close();
													return false;
												}
												for (int i = 0; i < arr.Size; i++)
												{
													// setfflags ORs FF_READ_ONLY into the field's
													// existing Ff bits; each /Fields entry is used as a
													// full field name, and a name with no matching field
													// changes nothing.
													_stamper.AcroFields.SetFieldProperty(arr[i].ToString(), "setfflags", PdfFormField.FF_READ_ONLY, null);

												}

												if (_stamper != null)
													_stamper.Close();

												// The reader is closed before its source file is
												// overwritten; MemoryStream.ToArray returns the
												// bytes even if the stream has been closed.
												if (_reader != null)
													_reader.Close();

												File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
											}
										}
									}

									// /Action holds a single name, so at most one of the three
									// branches runs; each re-reads and casts it.
									if (((PdfName)lockDict.Get(PdfName.ACTION)).ToString() == "/Exclude")
									{
										PdfArray arr = (PdfArray)lockDict.Get(PdfName.FIELDS);
										if (arr != null && arr.Size > 0 && _reader.AcroFields.Fields.Count > 0)
										{
											_memoryStream = null;
											using (MemoryStream memstream = _memoryStream = new MemoryStream())
											{
												_stamper = null;
												try
												{
													_stamper = new PdfStamper(_reader, memstream, '\0', true);
												}
												catch (iTextSharp.text.DocumentException)
												{
													System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
													if (_memoryStream != null)
														_memoryStream.Dispose();
													if (_reader != null)
														_reader.Close();
													return false;
												}
												catch (Exception ex)
												{
													System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
													if (_memoryStream != null)
														_memoryStream.Dispose();
													if (_reader != null)
														_reader.Close();
													return false;
												}
												// Opposite of include
												bool foundFlag = false;
												// Every field whose full name is absent from /Fields
												// gets the read-only bit, the signature field
												// included unless listed. For example, fields name,
												// date and total with /Fields [(name)] make date and
												// total read-only. Names are compared exactly, case
												// included.
												foreach (KeyValuePair<string, AcroFields.Item> entry in _reader.AcroFields.Fields)
												{
													foundFlag = false;
													for (int i = 0; i < arr.Size; i++)
													{
														if (entry.Key.ToString() == arr[i].ToString())
														{
															foundFlag = true;
															break;
														}
													}
													if (!foundFlag)
													{
														_stamper.AcroFields.SetFieldProperty(entry.Key.ToString(), "setfflags", PdfFormField.FF_READ_ONLY, null);
													} // Read-only

												}

												// Blocks the calling thread, here the UI thread, for
												// five seconds before the stamper is closed.
												Thread.Sleep(5000);

												// Force it write out everything
												if (_stamper != null)
												_stamper.Close();

												if (_reader != null)
													_reader.Close();

												File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
											}
										}
									}
									// /All marks every field read-only, provided the document has
									// at least one.
									if (((PdfName)lockDict.Get(PdfName.ACTION)).ToString() == "/All")
									{
										if (_reader.AcroFields.Fields.Count > 0)
										{
											_memoryStream = null;
											using (MemoryStream memstream = _memoryStream = new MemoryStream())
											{
												_stamper = null;
												try
												{
													_stamper = new PdfStamper(_reader, memstream, '\0', true);
												}
												catch (iTextSharp.text.DocumentException)
												{
													System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
													if (_memoryStream != null)
														_memoryStream.Dispose();
													if (_reader != null)
														_reader.Close();
													return false;
												}
												catch (Exception ex)
												{
													System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
													if (_memoryStream != null)
														_memoryStream.Dispose();
													if (_reader != null)
														_reader.Close();
													return false;
												}
												foreach (KeyValuePair<string, AcroFields.Item> entry in _reader.AcroFields.Fields)
												{
													_stamper.AcroFields.SetFieldProperty(entry.Key.ToString(), "setfflags", PdfFormField.FF_READ_ONLY, null);
												}

												if (_stamper != null)
												_stamper.Close();

												if (_reader != null)
												_reader.Close();
										
												File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
											}
										}
									}
								}
							}
						}
					}
				}
				// Reached when any lookup along the chain found nothing, so a missing field,
				// widget, lock or unknown action still counts as success.
				return true; // Other settings
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + e.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return false;
			}
			finally
			{
				// Runs on every exit, including the early returns, closing the shared stamper and
				// reader whether or not the success path already closed them.
				if (_stamper != null)
					_stamper.Close();

				if (_reader != null)
					_reader.Close();
			}
		}

		/// <summary>
		/// Returns true only when the form has a field with exactly this full name whose type is
		/// radio button; the same name with another type gives false. The reader belongs to the
		/// caller and is not closed here, and errors show the raw message and return false.
		/// </summary>
		private bool CheckRadioGroupExists(string radioFieldName, PdfReader reader)
		{
			try
			{
				AcroFields fields = reader.AcroFields;
				foreach (KeyValuePair<string, AcroFields.Item> entry in fields.Fields)
				{
					if (fields.GetFieldType(entry.Key.ToString()) == AcroFields.FIELD_TYPE_RADIOBUTTON)
					{
						if (radioFieldName == entry.Key.ToString())
						{
							return true;
						}
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "debug", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Resolves the value of the checkbox group whose Tag ends, after its last ';', with
		/// chkBoxName. The first Tag segment of a checked box is remembered, so with several
		/// checked the last in control order wins, and with none "/Off" is returned. Each matched
		/// box gets "Processed" appended to its Name, which SaveAllCheckBoxValues uses to skip
		/// members already handled.
		/// </summary>
		private string ProcessCheckBoxesWithName(PdfStamper stamper, string chkBoxName)
		{
			try
			{
				int j = 0;
				string stMatch = string.Empty;
				for (int i = 0; i < _innerpic.Controls.Count; i++)
				{
					// Controls without a Tag are ignored; a Tag without ';' is compared whole,
					// since LastIndexOf gives -1 and Substring starts at 0.
					if (_innerpic.Controls[i].Tag != null && (_innerpic.Controls[i].Tag.ToString().Substring(_innerpic.Controls[i].Tag.ToString().LastIndexOf(";") + 1) == chkBoxName))
					{
						// Any control tagged with this name must be a CheckBox; another type makes
						// the cast throw and the catch return "/Off".
						CheckBox chk_Box = (CheckBox)_innerpic.Controls[i];
						string[] stTagValue = chk_Box.Tag.ToString().Split(';');
						if (chk_Box.Checked)
						{
							j++;
							stMatch = stTagValue[0];
						}
						chk_Box.Name = chk_Box.Name + "Processed";
					}

				}
				// Example: boxes tagged "/A;...;grp" and "/B;...;grp" with only the second checked
				// give "/B"; with neither checked, "/Off".
				if (j != 0)
					return stMatch;
				else
					return "/Off";
			}
			catch (Exception ex)
			{
				MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return "/Off";
			}
		}

		/// <summary>
		/// Opens a fresh reader on _pdfFile, takes its AcroFields, closes the reader, then looks
		/// for a field whose full name equals fieldName exactly. On an error it shows the message,
		/// closes this form and returns false; the finally block closes the reader again.
		/// </summary>
		private bool CheckFieldExists(string fieldName)
		{
			try
			{
				_reader = null;
				if (_secureWithOpenPwd)
					_reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
				else
					_reader = new PdfReader(_pdfFile);

				AcroFields fields = _reader.AcroFields;
				if (_reader != null) _reader.Close();
				foreach (KeyValuePair<string, AcroFields.Item> entry in fields.Fields)
				{
					if (fieldName == entry.Key.ToString())
					{
						return true;
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				this.Close();
				return false;
			}
			finally
			{
				if (_reader != null)
					_reader.Close();
			}
		}

		/// <summary>
		/// Writes the Text of every TextBox on _innerpic into the field named after the last ';' of
		/// its Tag, through an append-mode stamper, and replaces _pdfFile with the result. With no
		/// controls at all it returns true without opening the file, and _textBoxDirty is cleared
		/// only after the file is written.
		/// </summary>
		private bool SaveAllTextBoxValues()
		{
			try
			{
				if (_innerpic.Controls.Count > 0)
				{
					_reader = null;
					if (_secureWithOpenPwd)
						_reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
					else
						_reader = new PdfReader(_pdfFile);
					_memoryStream = null;
					using (MemoryStream memstream = _memoryStream = new MemoryStream())
					{
						_stamper = null;
						try
						{
							_stamper = new PdfStamper(_reader, memstream, '\0', true);
						}
						catch (iTextSharp.text.DocumentException)
						{
							System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
							// This early return leaves the reader open for the finally block to
							// close.
							return false;
						}
						catch (Exception ex)
						{
							System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
							return false;
						}
						for (int i = 0; i < _innerpic.Controls.Count; i++)
						{
							if (_innerpic.Controls[i] is TextBox)
							{
								TextBox txt_Box = (TextBox)_innerpic.Controls[i];
								// A TextBox with a null Tag throws here; the catch reports it and
								// _pdfFile is left unchanged, as it is only written after the
								// loop.
								string fldName = txt_Box.Tag.ToString().Substring(txt_Box.Tag.ToString().LastIndexOf(";") + 1);
								// SetField on a name with no matching field changes nothing.
								_stamper.AcroFields.SetField(fldName, txt_Box.Text);
							}
						}
						if (_stamper != null)
						{
							Thread.Sleep(500);
							_stamper.Close();
						}

						if (_reader != null)
							_reader.Close();

						File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
						_textBoxDirty = false;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return false;
			}
			finally
			{
				if (_stamper != null)
					_stamper.Close();

				if (_reader != null)
					_reader.Close();
			}
		}

		/// <summary>
		/// Marks the document as having unsaved changes and enables both the toolbar and menu Save
		/// commands; nothing in this method disables them again.
		/// </summary>
		private void SetDirtyFlag()
		{
			this._dirty = true;
			this.hToolSave.Enabled = true;
			this.mnuFileSave.Enabled = true;
		}

		/// <summary>
		/// The first unmarked CheckBox of each group supplies the group name,
		/// ProcessCheckBoxesWithName resolves the value and marks every member, and the value minus
		/// its first character is set, so "/Yes" is stored as "Yes" and an unchecked group as
		/// "Off". A second pass empties the Name of every marked box, so they no longer end with
		/// "Processed" and the next save handles them again. The stamper, file write and
		/// _chkBoxDirty reset follow SaveAllTextBoxValues.
		/// </summary>
		private bool SaveAllCheckBoxValues()
		{
			try
			{
				if (_innerpic.Controls.Count > 0)
				{
					_reader = null;
					if (_secureWithOpenPwd)
						_reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
					else
						_reader = new PdfReader(_pdfFile);
					_memoryStream = null;
					using (MemoryStream memstream = _memoryStream = new MemoryStream())
					{
						_stamper = null;
						try
						{
							_stamper = new PdfStamper(_reader, memstream, '\0', true);
						}
						catch (iTextSharp.text.DocumentException)
						{
							System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
							return false;
						}
						catch (Exception ex)
						{
							System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
							return false;
						}
						for (int i = 0; i < _innerpic.Controls.Count; i++)
						{
							if (_innerpic.Controls[i] is CheckBox)
							{
								CheckBox chk_Box = (CheckBox)_innerpic.Controls[i];

								string[] stTagValue = chk_Box.Tag.ToString().Split(';'); // Get the (export)group name					
								if (chk_Box.Name.EndsWith("Processed"))
									continue;
								// Tag index 8 is taken as the group name while
								// ProcessCheckBoxesWithName matches on the text after the last
								// ';'; the two agree when the Tag has exactly nine segments, and
								// fewer than nine throws.
								string fldName = stTagValue[8]; // group name
								string chkValue = ProcessCheckBoxesWithName(_stamper, fldName);

								// A checked box whose first Tag segment is empty would make
								// Substring(1) throw, ending the save through the catch before the
								// file is written.
								_stamper.AcroFields.SetField(fldName, chkValue.Substring(1));
							}
						}

						for (int i = 0; i < _innerpic.Controls.Count; i++)
						{
							if (_innerpic.Controls[i] is CheckBox)
							{
								CheckBox chk_Box = (CheckBox)_innerpic.Controls[i];
								if (chk_Box.Name.EndsWith("Processed"))
									chk_Box.Name = string.Empty;
							}
						}

						if (_stamper != null)
						{
							Thread.Sleep(500);
							_stamper.Close();
						}

						if (_reader != null)
							_reader.Close(); // To re-read the new fields

						File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
						_chkBoxDirty = false;
					} // memstream
				}
				return true;
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return false;
			}
			finally
			{
				if (_stamper != null)
					_stamper.Close();

				if (_reader != null)
					_reader.Close();
			}
		}
		#endregion Methods 
	}
}
