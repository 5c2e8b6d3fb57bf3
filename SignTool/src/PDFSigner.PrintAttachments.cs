/*
 * Handles the form's mouse, drawing, printing and attachment work on the PDF stored at _pdfFile.
 * Mouse positions on the rendered page image are converted to PDF points to show a hand cursor
 * over signature fields. The drag-to-create flow begins in StartRectForControls and finishes in
 * one End*Drawing method, which checks the size, inserts the field and redraws. Printing runs
 * printDocument, which sets up _printDocument and the rasterizer, then ShowPrintDialog, which
 * picks the page range and prints. Most PDF access goes through the shared _reader and _stamper
 * fields, opened with _openPwd when _secureWithOpenPwd is set and closed again in finally blocks.
 */
namespace SignTool
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Drawing.Imaging;
    using ceTe.DynamicPDF.Rasterizer;
    using System.Drawing.Printing;

    using iTextSharp.text.xml.xmp;
    using iTextSharp.text.pdf;
    using iTextSharp.text;
    using iTextSharp.text.pdf.collection;
    using System.Security.Cryptography.X509Certificates;
    using iTextSharp.text.pdf.security;
    using INTERSIGNLib;

    public partial class PDFSigner : Form
    {
        /// <summary>
        /// Sets the picture box cursor for a mouse position given in image pixels. The cursor
        /// starts as the default arrow and becomes a hand only when the point lies inside a
        /// signature field's rectangle on the page shown in the navigation combo.
        /// </summary>
        void ConvertMousePointer(int iX, int iY)
        {
            try
            {
                _innerpic.Cursor = Cursors.Default;
                // Converts pixels to PDF points, which are 72 per inch. For example, at an
                // _imageDPI of 144, iX = 288 gives X = 288 * 72 / 144 = 144 points.
                float X = iX * 72 / _imageDPI; ;
                float Y = iY * 72 / _imageDPI;

                // The page height in points is needed because PDF coordinates start at the
                // bottom-left, while image coordinates start at the top-left. For example, at an
                // image height of 1584 px and 144 DPI, DocHeight is 792, so a click at Y = 144
                // points sits at 792 - 144 = 648 from the bottom.
                float DocHeight = (_innerpic.Height) * 72 / _imageDPI;
                // The PDF is reopened from disk on every call, so the field positions always match
                // the file as last saved.
                _reader = null;
                if (_secureWithOpenPwd)
                {
                    _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    _reader = new PdfReader(_pdfFile);
                }
               
                    // Blank, unsigned signature fields count only when the document is not the
                    // signed version.
                    if (!_signedVersion)
                    {
                        IList<String> sigNames = _reader.AcroFields.GetBlankSignatureNames();

                      

                        for (int i = 0; i < sigNames.Count; ++i)
                        {
                            iTextSharp.text.pdf.FieldPositionList fps = _reader.AcroFields.GetFieldPositions(sigNames[i].ToString());
                            // The combo's SelectedIndex is zero-based, while iText page numbers
                            // start at 1, hence the + 1. Only the first widget position of each
                            // field is tested, and all four edges are inclusive.
                            if (fps.Count > 0 && this.hToolcmbNavigation.SelectedIndex + 1 == fps[0].page
                               && X <= fps[0].position.Right && X >= fps[0].position.Left
                               && DocHeight - Y <= fps[0].position.Top && DocHeight - Y >= fps[0].position.Bottom)
                            {
                                // A blank field marked read-only keeps the default cursor, so it
                                // is not offered for signing.
                                if (!SignFieldReadOnly(_reader, sigNames[i].ToString()))
                                {
                                    _innerpic.Cursor = Cursors.Hand;
                                }
                            }
                        }
                    }
                    // Already-signed fields get the hand cursor whenever the point is inside them,
                    // with no read-only check and no dependence on _signedVersion.
                    IList<String> names = _reader.AcroFields.GetSignatureNames();
                    for (int i = 0; i < names.Count; ++i)
                    {
                        iTextSharp.text.pdf.FieldPositionList fps = _reader.AcroFields.GetFieldPositions(names[i].ToString());
                        if (fps.Count > 0 && this.hToolcmbNavigation.SelectedIndex + 1 == fps[0].page
                           && X <= fps[0].position.Right && X >= fps[0].position.Left
                           && DocHeight - Y <= fps[0].position.Top && DocHeight - Y >= fps[0].position.Bottom)
                        {
                           
                                _innerpic.Cursor = Cursors.Hand;
                          
                        }
                    }
              

                // Closes the reader on the normal path. The finally block below also runs on the
                // error path.
                if (_reader != null)
                    _reader.Close();
            }

            catch (Exception ex)
            {
                // Any failure, such as a wrong password or an unreadable file, is shown to the
                // user instead of being thrown back to the mouse event.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        /// Writes all form fields back to the PDF, re-renders the page and restores the scroll
        /// position the user had before the redraw.
        /// </summary>
        void SaveFieldsAndRedraw()
        {
            bool bResult = SaveAllFormFields();
            // The dirty flag is set only when the save reports success.
            if (bResult == true)
                SetDirtyFlag();

            // WinForms returns AutoScrollPosition as negative offsets but expects positive values
            // when it is set. For example, a view scrolled 300 px down reads (0, -300) and is
            // restored with (0, 300).
            Point p = _splitter1.Panel2.AutoScrollPosition;
            DrawImage();
            this._splitter1.Panel2.AutoScrollPosition = new Point(Math.Abs(p.X), Math.Abs(p.Y));
        }
        /// <summary>
        /// Begins a drag rectangle at the mouse-down point and makes the active field-creation mode
        /// exclusive.
        /// </summary>
        void StartRectForControls(int iX, int iY)
        {
            _innerpic.Cursor = Cursors.Cross;
            // The rectangle starts with zero width and height at the press point and grows as the
            // mouse moves.
            _mouseRect = new System.Drawing.Rectangle(iX, iY, 0, 0);
            // The blocks run in a fixed order: sign, text box, check box, radio button, list box,
            // then combo box. The first flag found true clears all later ones, so it wins. For
            // example, if _sign and _checkBox are both true, this block clears _checkBox and no
            // later block runs. The pencil flag is cleared only if one of these modes is set.
            if (_sign ==true)
            {
                _pencil = false;
                _textBox = false;
                _checkBox = false;
                _radioButton = false;
                _listBox = false;
                _comboBox = false;

            }

            if (_textBox == true)
            {
                _pencil = false;
                _sign = false;
                _checkBox = false;
                _radioButton = false;
                _listBox = false;
                _comboBox = false;
            }

            if (_checkBox == true)
            {
                _pencil = false;
                _sign = false;
                _textBox = false;
                _radioButton = false;
                _listBox = false;
                _comboBox = false;
            }

            if (_radioButton == true)
            {
                _pencil = false;
                _sign = false;
                _textBox = false;
                _checkBox = false;
                _listBox = false;
                _comboBox = false;
            }

            if (_listBox == true)
            {
                _pencil = false;
                _sign = false;
                _textBox = false;
                _checkBox = false;
                _radioButton = false;
                _comboBox = false;
            }
            if (_comboBox == true)
            {
                _pencil = false;
                _sign = false;
                _textBox = false;
                _checkBox = false;
                _radioButton = false;
                _listBox = false;
            }

        }

        /// <summary>
        /// Finishes a text box drag. The field is rejected if it is smaller than 10 units in width
        /// or height. Otherwise it is inserted, the creation mode is reset, and the fields are
        /// saved and redrawn.
        /// </summary>
        void EndTextBoxDrawing()
        {
            try
            {
                // The width and height are simple differences. A drag that ends left of or above
                // its start gives a negative value, which also fails this test.
                if (_x2Pos - _x1Pos < 10 || _y2Pos - _y1Pos < 10)
                {
                    MessageBox.Show("You are trying to create a text box that is too small. Please create a larger text box.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _innerpic.Cursor = Cursors.Default;
                    // Removing the handler before adding it again leaves a single subscription, so
                    // the paint handler does not pile up across repeated attempts. The refresh
                    // then repaints without the rejected rectangle.
                    _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Refresh();
                    _textBox = false;
                    return;
                }

                // The delete/view field state is updated and the document is marked dirty only
                // when the insert reports success.
                bool bResult = InsertTextBox();
                if (bResult)
                {
                    ViewDeleteField();
                    SetDirtyFlag();
                }

                // The mode flags are reset and the save-and-redraw runs whether or not the insert
                // succeeded, so the tool always returns to normal pointer mode.
                this.Invalidate();
                _innerpic.Cursor = Cursors.Default;
                _textBox = false;
                _pencil = false;
                SaveFieldsAndRedraw();
            }
            catch (Exception e)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + e.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Finishes a radio button drag in the same way as a text box. The smaller minimum of 5
        /// units in each direction applies here because these fields are usually small squares.
        /// </summary>
        void EndRadioButtonDrawing()
        {
            try
            {
                // A drag of 4 by 20, for example, is rejected here because its width is below 5.
                if (_x2Pos - _x1Pos < 5 || _y2Pos - _y1Pos < 5)
                {
                    MessageBox.Show("You are trying to create a radio button that is too small. Please create a larger radio button.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _innerpic.Cursor = Cursors.Default;
                    _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Refresh();
                    _radioButton = false;
                    return;
                }


                bool bResult = InsertRadioButton(String.Empty, false, false, String.Empty);
                if (bResult)
                {
                    ViewDeleteField();
                    SetDirtyFlag();
                }
                this.Invalidate();
                _innerpic.Cursor = Cursors.Default;
                _radioButton = false;
                _pencil = false;
                SaveFieldsAndRedraw();

            }

            catch (Exception e)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + e.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Finishes a check box drag with the same 5-unit minimum as radio buttons. Unlike the text
        /// box version, its finally block also closes any open _stamper and _reader.
        /// </summary>
        void EndCheckBoxDrawing()
        {
            try
            {
                if (_x2Pos - _x1Pos < 5 || _y2Pos - _y1Pos < 5)
                {
                    MessageBox.Show("You are trying to create a check box that is too small. Please create a larger check box.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _innerpic.Cursor = Cursors.Default;
                    _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Refresh();
                    _checkBox = false;
                    return;
                }
                bool bResult = InsertCheckBox(String.Empty, false, false, String.Empty);
                if (bResult)
                {
                    ViewDeleteField();
                    SetDirtyFlag();
                }
                this.Invalidate();
                _innerpic.Cursor = Cursors.Default;
                _pencil = false;
                // Repaints the picture box immediately, before the save and redraw that follow.
                _innerpic.Refresh();
                _checkBox = false;
                 _pencil = false;
                SaveFieldsAndRedraw();
            }
            catch (Exception e)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + e.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        /// Finishes a list box drag with the same 10-unit minimum as text boxes.
        /// </summary>
        void EndListBoxDrawing()
        {
            try
            {
                if (_x2Pos - _x1Pos < 10 || _y2Pos - _y1Pos < 10)
                {
                    MessageBox.Show("You are trying to create a list box that is too small. Please create a larger list box.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _innerpic.Cursor = Cursors.Default;
                    _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Refresh();
                    _listBox = false;
                    return;
                }

                bool bResult = InsertListBox();
                if (bResult)
                {
                    ViewDeleteField();
                    SetDirtyFlag();
                }
                this.Invalidate();
                _innerpic.Cursor = Cursors.Default;
                _listBox = false;
                _pencil = false;
                SaveFieldsAndRedraw();
            }
            catch (Exception e)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + e.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Finishes a combo box drag. It checks for a minimum of 10 and a maximum height of 150
        /// before inserting.
        /// </summary>
        void EndComboBoxDrawing()
        {
            try
            {
                if (_x2Pos - _x1Pos < 10 || _y2Pos - _y1Pos < 10)
                {
                    MessageBox.Show("You are trying to create a combo box that is too small. Please create a larger combo box.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _innerpic.Cursor = Cursors.Default;
                    _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Refresh();
                    _comboBox = false;
                    return;
                }

                // The maximum height is checked only after the minimum size has passed. For
                // example, a 40 by 160 drag passes the first check and is rejected here.
                if (_y2Pos - _y1Pos > 150)
                {
                    MessageBox.Show("Height of the Combo Box should not be greater than 150 Pixels. Please create a smaller Combo Box.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _innerpic.Cursor = Cursors.Default;
                    _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                    _innerpic.Refresh();
                    _comboBox = false;
                    return;
                }

                bool bResult = InsertComboBox();
                if (bResult)
                {
                    ViewDeleteField();
                    SetDirtyFlag();
                }
                this.Invalidate();
                _innerpic.Cursor = Cursors.Default;
                _comboBox = false;
                _pencil = false;
                SaveFieldsAndRedraw();
            }
            catch (Exception e)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + e.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Shows the print dialog for the already configured _printDocument, turns the user's
        /// choice into a zero-based start page and an exclusive end page, and prints. printDocument
        /// must set up _printDocument first.
        /// </summary>
        void ShowPrintDialog(System.Object sender, System.EventArgs e)
        {

            // A new dialog is created on each call, while the settings live on _printDocument, so
            // FromPage and ToPage carry over between prints.
            _printDialog = new PrintDialog();
            try
            {
                
                // The dialog opens with the current page preselected. Mono's dialog has no
                // current page choice and refuses the value, so there it opens with all pages.
                if (Type.GetType("Mono.Runtime") == null)
                    _printDocument.PrinterSettings.PrintRange = PrintRange.CurrentPage;
              
                // Enables network printers, page-range entry, the current-page choice and the
                // extended dialog style.
                _printDialog.ShowNetwork = true;
                _printDialog.Document = _printDocument;
                _printDialog.AllowSomePages = true;
                _printDialog.AllowCurrentPage = true;
                _printDialog.UseEXDialog = true;

                // Nothing is printed unless the user confirms. Cancel leaves the range fields
                // unchanged.
                if (_printDialog.ShowDialog() == DialogResult.OK)
                {
                 
                    // With all pages chosen, FromPage and ToPage keep the 1 and page-count values
                    // set in printDocument. For example, a 5-page file gives a start of 0 and an
                    // end of 5.
                    if (_printDialog.PrinterSettings.PrintRange == PrintRange.AllPages)
                    {
                       
                        _printStartPage = _printDialog.PrinterSettings.FromPage - 1;
                        _printEndPage = _printDialog.PrinterSettings.ToPage;
                    }
                    // The current page depends on where the user is looking: the preview control
                    // when previewing, otherwise the navigation combo.
                    if (_printDialog.PrinterSettings.PrintRange == PrintRange.CurrentPage)
                    {
                        if (_preview)
                        {
                            // The preview control's StartPage is used as a zero-based index, so
                            // the end is that index plus 1, which prints a single page.
                            _printStartPage = _previewDialog.PrintPreviewControl.StartPage;
                            _printEndPage = _previewDialog.PrintPreviewControl.StartPage + 1;
                        }
                        else
                        {
                           
                            // The combo text is the one-based page number. For example, "3" gives
                            // a start of 2 and an end of 3. Non-numeric text throws a
                            // FormatException, which the catch below reports as a print error.
                            _printStartPage = Convert.ToInt32(hToolcmbNavigation.Text) - 1;
                            _printEndPage = Convert.ToInt32(hToolcmbNavigation.Text);
                        }                       
                    }

                    // For a custom range, FromPage 2 and ToPage 4 give a start of 1 and an end of
                    // 4, which covers pages 2, 3 and 4.
                    if (_printDialog.PrinterSettings.PrintRange == PrintRange.SomePages)
                    {
                        _printStartPage = _printDialog.PrinterSettings.FromPage - 1;
                        _printEndPage = _printDialog.PrinterSettings.ToPage;
                    }
                    // Print runs synchronously and raises the PrintPage events before it returns.
                    // Resetting the range afterward makes sure no range is left over for the next
                    // job.
                    _printDocument.Print();
                    _printStartPage = 0;
                    _printEndPage = 0;

                }
            } catch (Exception ex)
            {
                // Printer and range errors end up here and are reported with a shorter message
                // than the other handlers use.
                MessageBox.Show("Print Error: "+ ex.Message);
            }
        }


        /// <summary>
        /// Prepares a print job and then hands over to ShowPrintDialog. It saves pending field
        /// edits, counts the pages, loads the PDF into a DynamicPDF InputPdf and PdfRasterizer, and
        /// builds a zero-margin PrintDocument limited to the document's pages.
        /// </summary>
        void printDocument()
        {
            try
            {
                // Unsaved edits are written first, so the printed file includes the current field
                // values.
                if (_dirty)
                    SaveAllFormFields();
                _reader = null;
                if (_secureWithOpenPwd)
                {
                    _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    _reader = new PdfReader(_pdfFile);
                }
                // The page count sets the default print range and the dialog's page limits below.
                int _totalpages = _reader.NumberOfPages;
                if (_reader != null)
                    _reader.Close();
                // The InputPdf gets the raw file bytes, together with the open password when the
                // file is protected, because the rasterizer cannot open it without that password.
                if (_secureWithOpenPwd)
                {
                    using (FileStream fs = new FileStream(_pdfFile, FileMode.Open, FileAccess.Read))
                    {

                        byte[] pdfData = System.IO.File.ReadAllBytes(_pdfFile);
                        fs.Read(pdfData, 0, Convert.ToInt32(fs.Length));
                        fs.Close();

                        _openedPDF = new InputPdf(pdfData, _openPwd);

                    }
                }
                else
                {
                    using (FileStream fs = new FileStream(_pdfFile, FileMode.Open, FileAccess.Read))
                    {

                        byte[] pdfData = System.IO.File.ReadAllBytes(_pdfFile);
                        fs.Read(pdfData, 0, Convert.ToInt32(fs.Length));
                        fs.Close();

                        _openedPDF = new InputPdf(pdfData);


                    }
                }
               
               

                // The rasterizer is kept in a field so it is available while the print job runs,
                // and it is disposed only after printing is finished.
                _rasterizer = new PdfRasterizer(_openedPDF);

                // The default range covers the whole document, from index 0 to the page count.
                _printStartPage = 0;
                _printEndPage = _totalpages;

                _printDocument = new PrintDocument();
                // Zero margins, together with OriginAtMargins, put the drawing origin at the
                // physical page corner.
                _printDocument.DefaultPageSettings.Margins.Left = 0;
                _printDocument.DefaultPageSettings.Margins.Top = 0;
                _printDocument.DefaultPageSettings.Margins.Right = 0;
                _printDocument.DefaultPageSettings.Margins.Bottom = 0;
                _printDocument.OriginAtMargins = true;
                // These limits keep the dialog's page-range entry between 1 and the last page.
                _printDocument.PrinterSettings.FromPage = 1;
                _printDocument.PrinterSettings.ToPage = _reader.NumberOfPages;
                _printDocument.PrinterSettings.MinimumPage = 1;
                _printDocument.PrinterSettings.MaximumPage = _reader.NumberOfPages;

                // Subscribes PrintDocument_OnPrintPage to the new document's PrintPage event.
                _printDocument.PrintPage += new PrintPageEventHandler(this.PrintDocument_OnPrintPage);
                
                // Passes null for both arguments. The dialog is shown and the job is printed
                // within this call.
                ShowPrintDialog(null, null);

               

                // The rasterizer and its source PDF are released only once ShowPrintDialog has
                // returned, so they stay alive for every page of the print job.
                if (_openedPDF != null)
                    _openedPDF.Dispose();
                if (_rasterizer != null)
                    _rasterizer.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        /// Opens the separate print preview window for the saved file. It first clears attachment
        /// selection and field highlighting and saves the form fields, so the preview shows what is
        /// on disk.
        /// </summary>
        void ShowPrintPreview()
        {
            try
            {
                // The attachment panel's Delete and View buttons exist only after AttachPanel has
                // built them, which is why both are checked for null.
                if (_btnDelete != null && _btnView != null)
                {
                    _btnDelete.Enabled = false;
                    _btnView.Enabled = false;
                }

              
                // Clearing the tree selection keeps the attachment buttons consistent with the
                // disabled state set above.
                if (_attachTreeView != null)
                {
                    _attachTreeView.SelectedNode = null;
                }
                // The paint handler is detached and attached again so exactly one copy runs, then
                // the image is repainted.
                _innerpic.Paint -= new PaintEventHandler(innerpic_Paint2);
                _innerpic.Paint += new PaintEventHandler(innerpic_Paint2);
                _innerpic.Refresh();
                _innerpic.Cursor = Cursors.Default;

                // The preview form reads the file from disk by name, so the fields must be saved
                // before it opens.
                SaveAllFormFields();

                PrintPreviewForm previewform = new PrintPreviewForm();

                previewform.MessageCaption = "ixsaLia Forms Designer";
                previewform.PDFFileName = _pdfFile;
                // The form receives the file path and open password and loads the PDF itself. The
                // password is given only when _secureWithOpenPwd is set.
                previewform.strOwnerPassword = _openPwd;
                previewform.SecurewithOpenPwd = _secureWithOpenPwd;

                // The preview is modal, and the form is disposed as soon as the user closes it.
                previewform.ShowDialog();
                previewform.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (_stamper != null)
                    _stamper.Close();
                if (_reader != null)
                    _reader.Close();
            }
        }

        #region AttachPanel
        /// <summary>
        /// Toggles the left splitter panel between hidden and an attachment list. The list has
        /// Attach, Delete and View buttons and a tree showing the names of the files embedded in
        /// the PDF.
        /// </summary>
        void AttachPanel()
        {
            try
            {
                // A second click while the attachment list is showing (and the signature panel is
                // not) collapses the panel and resets both toolbar highlights.
                if (_signList == true && _signPanel == false)
                {
                    vToolAttachments.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                    vToolSignatureFields.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                    _signList = false;
                    _splitter1.Panel1Collapsed = true;
                }
                else
                {
                    // Every other case rebuilds the panel from scratch. The Attachments button is
                    // highlighted and the panel state flags are switched to the attachment list.
                    vToolAttachments.BackColor = System.Drawing.Color.White;
                    vToolSignatureFields.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                    _signPanel = false;
                    _attachPanel = true;
                    _signList = true;
                    // The old controls are removed before LoadListPanel and the new buttons are
                    // added, so repeated opens do not stack duplicate controls.
                    _splitter1.Panel1.Controls.Clear();
                    LoadListPanel();
                  
                    Button btnAttach = new Button();
                    btnAttach.Text = "Attach";
                    btnAttach.Size = new Size(85, 40);
                    btnAttach.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    btnAttach.Location = new Point(10, 4);
                    btnAttach.BackColor = Color.LightGray;
                    btnAttach.Click += new System.EventHandler(this.btnAttach_Click);

                    // Attach is enabled only when the security options allow attachments and the
                    // document is not yet signed, since adding a file would change a signed
                    // document.
                    if (!m_SecureOptions.AttachButton)
                    {
                        btnAttach.Enabled = false;
                    }
                    else
                    {
                        if (_isDocumentSigned == true)
                            btnAttach.Enabled = false;
                        else
                            btnAttach.Enabled = true;
                    }
                    _splitter1.Panel1.Controls.Add(btnAttach);

                    // Delete and View start disabled and stay that way until an attachment is
                    // selected.
                    _btnDelete = new Button();
                    _btnDelete.Text = "Delete";
                    _btnDelete.Size = new Size(85, 40);
                    _btnDelete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    _btnDelete.Location = new Point(100, 4);
                    _btnDelete.BackColor = Color.LightGray;
                    _btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
                    _btnDelete.Enabled = false;
                    _splitter1.Panel1.Controls.Add(_btnDelete);


                    _btnView = new Button();
                    _btnView.Text = "View";
                    _btnView.Size = new Size(80, 40);
                    _btnView.Location = new Point(190, 4);
                    _btnView.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    _btnView.BackColor = Color.LightGray;
                    _btnView.Click += new System.EventHandler(btnView_Click);
                    _btnView.Enabled = false;
                    _splitter1.Panel1.Controls.Add(_btnView);

                    // GetAttachments rereads the file, so the tree shows the attachments as
                    // currently saved.
                    ArrayList attachmentNames = GetAttachments();
                    _attachTreeView = new TreeView();
                    // The tree sits 8 px below the 40 px buttons, at y = 48. The splitter is set
                    // to the View button's right edge plus 10, which is 190 + 80 + 10 = 280 px,
                    // and the tree fills that width and the remaining height.
                    _attachTreeView.Location = new Point(0, btnAttach.Height + 8);
                    _splitter1.SplitterDistance = _btnView.Right + 10;
                    _attachTreeView.Width = _splitter1.SplitterDistance;
                    _attachTreeView.Height = _splitter1.Height - btnAttach.Height - 8;
                    _attachTreeView.AfterSelect += new TreeViewEventHandler(this.AttachTreeView_AfterSelect);
                    // All attachment names hang under a single root node, which AttachFile later
                    // reaches as Nodes[0].
                    TreeNode root = new TreeNode("Attached Files List");
                    for (int i = 0; i < attachmentNames.Count; i++)
                        root.Nodes.Add(new TreeNode(attachmentNames[i].ToString()));

                    root.Expand();
                    _attachTreeView.Nodes.Add(root);
                    _splitter1.Panel1.Controls.Add(_attachTreeView);

                    _splitter1.Panel1Collapsed = false;
                }
            
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        /// Lets the user pick a file and embeds it in the PDF under its bare file name. The updated
        /// PDF is built in memory and then written over _pdfFile, after which the tree gets a new
        /// node. Returns true only when the file was embedded.
        /// </summary>
        bool AttachFile()
        {
            // The current selection is saved and cleared while the file dialog is open, then
            // restored afterward, so the Delete and View buttons react to the same node as before.
            TreeNode node = _attachTreeView.SelectedNode;
            _attachTreeView.SelectedNode = null;
            try
            {
                OpenFileDialog _openDialog = new OpenFileDialog();
                _openDialog.Filter = "All files (*.*)|*.*";
                _openDialog.Title = "Select a file";
                DialogResult result = _openDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    string textValue = string.Empty;
                    try
                    {
                       
                        string fileName = _openDialog.FileName;

                        System.IO.FileInfo selectedFile = new System.IO.FileInfo(fileName);
                        long fileSize = selectedFile.Length;
                        // Files larger than 21005673 bytes are refused before the PDF is opened.
                        if (fileSize > 21005673)
                        {
                            MessageBox.Show("The selected file is more than 20MB size. Please select the file less than 20MB size.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                        // The attachment name is the file name without its folder.
                        textValue = Path.GetFileName(fileName);

                        _reader = null;
                        if (_secureWithOpenPwd)
                        {
                            _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                        }
                        else
                        {
                            _reader = new PdfReader(_pdfFile);
                        }
                        // Names must be unique. A second file with the same bare name, even from a
                        // different folder, is rejected.
                        if (_attachments.CheckForAttachFileExists(_reader.Catalog, textValue))
                        {
                            MessageBox.Show("The selected file already exists.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }

                       
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                        {
                            _stamper = null;
                            try
                            {
                                // The '\0' keeps the existing PDF version. Append mode makes iText
                                // write an incremental update after the original bytes, so the
                                // document's earlier content stays unchanged.
                                _stamper = new PdfStamper(_reader, ms, '\0', true);
                            }
                            catch (iTextSharp.text.DocumentException)
                            {
                                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }

                            try
                            {
                                Document doc = new Document(_reader.GetPageSizeWithRotation(1));
                                PdfWriter writer = _stamper.Writer;
                                byte[] attData = System.IO.File.ReadAllBytes(fileName);
                                // The file's bytes are embedded in the PDF, and textValue becomes
                                // both the displayed file name and the attachment key.
                                PdfFileSpecification fileSpec = PdfFileSpecification.FileEmbedded(writer, fileName, textValue, attData, true);
                                _stamper.AddFileAttachment(textValue, fileSpec);
                                // The stamper must be closed before ms is read, because closing is
                                // what writes the finished PDF into the stream. The reader is
                                // closed here too.
                                if (_stamper != null)
                                    _stamper.Close();

                                if (_reader != null)
                                    _reader.Close();

                                // The file on disk is replaced only after the whole new PDF is in
                                // memory. Any earlier failure returns false and leaves the
                                // original file untouched.
                                System.IO.File.WriteAllBytes(_pdfFile, ms.ToArray());
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                if (_stamper != null)
                                    _stamper.Close();

                                if (_reader != null)
                                    _reader.Close();
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        // Errors raised outside the stamper steps, such as from opening the file
                        // or creating the reader, are reported as the PDF being locked by another
                        // process.
                        MessageBox.Show("Unable to Attach file to the document. The PDF file has been locked down by another process. Please close the PDF file and try again.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    // The tree is updated only after the file was written successfully, and the
                    // earlier selection is then restored.
                    _attachTreeView.Nodes[0].Nodes.Add(new TreeNode(textValue));
                    _attachTreeView.Nodes[0].Expand();
                    _attachTreeView.SelectedNode = node;
                    _attachTreeView.Select();
                   
                    return true;
                }

                else if (result == DialogResult.Cancel)
                {
                    // Cancelling only restores the selection. The PDF is not opened.
                    _attachTreeView.SelectedNode = node;
                    _attachTreeView.Select();
                    return false;
                }
                // Any other dialog result also counts as no attachment.
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        /// Reads the embedded file names from the PDF catalog's Names, then EmbeddedFiles, then
        /// Names array, and returns them as PdfString values. Missing dictionaries at any level
        /// give an empty list.
        /// </summary>
        ArrayList GetAttachments()
        {
            ArrayList attchList = null;
            
             
            try
            {
                         
                PdfDictionary pdfCat = null;
                PdfDictionary pdfNames = null;
                PdfDictionary pdfEmbdDict = null;
                PdfDictionary efDict = null;
                attchList = new ArrayList();
                _reader = null;
                if (_secureWithOpenPwd)
                {
                    _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    _reader = new PdfReader(_pdfFile);
                }
                
                // Only the catalog is needed, so the reader is closed straight after taking it.
                pdfCat = _reader.Catalog;
                if (_reader != null)
                    _reader.Close();
                pdfNames = (PdfDictionary)PdfReader.GetPdfObject(pdfCat.Get(PdfName.NAMES));

                if (pdfNames != null)
                {
                    pdfEmbdDict = (PdfDictionary)PdfReader.GetPdfObject(pdfNames.Get(PdfName.EMBEDDEDFILES));
                    if (pdfEmbdDict != null)
                    {
                        // Only the Names array directly under EmbeddedFiles is read.
                        PdfArray array = pdfEmbdDict.GetAsArray(PdfName.NAMES);
                        if (array != null)
                        {

                            // The array holds name and file-spec pairs. The extra increment moves
                            // i to the odd index, so each pass reads one file-spec dictionary:
                            // indexes 1, 3, 5 for a three-file array of size 6.
                            for (int i = 0; i < array.Size; i++)
                            {
                                i++;
                                efDict = array.GetAsDict(i);
                                // The F entry of each file specification gives the file name shown
                                // in the tree, which AttachFile sets to the bare file name.
                                PdfString fileName = (PdfString)efDict.Get(PdfName.F);
                                attchList.Add(fileName);
                            }
                        }
                    }
                }
                return attchList;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On error, the user sees a message and the method returns whatever names were
                // collected before the failure, which may be an empty list.
                return attchList;
            }
            finally
            {
                if (_stamper != null)
                    _stamper.Close();
                if (_reader != null)
                    _reader.Close();
            }
        }

       
        #endregion
      
    }
}
