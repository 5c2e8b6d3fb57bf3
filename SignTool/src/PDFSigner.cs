/*
 * Handles the designer window's events for the rendered PDF page, its form-field overlays,
 * attachments and printing. DrawImage renders the page chosen in the navigation combo at a DPI
 * taken from the zoom combo, and mouse handlers turn pixel positions into PDF points by
 * multiplying by 72 and dividing by that DPI. Shared mode flags (_sign, _textBox, _checkBox,
 * _radioButton, _listBox, _comboBox and others) decide whether a press, drag and release on the
 * page draws a field rectangle, and most actions clear them first. Each action opens its own
 * PdfReader, passing the open password when the file is secured, and finally blocks close the
 * shared _stamper and _reader. Field text boxes carry their field data in a semicolon-separated
 * Tag string that their mouse handlers split again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Rasterizer = ceTe.DynamicPDF.Rasterizer;
namespace SignTool
{
    public partial class PDFSigner : Form
    {
        /// <summary>
        /// Clears every drawing mode and resets the cursor, so attaching cannot mix with a
        /// half-drawn field rectangle. The document is marked dirty only when AttachFile reports
        /// that something was attached.
        /// </summary>
        private void btnAttach_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Delete and View act on a selected attachment, so both are turned off here until
                // AttachTreeView_AfterSelect enables them for a newly selected node. The null
                // check skips this when the buttons do not exist.
                if ((this._btnDelete != null) && (this._btnView != null))
                {
                    this._btnDelete.Enabled = false;
                    this._btnView.Enabled = false;
                }
                this._sign = false;
                this._comments = false;
                this._pencil = false;
                this._textBox = false;
                this._checkBox = false;
                this._radioButton = false;
                this._listBox = false;
                this._comboBox = false;
                this._innerpic.Cursor = Cursors.Default;
                bool flag = this.AttachFile();
                if (flag)
                {
                    this.SetDirtyFlag();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Deletes the selected attachment after a Yes/No confirmation. On No, the selection is
        /// cleared and both buttons are disabled, so the node must be selected again before another
        /// action.
        /// </summary>
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            try
            {
                this._sign = false;
                this._comments = false;
                this._pencil = false;
                this._textBox = false;
                this._checkBox = false;
                this._radioButton = false;
                this._listBox = false;
                this._comboBox = false;
                this._innerpic.Cursor = Cursors.Default;
                DialogResult result = DialogResult.None;
                result = MessageBox.Show("Are you sure you want to delete the selected file?", "ixsaLia Forms Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    this.RemoveFile();
                }
                else
                {
                    this._btnDelete.Enabled = false;
                    this._btnView.Enabled = false;
                    this._attachTreeView.SelectedNode = null;
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                // These run even when RemoveFile throws, so the shared stamper and reader are
                // closed on every path out of the handler.
                if (this._stamper != null)
                {
                    this._stamper.Close();
                }
                if (this._reader != null)
                {
                    this._reader.Close();
                }
            }
        }

        /// <summary>
        /// An empty name means no node has been selected yet, and then nothing happens. The open
        /// password and encoding are passed on so the attachment can be extracted from a secured
        /// PDF.
        /// </summary>
        private void btnView_Click(object sender, System.EventArgs e)
        {
            if (this._attachFileName != string.Empty)
            {
                this._attachments.ViewFile(this._secureWithOpenPwd, this._pdfFile, this._openPwd, this._attachFileName, this._caption, this._encoding, "ixsaLiaFormsDesigner");
            }
        }

        /// <summary>
        /// Sets the Delete and View buttons for the selected tree node. The root node, recognised
        /// by its "Attached Files List" text, disables both buttons. For a file node, View is
        /// enabled. Delete is enabled only when the DeleteButton option is on and the PDF has no
        /// signatures.
        /// </summary>
        private void AttachTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                this._sign = false;
                this._comments = false;
                this._pencil = false;
                this._textBox = false;
                this._checkBox = false;
                this._radioButton = false;
                this._listBox = false;
                this._comboBox = false;
                this._innerpic.Cursor = Cursors.Default;
                // The name is cleared first. If no node is selected, the Text access on the next
                // line throws, the catch shows the message, and the name stays empty, which keeps
                // btnView_Click doing nothing.
                this._attachFileName = string.Empty;
                TreeNode selectedNode = this._attachTreeView.SelectedNode;
                this._attachFileName = selectedNode.Text;
                if ((this._attachFileName != "Attached Files List") && this.m_SecureOptions.DeleteButton)
                {
                    this._reader = null;
                    if (this._secureWithOpenPwd)
                    {
                        // PdfReader takes the password as bytes, so it is converted with the same
                        // _encoding that the other readers in this file use.
                        this._reader = new PdfReader(this._pdfFile, this._encoding.GetBytes(this._openPwd));
                    }
                    else
                    {
                        this._reader = new PdfReader(this._pdfFile);
                    }
                    // Once the document holds any signature, deleting an attachment stays
                    // disabled. View is still allowed.
                    ICollection<string> signatureNames = this._reader.AcroFields.GetSignatureNames();
                    if (signatureNames.Count > 0)
                    {
                        this._btnDelete.Enabled = false;
                    }
                    else
                    {
                        this._btnDelete.Enabled = true;
                    }
                    this._btnView.Enabled = true;
                    if (this._reader != null)
                    {
                        this._reader.Close();
                    }
                }
                else if ((this._attachFileName != "Attached Files List") && !this.m_SecureOptions.DeleteButton)
                {
                    this._btnView.Enabled = true;
                }
                else
                {
                    this._btnDelete.Enabled = false;
                    this._btnView.Enabled = false;
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                if (this._stamper != null)
                {
                    this._stamper.Close();
                }
                if (this._reader != null)
                {
                    this._reader.Close();
                }
            }
        }

        /// <summary>
        /// Prints one page per PrintPage event, using _printStartPage as a cursor that moves
        /// forward each time. Printing stops when the cursor reaches _printEndPage. For example,
        /// start 0 and end 3 print indexes 0, 1 and 2, then HasMorePages becomes false. Both fields
        /// and _rasterizer must be set up before printing starts.
        /// </summary>
        private void PrintDocument_OnPrintPage(object sender, PrintPageEventArgs e)
        {
            // Display units are hundredths of an inch on a printer, which matches the units of
            // MarginBounds and the hard margins used below.
            e.Graphics.PageUnit = GraphicsUnit.Display;
            Rasterizer.PdfRasterizerPageList pages = this._rasterizer.Pages;
            var index = _printStartPage++;
            // Each page is rendered at 300 dpi and then scaled into the printable area. The bitmap
            // is disposed once drawn.
            Bitmap image = pages[index].DrawToBitmap(Rasterizer.BitmapColorFormat.Pbgra32bpp, Rasterizer.ImageSize.Dpi300);
            float left = e.PageSettings.HardMarginX;
            float top = e.PageSettings.HardMarginY;
            // The image is moved in by the hard margin and shrunk by twice that margin on each
            // axis. For example, a MarginBounds width of 650 with HardMarginX 12 draws at x = 12
            // with width 626.
            e.Graphics.DrawImage(image, left, top, e.MarginBounds.Width - (2f * left), e.MarginBounds.Height - (2f * top));
            image.Dispose();
            e.HasMorePages = !(_printStartPage == _printEndPage);

        }


        private void innerpic_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Starts the action for a mouse press on the page image. A right click on an unsigned
        /// document opens a context menu. Any other click either tries an existing signature field
        /// or begins a rubber-band rectangle for the active control mode. The press position is
        /// kept in points for the matching MouseUp.
        /// </summary>
        private void innerpic_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Removes the resize handles from any selected field control, so clicking the page
                // deselects it.
                _pickBox.UnWireAllWiredControls();
                if (!File.Exists(this._pdfFile))
                {
                    return;
                };
                this._splitter1.Panel2.Focus();
                // Converts pixels to points at the current DPI. For example, e.X = 192 at 144 DPI
                // gives 192 * 72 / 144 = 96 points.
                this._x1Pos = (e.X) * 72 / this._imageDPI; // converting the point into points
                this._y1Pos = (e.Y) * 72 / this._imageDPI;
                this._picBoxHeight = ((float)this._innerpic.Height) * 72 / this._imageDPI;
                this._picBoxWidth = ((float)this._innerpic.Width) * 72 / this._imageDPI;
                if ((e.Button == MouseButtons.Right) && !this._signedVersion)
                {
                    // When a copied field tag is held, the menu offers only Paste, with the tag on
                    // the paste item. The method returns before Invalidate.
                    if (!string.IsNullOrEmpty(_copyMnutag))
                    {
                        PictureBox _innerPic = ((PictureBox)sender);
                        _rightClickProperties.Visible = false;
                        _rightClickPasteMnu.Visible = true;
                        _rightClickPasteMnu.Tag = _copyMnutag;
                        _rightClickCopyMnu.Visible = false;
                        _contextProperties.Show(_innerPic, new Point(e.X, e.Y));
                        return;
                    }
                    else
                    {
                        this.ShowMenuOnSignatureField(e.X, e.Y, this._x1Pos, this._y1Pos, this._innerpic);
                    }
                }
                else
                {
                    // With no mode flag set, a click on an unsigned document first tries to sign
                    // an existing signature field. DrawPencilRectangle runs in both the signed and
                    // unsigned cases.
                    if ((!_findBlankSignFld && !_pencil && !_comments && !_isSigning && !_sign && !_textBox && !_checkBox && !_radioButton && !_listBox && !_comboBox))
                    {
                        if (!this._signedVersion)
                        {
                            this.SignExistingSignatureField();
                        }
                        DrawPencilRectangle();
                    }
                    // While a signing is in progress, the click stops here and no control
                    // rectangle is started.
                    if (_isSigning)
                    {
                        return;
                    }
                    if ((_sign) || (_textBox) || (_checkBox) || (_radioButton) || (_listBox) || (_comboBox))
                    {
                        this.StartRectForControls(e.X, e.Y);
                    }
                }
                this.Invalidate();
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Records the release corner in points, using the same conversion as MouseDown. In a
        /// control mode, EndControlsDrawing then uses both corners. The order is press, drag and
        /// release.
        /// </summary>
        private void innerpic_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (!File.Exists(this._pdfFile))
                {
                    return;
                }
                this._x2Pos = (e.X) * 72 / this._imageDPI;
                this._y2Pos = (e.Y) * 72 / this._imageDPI;
                if ((_sign) || (_textBox) || (_checkBox) || (_radioButton) || (_listBox) || (_comboBox))
                {
                    this.EndControlsDrawing();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Draws the dashed rubber-band rectangle while a control mode is active, then draws the
        /// optional dot grid from the registry settings. GridDisplay is compared as the text "1".
        /// GridSize must be stored as a string of digits for the cast and parse to work.
        /// </summary>
        private void innerpic_Paint(object sender, PaintEventArgs e)
        {
            if ((_sign) || (_textBox) || (_checkBox) || (_radioButton) || (_listBox) || (_comboBox))
            {
                using (Pen pen = new Pen(Color.Black, 1))
                {
                    float[] dashValues = { 2, 2 };
                    pen.DashPattern = dashValues;
                    e.Graphics.DrawRectangle(pen, this._mouseRect);

                }
            }
            UpdateRegistry obj = new UpdateRegistry();
            {
                Dictionary<string, object> _values = obj.GetRegistryValues();
                PreferencesForm _customForm = new PreferencesForm(this);
                if (_values["GridDisplay"].ToString() == "1")
                {
                    int gridSize = int.Parse((string)_values["GridSize"]);
                    // The grid spacing is given in points and scaled to pixels, with a floor of 2
                    // pixels. For example, a GridSize of 10 at 144 DPI gives 10 * 2 = 20 pixels.
                    gridSize = (int)(gridSize * (this._imageDPI / 72));
                    if (gridSize < 2)
                    {
                        gridSize = 2;
                    }
                    ControlPaint.DrawGrid(e.Graphics, new System.Drawing.Rectangle(0, 0, _innerpic.Width, _innerpic.Height), new Size(gridSize, gridSize), Color.White);
                }
            }
        }
        /// <summary>
        /// This uses the same grid logic as innerpic_Paint. The only difference is that it draws
        /// the rubber-band rectangle in white instead of black.
        /// </summary>
        private void innerpic_Paint2(object sender, PaintEventArgs e)
        {
            if ((_sign) || (_textBox) || (_checkBox) || (_radioButton) || (_listBox) || (_comboBox))
            {
                using (Pen pen = new Pen(Color.White, 1))
                {
                    float[] dashValues = { 2, 2 };
                    pen.DashPattern = dashValues;
                    e.Graphics.DrawRectangle(pen, this._mouseRect);
                }
            }
            UpdateRegistry obj = new UpdateRegistry();
            {
                Dictionary<string, object> _values = obj.GetRegistryValues();
                PreferencesForm _customForm = new PreferencesForm(this);
                if (_values["GridDisplay"].ToString() == "1")
                {
                    int gridSize = int.Parse((string)_values["GridSize"]);
                    gridSize = (int)(gridSize * (this._imageDPI / 72));
                    if (gridSize < 2)
                    {
                        gridSize = 2;
                    }
                    ControlPaint.DrawGrid(e.Graphics, new System.Drawing.Rectangle(0, 0, _innerpic.Width, _innerpic.Height), new Size(gridSize, gridSize), Color.White);
                }
            }
        }

        /// <summary>
        /// A left-button drag in a control mode keeps resizing the rubber-band rectangle. Pointer
        /// conversion runs on unsigned documents unless the comments, sign or pencil mode is on.
        /// </summary>
        private void innerpic_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (!File.Exists(this._pdfFile))
                {
                    return;
                }
                if ((_sign) || (_checkBox) || (_textBox) || (_radioButton) || (_listBox) || (_comboBox))
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        this.DrawRectForControls(e.X, e.Y);
                    }
                }
                if ((!_comments) && (!_sign) && (!_pencil) && (!_signedVersion))
                {
                    this.ConvertMousePointer(e.X, e.Y);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        //This function draws the image i.e. draws the sigDesigner.Rasterizer.Pages in which the pdf file is to be displayed.
        private void DrawImage()
        {
            try
            {
                try
                {
                    // Each zoom index maps to a fraction of the screen DPI. Indexes 0 to 7 give
                    // 25, 50, 75, 100, 125, 150, 175 and 200 percent. Any other index keeps 96.
                    // For example, index 2 on a 96 DPI screen gives 96 - 24 = 72.
                    _imageDPI = 96;
                    if (this.hToolcmbZoom.SelectedIndex == 0)
                    {
                        _imageDPI = this._screenDPIX / 4;
                    }
                    else if (this.hToolcmbZoom.SelectedIndex == 1)
                    {
                        _imageDPI = this._screenDPIX / 2;
                    }
                    else if (this.hToolcmbZoom.SelectedIndex == 2)
                    {
                        _imageDPI = this._screenDPIX - (this._screenDPIX / 4);
                    }
                    else if (this.hToolcmbZoom.SelectedIndex == 3)
                    {
                        _imageDPI = this._screenDPIX;
                    }
                    else if (this.hToolcmbZoom.SelectedIndex == 4)
                    {
                        _imageDPI = this._screenDPIX + (this._screenDPIX / 4);
                    }
                    else if (this.hToolcmbZoom.SelectedIndex == 5)
                    {
                        _imageDPI = this._screenDPIX + (this._screenDPIX / 2);
                    }
                    else if (this.hToolcmbZoom.SelectedIndex == 6)
                    {
                        _imageDPI = this._screenDPIX + (this._screenDPIX - (this._screenDPIX / 4));
                    }
                    else if (this.hToolcmbZoom.SelectedIndex == 7)
                    {
                        _imageDPI = this._screenDPIX + (this._screenDPIX);
                    }
                    // The pick box receives the zoom text and DPI so that moving or resizing a
                    // wired control uses the same scale as the image.
                    this._pickBox.ZoomPercentage = hToolcmbZoom.SelectedItem.ToString() ;
                    this._pickBox.ImageDPI = this._imageDPI;
                    //Create a Rasterizer.InputPdf
                    Rasterizer.InputPdf pdfFile = null;
                    // An encrypted file can only be rasterized with its open password.
                    if (this._secureWithOpenPwd)
                    {
                        using (FileStream fs = new FileStream(this._pdfFile, FileMode.Open, FileAccess.Read))
                        {
                            byte[] bytes = File.ReadAllBytes(this._pdfFile);
                            fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
                            fs.Close();
                            pdfFile = new Rasterizer.InputPdf(bytes, _openPwd);
                        }
                    }
                    else
                    {
                        using (FileStream fs = new FileStream(this._pdfFile, FileMode.Open, FileAccess.Read))
                        {
                            byte[] bytes = File.ReadAllBytes(this._pdfFile);
                            fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
                            fs.Close();
                            pdfFile = new Rasterizer.InputPdf(bytes);
                        }
                    }

                    //Initialize the Rasterizer.PdfRasterizer
                    using (Rasterizer.PdfRasterizer renderer = new Rasterizer.PdfRasterizer(pdfFile))
                    {
                        // The rasterizer's page collection is zero-based, so the navigation
                        // combo's index is used directly. InsertTextBox instead parses the combo's
                        // item text as a one-based page number for PdfReader.
                        pageWidth = pdfFile.Pages[this.hToolcmbNavigation.SelectedIndex].Width;
                        pageHeight = pdfFile.Pages[this.hToolcmbNavigation.SelectedIndex].Height;

                        double width;
                        double height;
                        
                        #region Rasterizer Calculations for Resizing
                        // The bitmap size in pixels is the DPI times the page size in points
                        // divided by 72. For example, a 612 x 792 point page at 144 DPI becomes
                        // 1224 x 1584 pixels.
                        width = (double)(_imageDPI * pageWidth / 72);
                        height = (double)(_imageDPI * pageHeight / 72);

                        Rasterizer.FixedImageSize size = new Rasterizer.FixedImageSize((float)width, (float)height);
                        this._hBMP = renderer.Pages[this.hToolcmbNavigation.SelectedIndex].DrawToBitmap(Rasterizer.BitmapColorFormat.Pbgra32bpp, size);
                        #endregion

                        #region UsualDrawingCode

                        // Scrolling is switched off while the image and position are reset. It is
                        // switched back on below once the new page is in place.
                        this._splitter1.Panel2.AutoScroll = false;
                        _innerpic.Refresh();
                        System.Drawing.Image previousImage = _innerpic.Image;
                        _innerpic.Image = null;
                        // The previous page bitmap is no longer shown or drawn on.
                        if (previousImage != null) previousImage.Dispose();
                        _innerpic.Top = 0;
                        _innerpic.Left = 0;
                        this._innerpic.Image = this._hBMP;
                        this._innerpic.Size = this._innerpic.Image.Size;
                        // Field controls from the previously shown page are removed before this
                        // page's fields are read. A failure is only reported, and rendering
                        // carries on.
                        if (!ReleaseAllRuntimeControls())
                        {
                            MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is unable to release the form field controls.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        // The crop box is read before ReadFormFields, so
                        // CalculateCropValuesWithRotation works from this page's values when the
                        // field text boxes are placed.
                        this.ReadCropBoxValues();
                        SetValidityIcons();
                        _innerpic.Image = null;
                        _innerpic.Image = this._hBMP;
                        _innerpic.Size = _innerpic.Image.Size;
                        // The left splitter panel is shown only when _signList is set. The right
                        // panel always hosts the scrollable page image.
                        if (this._signList)
                        {
                            this._pnlDefaultPanel.Visible = false;
                            this._splitter1.Panel2.AutoScroll = true;
                            this._splitter1.Panel2.BorderStyle = BorderStyle.FixedSingle;
                            this._splitter1.Panel1Collapsed = false;
                        }
                        else
                        {
                            this._pnlDefaultPanel.Visible = false;
                            this._splitter1.Panel2.AutoScroll = true;
                            this._splitter1.Panel2.BorderStyle = BorderStyle.FixedSingle;
                            this._splitter1.Panel1Collapsed = true;
                        }
                        this._splitter1.Panel2.Controls.Add(this._innerpic);
                        this._splitter1.Visible = true;
                        if (this._listClick == true)
                        {
                            this.SelectField();
                        }
                        // Field overlay controls are created only when the security options allow
                        // editing form fields.
                        if (this.m_SecureOptions.EditFormFields)
                        {
                            this.ReadFormFields();
                        }
                        #endregion
                    }
                    // The rasterizer is disposed by its using block. The input PDF object is
                    // disposed separately here.
                    pdfFile.Dispose();
                    Thread.Sleep(200);
                }
                catch (Exception exception)
                {
                    MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // Returning from the catch still runs the finally block below, so the shared
                    // stamper and reader are closed on failure as well.
                    return;
                }
            }
            finally
            {
                if (this._stamper != null)
                {
                    Thread.Sleep(500);
                    this._stamper.Close();
                }
                if (this._reader != null)
                {
                    this._reader.Close();
                }
            }
        }
        /// <summary>
        ///  After changing the grid display value in the preferences form window. While Closing windows grid display will be changed..
        /// </summary>
        public void ChangeGrid()
        {
            // The Paint handler is taken off before it is attached, so repeated calls add no handlers.
            _innerpic.Paint -= new PaintEventHandler(innerpic_Paint);
            _innerpic.Paint += new PaintEventHandler(innerpic_Paint);
            // Refresh repaints at once, so the new grid setting shows without waiting for another
            // invalidation.
            _innerpic.Refresh();
        }

        /// <summary>
        /// Prepares a new text field from the last drawn rectangle. The release corner is clamped
        /// to the page size, with rotation applied, before InsertTextboxproperties runs with empty
        /// defaults. For example, a page 612 points wide turns an _x2Pos of 650 into 612. It
        /// returns false after showing any error.
        /// </summary>
        private bool InsertTextBox()
        {
            PdfReader reader = null;
            try
            {
                if (this._secureWithOpenPwd)
                {
                    reader = new PdfReader(this._pdfFile, this._encoding.GetBytes(this._openPwd));
                }
                else
                {
                    reader = new PdfReader(this._pdfFile);
                }
                int num = reader.AcroFields.GetSignatureNames().Count;
                AcroFields acroFields = reader.AcroFields;
                string page = string.Empty;
                page = this.hToolcmbNavigation.SelectedItem.ToString();
                // PdfReader page numbers are one-based, so the combo's item text is parsed rather
                // than its index. For a page rotated 90 or 270 degrees, the rotated size swaps
                // width and height.
                iTextSharp.text.Rectangle pageSize = reader.GetPageSizeWithRotation(int.Parse(page));
                int rotation = reader.GetPageRotation(int.Parse(page));
                float height = pageSize.Top - pageSize.Bottom;
                float width = pageSize.Right - pageSize.Left;
                if (this._x2Pos > width) { this._x2Pos = width; }
                if (this._y2Pos > height) { this._y2Pos = height; }
                // This reader is closed before InsertTextboxproperties runs.
                if (reader != null) { reader.Close(); }
                return this.InsertTextboxproperties(page, pageSize, String.Empty, 0, string.Empty, 0, string.Empty, string.Empty, false, false, string.Empty);
            }
            catch (Exception exception)
            {
                if (reader != null) { reader.Close(); }
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                if (this._stamper != null)
                {
                    this._stamper.Close();
                }
                if (this._reader != null)
                {
                    this._reader.Close();
                }
                return false;
            }
            finally
            {
                if (this._stamper != null)
                {
                    this._stamper.Close();
                }
                if (this._reader != null)
                {
                    this._reader.Close();
                }
            }
        }

        /// <summary>
        /// Builds a read-only TextBox that overlays an existing PDF text field on the page image.
        /// The field rectangle is converted from points (origin at the bottom left, offset by the
        /// crop box) to pixels (origin at the top left). Field data is stored in the Tag string for
        /// the mouse handlers.
        /// </summary>
        private TextBox CreateTextBoxControl(string fieldName, string text, iTextSharp.text.Rectangle fldPosition, bool isMultiLine, string toolTip, bool locked, int pageNumber, int kidIndex, int aligment, bool fontDataExists, string[] fontdetails, string colorName)
        {
            TextBox txtBox = new TextBox();
            try
            {
                txtBox.MouseEnter += new EventHandler(this.txtBox_MouseEnter);
                txtBox.LostFocus += new EventHandler(this.txtBox_LostFocus);
                txtBox.MouseDown += new MouseEventHandler(this.txtBox_MouseDown);
                txtBox.MouseUp += new MouseEventHandler(this.txtBox_MouseUp);
                txtBox.Visible = true;
                float cropBottom, cropLeft;
                this.CalculateCropValuesWithRotation(out cropBottom, out cropLeft);
                float bottom = fldPosition.Top - cropBottom;
                float left = fldPosition.Left - cropLeft;
                int x = ((int)(Math.Ceiling(fldPosition.Bottom) * this._imageDPI) / 72);
                // Each value is rounded up, multiplied by the DPI, cast to int and then divided by
                // 72 with integer division. For example, a width of 100.2 at 144 DPI gives 101 *
                // 144 / 72 = 202 pixels.
                int y = ((int)(Math.Ceiling(bottom) * this._imageDPI) / 72);
                int width = ((int)(Math.Ceiling(fldPosition.Width) * this._imageDPI) / 72);
                int height = ((int)(Math.Ceiling(fldPosition.Height) * this._imageDPI) / 72);
                string fieldTag = string.Empty;
                if (fontDataExists)
                {
                    ApplyExistingFontDetails(txtBox, fontdetails, colorName);
                }
                if (!string.IsNullOrEmpty(colorName))
                {
                    txtBox.ForeColor = ColorTranslator.FromHtml("#" + colorName);
                }
                txtBox.Multiline = true;
                // Lone carriage returns become CRLF, and the doubled newline that an existing CRLF
                // turns into is collapsed. For example, "a\r\nb" becomes "a\r\n\nb" and then
                // "a\r\nb" again, while "a\rb" becomes "a\r\nb".
                text = text.Replace("\r", "\r\n");
                text = text.Replace("\n\n", "\n");
                txtBox.Text = text;
                txtBox.Left = (int)(Math.Ceiling(left) * this._imageDPI / 72) - 2;
                // The y axis flips because PDF coordinates run upward and control coordinates run
                // downward. For example, with an image 1584 pixels high and y = 1400, Top = 182.
                // The -2 offset and the +4 size place a 2-pixel border outside the field.
                txtBox.Top = (this._innerpic.Height - y - 2);
                txtBox.Width = (width + 4);
                txtBox.Height = (height + 4);
                if (isMultiLine)
                {
                    // Tag fields by index are: 0 kind, 1 tooltip, 2 locked ("True" or "False"), 3
                    // to 6 left, bottom, right and top in points, 7 page, 8 pixel bounds, 9 kid
                    // index, 10 alignment, 11 name. txtBox_MouseDown and txtBox_MouseEnter read
                    // indexes 2 and 1. A ';' inside a value would shift the later indexes.
                    fieldTag = "Multiline" + ";" + toolTip + ";" + locked + ";" + fldPosition.Left + ";" + fldPosition.Bottom + ";" + fldPosition.Right + ";" + fldPosition.Top + ";" + pageNumber + ";" + txtBox.Bounds + ";" + kidIndex + ";" + aligment + ";" + fieldName;
                }
                else
                {
                    fieldTag = "Singleline" + ";" + toolTip + ";" + locked + ";" + fldPosition.Left + ";" + fldPosition.Bottom + ";" + fldPosition.Right + ";" + fldPosition.Top + ";" + pageNumber + ";" + txtBox.Bounds + ";" + kidIndex + ";" + aligment + ";" + fieldName;
                }
                txtBox.Tag = fieldTag;
                txtBox.ShortcutsEnabled = false;
                // Mono ignores ShortcutsEnabled: an empty menu keeps its own edit menu away.
                txtBox.ContextMenu = new ContextMenu();
                // The box is a placeholder that is moved and resized through the pick box, not
                // typed into.
                txtBox.ReadOnly = true;
                txtBox.BackColor = Color.White;
                // Alignment 0 is left and 1 is centre. Any other value is treated as right.
                if (aligment == 0)
                {
                    txtBox.TextAlign = HorizontalAlignment.Left;
                }
                else if (aligment == 1)
                {
                    txtBox.TextAlign = HorizontalAlignment.Center;
                }
                else
                {
                    txtBox.TextAlign = HorizontalAlignment.Right;
                }
                return txtBox;
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // On failure, the partly configured box is still returned to the caller.
                return txtBox;
            }
        }

        private void txtBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Save becomes available only when the pick box reports that the control was actually
            // moved.
            if (this._pickBox.IsControlMoved)
            {
                this.hToolSave.Enabled = true;
                this.mnuFileSave.Enabled = true;
            }
        }

        /// <summary>
        /// Works out where the crop box origin falls in the rotated page's coordinates.
        /// CreateTextBoxControl subtracts these offsets from field positions. For example, at 180
        /// degrees on a 612 x 792 page with a crop box of L10 B20 R600 T780, cropBottom = 792 - 780
        /// = 12 and cropLeft = 612 - 600 = 12. Any rotation other than 90, 180 or 270 uses the
        /// unrotated crop values. The crop box and page-size fields must describe the current page.
        /// </summary>
        private void CalculateCropValuesWithRotation(out float _cropBottom, out float _cropLeft)
        {
            _cropBottom = 0;
            _cropLeft = 0;
            if (this._pageRotation == 90)
            {
                _cropBottom = (_ActualPageHeight - this._CropBox.Right);
                _cropLeft = this._CropBox.Bottom;
            }
            else if (this._pageRotation == 180)
            {
                _cropBottom = _ActualPageHeight - this._CropBox.Top;
                _cropLeft = _ActualPageWidth - this._CropBox.Right;
            }
            else if (this._pageRotation == 270)
            {
                _cropBottom = this._CropBox.Left;
                _cropLeft = _ActualPageWidth - this._CropBox.Top;
            }
            else
            {
                _cropBottom = this._CropBox.Bottom;
                _cropLeft = this._CropBox.Left;
            }
        }

        private void txtBox_LostFocus(object sender, EventArgs e)
        {
            this._pickBox.UnWireAllWiredControls();
        }

        /// <summary>
        /// Opens a fresh reader on every call and returns the number of signatures in the file. It
        /// has no catch, so a file that cannot be opened throws to the caller. Both callers in
        /// txtBox_MouseDown sit inside a try.
        /// </summary>
        private int GetSignedFieldCount()
        {
            int num = 0;
            PdfReader reader = null;
            if (this._secureWithOpenPwd)
            {
                reader = new PdfReader(this._pdfFile, this._encoding.GetBytes(this._openPwd));
            }
            else
            {
                reader = new PdfReader(this._pdfFile);
            }
            num = reader.AcroFields.GetSignatureNames().Count;
            reader.Close();
            Thread.Sleep(100);
            return num;
        }

        /// <summary>
        /// A left click on an unlocked field hides the caret. If the document has no signatures and
        /// _securedDoc is set, the click also wires the pick box for moving and resizing. Locked
        /// fields (Tag index 2 "True") are never wired. Any other button saves the field rectangles
        /// before unwiring and then shows the field's context menu.
        /// </summary>
        private void txtBox_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                TextBox txtBox = (TextBox)sender;
                char[] separator = new char[] { ';' };
                string[] strArray = txtBox.Tag.ToString().Split(separator);
                this.ResetAllFlags();
                if (e.Button == MouseButtons.Left)
                {
                    if (strArray[2] != "True")
                    {
                        this.HideCaret(txtBox);
                        if (this.GetSignedFieldCount() <= 0)
                        {
                            if (this._securedDoc)
                            {
                                this._pickBox.InnerPic = this._innerpic;
                                this._pickBox.WireControl(txtBox);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    this.SaveFormFieldRectangles();
                    this._pickBox.UnWireAllWiredControls();
                    this._rightClickProperties.Visible = true;
                    // Copy is hidden once the document has signatures or the text box tool is not
                    // allowed.
                    if (this.GetSignedFieldCount() > 0 || !this.m_SecureOptions.ToolTextbox)
                    {
                        this._rightClickCopyMnu.Visible = false;
                    }
                    else
                    {
                        this._rightClickCopyMnu.Visible = true;
                    }
                    // The "T;" prefix marks the copied tag as a text box. The paste branch of
                    // innerpic_MouseDown puts the copied tag onto the paste menu item.
                    this._rightClickCopyMnu.Tag = "T;" + txtBox.Tag.ToString();
                    this._rightClickPasteMnu.Visible = false;
                    this._rightClickProperties.Tag = txtBox.Tag.ToString();
                    this._contextProperties.Show(txtBox, new Point(e.X, e.Y));
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void txtBox_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                TextBox txtBox = (TextBox)sender;
                int num = 0x1f4;
                ToolTip toolTip = this.toolTip1;
                char[] separator = new char[] { ';' };
                string[] strArray = txtBox.Tag.ToString().Split(separator);
                // Shows Tag index 1, the tooltip text, 20 pixels above the box for 0x1f4
                // milliseconds.
                toolTip.Show(strArray[1], txtBox, 0, -20, num);
            }
            catch (Exception exception)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + exception.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
