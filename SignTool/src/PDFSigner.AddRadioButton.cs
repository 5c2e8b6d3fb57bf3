/*
 * Adds one radio button to the page chosen in the navigation box of the loaded PDF, and saves the
 * result back over the same file. The PDF is read into a PdfReader and stamped into an in-memory
 * stream. After the stamper and the reader are closed, the bytes are written to _pdfFile. A new
 * button either starts a new radio group or joins an existing field of the same name; in that case
 * the parent, Kids, option list and on/off states are rewritten by hand. The reader, stamper and
 * memory stream are fields that the method sets and closes itself.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;
using Microsoft.Win32;
using SigUtil;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;

namespace SignTool
{
	public partial class PDFSigner : System.Windows.Forms.Form
	{
		/// <summary>
		/// Receives the stamped PDF. It is disposed when the using block below ends, so after the
		/// call this field refers to a disposed stream.
		/// </summary>
		private System.IO.MemoryStream _memoryStream;

		/// <summary>
		/// Positions are in page units with y measured from the top, and x1/y1 and x2/y2 are
		/// opposite corners. Only a list with exactly one entry is processed; any other count
		/// writes nothing and still returns true. The entry's own state decides which button is on,
		/// while _checkState decides whether the group default and value are set.
		/// </summary>
		private bool AddRadioButtonToPDF(float _x1Pos, float _y1Pos, float _x2Pos, float _y2Pos,List<string> RadioBtnList,bool _checkState,bool locked)
		{
			float x1 = _x1Pos;
			float y1 = _y1Pos;
			float x2 = _x2Pos;
			float y2 = _y2Pos;
			List<string> radioList = RadioBtnList;

			try
			{
				if (radioList.Count > 0 && radioList.Count == 1)
				{
					// The entry holds the name, tooltip, export value and checked state in that
					// order, joined by _endSeperator, e.g. "G1", "Tip", "A", "True". With fewer
					// than four parts this throws, and the method returns false.
					string[] splitResult = radioList[0].Split(new String[] { _endSeperator }, StringSplitOptions.None);
					string FieldName = splitResult[0].ToString();
					string Tooltip = splitResult[1].ToString();
					string Value = splitResult[2].ToString();
					string stCheckState = splitResult[3].ToString();
					bool blnCheckState = false;
					// Only the exact text "True" turns the button on; "true" or "1" leave it off.
					if (stCheckState == "True")
						blnCheckState = true;
					else
						blnCheckState = false;

					_reader = null;

					if (_secureWithOpenPwd)
					{
						_reader = new iTextSharp.text.pdf.PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
					}
					else
					{
						_reader = new iTextSharp.text.pdf.PdfReader(_pdfFile);
					}

					// The selected navigation item must be a page number; a non-numeric item makes
					// Parse throw.
					string pageNumber = hToolcmbNavigation.SelectedItem.ToString();
					iTextSharp.text.Rectangle pageSize = _reader.GetPageSizeWithRotation(Int32.Parse(pageNumber));
					int pageRotation = _reader.GetPageRotation(Int32.Parse(pageNumber));

					float pdfHeight = pageSize.Top - pageSize.Bottom;

					// Flips y into PDF's bottom-up space using the rotated page height. On a page
					// 792 high, y1=100 and y2=120 give a rectangle from 672 to 692.
					iTextSharp.text.Rectangle rectValue = new iTextSharp.text.Rectangle(x1, pdfHeight - y2, x2, pdfHeight - y1);

					_memoryStream = null;
					using (_memoryStream = new System.IO.MemoryStream())
					{
						_stamper = null;
						try
						{
							_stamper = new iTextSharp.text.pdf.PdfStamper(_reader, _memoryStream);

						}
						catch (iTextSharp.text.DocumentException dex)
						{
							MessageBox.Show("ixsaLia Signer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return false;

						}
						catch (System.Exception exc)
						{
							MessageBox.Show("ixsaLia Signer is unable to complete this operation. The problem is " + exc.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return false;
						}

						iTextSharp.text.pdf.RadioCheckField radioField = null;
						string _value = string.Empty;
						// An empty export value falls back to "Yes", which then also serves as the
						// on-state name and the group value.
						if ((Value != string.Empty))
						{
							_value = Value;
						}
						else
						{
							_value = "Yes";
						}
						radioField = new iTextSharp.text.pdf.RadioCheckField(_stamper.Writer, rectValue, FieldName, _value);  //First enter very unique value for the field

						radioField.CheckType = RadioCheckField.TYPE_CIRCLE;

						radioField.BackgroundColor = iTextSharp.text.pdf.GrayColor.GRAYWHITE;
						radioField.BorderColor = iTextSharp.text.pdf.GrayColor.GRAYBLACK;
						if (locked)
						{
							// The widget's flags below give a locked button the print flag as
							// well.
							radioField.Visibility = iTextSharp.text.pdf.PdfAnnotation.FLAGS_LOCKED;
						}
						else
						{
							radioField.Visibility = iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT;
						}

						//Check this check box -- adding widget to another filed (i.e off state), so we also need to update to off state. Check the values again
						if (blnCheckState)
						{
							radioField.Checked = true;
						}
						else
						{
							radioField.Checked = false;
						}

						// The widget's flags are set apart from Visibility. Its MK rotation
						// follows the page rotation.
						PdfFormField radioWidget = radioField.RadioField;
						if (locked)
						{
							radioWidget.Flags = iTextSharp.text.pdf.PdfAnnotation.FLAGS_LOCKED | iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT;
						}
						else
						{
							radioWidget.Flags = iTextSharp.text.pdf.PdfAnnotation.FLAGS_PRINT;
						}
						radioWidget.MKRotation = pageRotation;

						// When a field named FieldName is found, the new widget joins it instead
						// of forming a new group. Its flags, values and type are read from the
						// first merged item of that field.
						if (CheckRadioGroupExists(FieldName, _reader))
						{
							// General Section
							AcroFields af = _stamper.AcroFields;
							AcroFields.Item item = af.GetFieldItem(FieldName);
							PdfDictionary merged = item.GetMerged(0);// Get field values to fill in the new dictionary

							PdfNumber fieldFlags = merged.GetAsNumber(PdfName.FF);
							PdfObject DV1 = merged.Get(PdfName.DV);//Default Value
							PdfObject V1 = merged.Get(PdfName.V); //Value
							PdfObject fieldType = merged.Get(PdfName.FT);

							// The ToolTip is in the parent. So if the Tooltip was specified in Button Properties, need to set in parent now
							if (Tooltip != string.Empty)
							{
								PdfDictionary parentField = merged.GetAsDict(PdfName.PARENT);
								if (parentField != null)
								{
									parentField.Put(PdfName.TU, new iTextSharp.text.pdf.PdfString(Tooltip, PdfObject.TEXT_UNICODE)); //PdfName.TU
								}
							}

							//Removing values individually		
							PdfArray kids1 = merged.GetAsArray(PdfName.KIDS);
							//Reseting values
							if (kids1 != null)
							{
								// Turning on the new button sets every existing kid that has an
								// appearance state to Off, so only the new one shows as selected.
								if (blnCheckState)
								{
									for (int i = 0; i < kids1.Size; i++)
									{
										PdfDictionary kidWidget = kids1.GetAsDict(i);

										if (kidWidget != null)
										{
											// the "normal" state
											PdfObject n1 = kidWidget.Get(PdfName.AS);
											if (n1 != null)
											{
												kidWidget.Put(PdfName.AS, new PdfName("Off"));
											}
										}
									}
								}

								//Parent
								PdfDictionary parent = merged.GetAsDict(PdfName.PARENT);
								if (parent != null)
								{

									PdfArray opt = parent.GetAsArray(PdfName.OPT);
									if (opt != null)
									{
										//We have to refresh values here as well!
										int optsize = opt.Size;

										// With an option list, states are named by index. If Opt
										// held 2 entries, the new value is appended as entry 2 and
										// the widget's normal appearance is renamed "2"; when
										// checked, "2" also becomes DV, V and AS.
										opt.Add(new PdfString(_value, iTextSharp.text.pdf.PdfObject.TEXT_UNICODE));

										PdfDictionary normal = radioWidget.GetAsDict(PdfName.AP);
										if (normal != null)
										{
											PdfDictionary n = normal.GetAsDict(PdfName.N);
											// Only the first key is handled; the loop stops after
											// one pass whether or not it renamed anything.
											foreach (PdfName key in n.Keys)
											{
												PdfObject stream = n.Get(key);
												if (stream == null)
												{
													break;
												}
												else
												{
													n.Remove(key);
													n.Put(new PdfName(optsize.ToString()), stream);
													break;
												}
											}
										}


										if (blnCheckState)
										{
											parent.Put(PdfName.DV, new PdfName(optsize.ToString()));
											parent.Put(PdfName.V, new PdfName(optsize.ToString()));
											radioWidget.Put(PdfName.AS, new PdfName(optsize.ToString()));
										}
									}
									else
									{
										// Without Opt, the state name is the export value itself.
										if (blnCheckState)
										{
											parent.Put(PdfName.DV, new PdfName(_value));
											parent.Put(PdfName.V, new PdfName(_value));
										}
									}
								}

								kids1.Add(radioWidget.IndirectReference);

								PdfDictionary firstDict = kids1.GetAsDict(0);
								// The new widget takes the same Parent as the first existing kid,
								// which makes it part of that field.
								radioWidget.Put(PdfName.PARENT, firstDict.Get(PdfName.PARENT));								
								_stamper.AddAnnotation(radioWidget, Int32.Parse(pageNumber));

								// AddAnnotation appends a form widget whose parent was not set
								// through the API to the end of the document's Fields array.
								// Dropping that last entry keeps the widget listed only under
								// Kids.
								PdfDictionary catalog1 = _reader.Catalog;
								PdfDictionary acroForm1 = (PdfDictionary)PdfReader.GetPdfObject(catalog1.Get(PdfName.ACROFORM), catalog1); //Originally there is indirect object added, removing it
								PdfArray formFields1 = acroForm1.GetAsArray(PdfName.FIELDS);
								formFields1.Remove(formFields1.Size - 1);//Remove last indirect object
							}
							else
							{
								//Adding the parent field
								PdfAnnotation parentField = new PdfAnnotation(_stamper.Writer, rectValue);
								// Here the existing field is a single widget with its field keys
								// merged in. A new parent dictionary is built from its name,
								// flags, type and values, and both widgets become its kids.
								parentField.Put(PdfName.T, new iTextSharp.text.pdf.PdfString(FieldName, iTextSharp.text.pdf.PdfObject.TEXT_UNICODE));
								parentField.Put(PdfName.TU, new iTextSharp.text.pdf.PdfString(Tooltip, iTextSharp.text.pdf.PdfObject.TEXT_UNICODE));

								// In this branch the _checkState parameter, not the entry's state,
								// decides whether the new value becomes DV and V; otherwise the
								// old field's values are copied.
								if (_checkState)
								{
									parentField.Put(PdfName.DV, new PdfName(_value));
									parentField.Put(PdfName.V, new PdfName(_value));
								}
								else
								{
									if (DV1 != null)
									{
										parentField.Put(PdfName.DV, DV1);
									}
									if (V1 != null)
									{
										parentField.Put(PdfName.V, V1);
									}
								}

								parentField.Put(PdfName.FF, fieldFlags);
								parentField.Put(PdfName.FT, fieldType);
								parentField.Remove(PdfName.RECT);

								PdfArray kids = new PdfArray();
								// The original widget is listed first, then the new one.
								kids.Add(item.GetWidgetRef(0));
								kids.Add(radioWidget.IndirectReference);
								parentField.Put(PdfName.KIDS, kids);

								// TU was already set from Tooltip. When Tooltip is empty, it is
								// replaced by the old widget's own tooltip, if it has one.
								PdfDictionary firstKid = item.GetValue(0);
								// If tooltip is not redefined
								if (Tooltip != string.Empty)
								{
									parentField.Put(PdfName.TU, new iTextSharp.text.pdf.PdfString(Tooltip, iTextSharp.text.pdf.PdfObject.TEXT_UNICODE));
								}
								else
								{
									// Get the tool tip of the First kid and Write
									PdfString kidToolTip = firstKid.GetAsString(PdfName.TU);
									if (kidToolTip != null)
										parentField.Put(PdfName.TU, kidToolTip);
								}

								//Remove uneccessary and reset to default value
								PdfObject state = firstKid.GetAsString(PdfName.AS);
								// The old widget loses its field-level keys, so the name, type,
								// flags and values live only in the new parent. It is switched Off
								// when the new button is on.
								if (blnCheckState)
								{
									firstKid.Put(PdfName.AS, new PdfName("Off"));
								}
								firstKid.Remove(PdfName.V);
								firstKid.Remove(PdfName.DV);
								firstKid.Remove(PdfName.FF);
								firstKid.Remove(PdfName.T);
								firstKid.Remove(PdfName.TU);
								firstKid.Remove(PdfName.FT);

								firstKid.Put(PdfName.PARENT, parentField.IndirectReference);
								radioWidget.Put(PdfName.PARENT, parentField.IndirectReference);

								// The parent is added last, so it becomes the final entry of the
								// page's Annots array, which the lines below remove. It stays a
								// field but is not a page annotation.
								_stamper.AddAnnotation(radioWidget, Int32.Parse(pageNumber));
								_stamper.AddAnnotation(parentField, Int32.Parse(pageNumber));

								// Remove the field layout from the page annotations
								PdfDictionary pdfPageDict = _reader.GetPageN(Int32.Parse(pageNumber));//Getting page dictionary back
								PdfArray annotsArray = pdfPageDict.GetAsArray(PdfName.ANNOTS); 									
								annotsArray.Remove(annotsArray.Size - 1);
							}
						}
						else
						{
							// GetRadioGroup(true, false) makes a group whose selected button
							// cannot be clicked off, and whose buttons with equal values do not
							// switch together. Adding the group to the page also places its single
							// kid.
							PdfFormField radiogroup = radioField.GetRadioGroup(true, false);
							radiogroup.AddKid(radioWidget);

							if (Tooltip != string.Empty)
								radiogroup.UserName = Tooltip;

							if (_checkState)
							{
								radiogroup.DefaultValueAsName = _value; //Carefull this should be a name. not a value
							}

							_stamper.AddAnnotation(radiogroup, Int32.Parse(pageNumber));							
						}

						// Closing the stamper writes the finished PDF into _memoryStream, so it
						// has to happen before ToArray below.
						if ((_stamper != null))
						{
							System.Threading.Thread.Sleep(500);
							_stamper.Close();
						}

						if ((_reader != null))
						{
							_reader.Close();
						}

						if (File.Exists(_pdfFile))
						{
							GC.Collect();
							GC.WaitForPendingFinalizers();
						}

						// The original file is replaced in full by the stamped bytes. If this
						// write throws, the method returns false.
						File.WriteAllBytes(_pdfFile, _memoryStream.ToArray());
					}
				}
				return true;
			}
			catch
			{
				// Any exception outside stamper creation ends here with false and no message,
				// including the parse and index errors above.
				return false;
			}
			finally
			{
				// The reader is released on every exit, also after a failed stamper creation or
				// a failed step; a second Close of a closed reader does nothing.
				if ((_reader != null))
				{
					_reader.Close();
				}
			}
		}
	}
}
