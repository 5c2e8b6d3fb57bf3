/*
 * Shows a PDF one page at a time in a window fitted to the screen, and prints it. Load creates the
 * image panel, subscribes to display changes and opens the file, which fills the page combo with
 * the numbers 1 to N and selects the first entry. That selection raises SelectedIndexChanged,
 * which sets the button states and calls DrawImage, and every toolbar navigation button only moves
 * the combo selection, so all redraws pass through that handler. Printing reopens the file for
 * rasterizing: ShowPrintDialog turns the chosen range into a zero-based start and an exclusive
 * end, and PrintDocument_OnPrintPage renders one page per call until start reaches end.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using iTextSharp.text.pdf;
using ceTe.DynamicPDF.Rasterizer;

namespace SignTool
{
    public partial class PrintPreviewForm : System.Windows.Forms.Form
    {
        #region Public Members
        /// <summary>
        /// Set PDF File Name 
        /// </summary>
        public string PDFFileName
        {
            // Write-only; the value is first read in Load, so it must be set before the form is
            // shown.
            set
            {
                _pdfFileName = value;
            }
        }
        /// <summary>
        /// Set Owner Password for Secured PDF Document
        /// </summary>
        public string strOwnerPassword
        {
            // Encoded as ASCII before it goes to PdfReader, so any non-ASCII character becomes
            // '?'.
            set
            {
                _ownerPwd = value;
            }
        }
        /// <summary>
        /// Show PDF Document as View Mode / Normal Mode
        /// </summary>
        public bool SecurewithOpenPwd
        {
            // When true, both the reader and every rasterizer open the file with _ownerPwd; when
            // false, the password is not passed at all.
            set
            {
                _secureWithOpenPwd = value;
            }
        }
        /// <summary>
        /// Messagebox Caption 
        /// </summary>
        public string MessageCaption
        {
            get
            {
                return _messageCaption;
            }
            set
            {
                _messageCaption = value;
            }
        }
        #endregion
        #region Private Members
        private string _pdfFileName;
        /// <summary>
        /// Holds the bitmap of the page on screen; DrawImage disposes the old bitmap when it puts
        /// in a new one.
        /// </summary>
        private PictureBox _innerpic;
        /// <summary>
        /// Created in Load but added to the form only by DrawImage, and sized to the bitmap plus 2
        /// pixels for its single border.
        /// </summary>
        private Panel _pnlImagePanel;
        private string _ownerPwd = string.Empty;
        private bool _secureWithOpenPwd = false;
        /// <summary>
        /// Horizontal screen DPI, read once in OpenPreviewFile and zero before that; DrawImage uses
        /// it to turn PDF points (1/72 inch) into pixels.
        /// </summary>
        private float _fScreenDPIX = 0;
        /// <summary>
        /// Stays open for the life of the form and gives the page count for the combo and for
        /// printing; it is closed in FormClosing.
        /// </summary>
        private PdfReader _reader;
        /// <summary>
        /// Rebuilt from the file bytes by each DrawImage and printDocument call and disposed at the
        /// end of that call.
        /// </summary>
        private InputPdf _openedPDF;
        /// <summary>
        /// Kept in a field because PrintDocument_OnPrintPage reads it during Print; it is disposed
        /// once the print dialog returns.
        /// </summary>
        private PdfRasterizer _rasterizer;
        private PrintDocument _printDocument;
        private PrintDialog _printDialog;
        /// <summary>
        /// Zero-based index of the next page to print; PrintDocument_OnPrintPage increments it
        /// after each page.
        /// </summary>
        private int _printStartPage = 0;
        /// <summary>
        /// Exclusive end of the print range: for pages 2 to 4, start is 1 and end is 4, so indices
        /// 1, 2 and 3 are printed.
        /// </summary>
        private int _printEndPage = 0;
        private string _messageCaption;
        #endregion
        /// <summary>
        /// Open PDF Document for Preview
        /// </summary>
        public PrintPreviewForm()
        {
            InitializeComponent();
        }
        private void PrintPreviewForm_Load(object sender, EventArgs e)
        {
            // These must exist before OpenPreviewFile, because selecting the first page draws into
            // them at once.
            _innerpic = new PictureBox();
            _pnlImagePanel = new Panel();
            _pnlImagePanel.BackColor = Color.Gray;

            // SystemEvents is static and holds a reference to this form until FormClosing removes
            // the handler.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            OpenPreviewFile();

        }
        /// <summary>
        /// Event performed when Form Close
        /// Need to close opened file and detach the display settings event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintPreviewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Need to close opened file and detach the display settings event
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            if (_reader != null)
            {
                _reader.Close();
            }
        }
        /// <summary>
        /// Recomputes the fit against the new working area; _fScreenDPIX is not read again, and it
        /// only sets the page's aspect ratio anyway.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            //Draw the currently displayed page again
            DrawImage();
        }
        /// <summary>
        /// Combobox page number changed
        /// Need to draw next image and enable/disable toolbar buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hToolcmbNavigation_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With one page, or none, all four buttons stay disabled.
                if (hToolcmbNavigation.Items.Count > 1)
                {
                    // With 3 pages: index 0 disables First and Previous, index 1 enables all four,
                    // and index 2 disables Next and Last.
                    if (hToolcmbNavigation.SelectedIndex == 0)
                    {
                        hToolFirstPage.Enabled = false;
                        hToolPreviousPage.Enabled = false;
                        hToolNextPage.Enabled = true;
                        hToolLastPage.Enabled = true;

                    }
                    else if ((hToolcmbNavigation.SelectedIndex > 0) && (hToolcmbNavigation.SelectedIndex < hToolcmbNavigation.Items.Count - 1))
                    {
                        hToolFirstPage.Enabled = true;
                        hToolPreviousPage.Enabled = true;
                        hToolNextPage.Enabled = true;
                        hToolLastPage.Enabled = true;
                    }
                    else if (hToolcmbNavigation.SelectedIndex == hToolcmbNavigation.Items.Count - 1)
                    {
                        hToolFirstPage.Enabled = true;
                        hToolPreviousPage.Enabled = true;
                        hToolNextPage.Enabled = false;
                        hToolLastPage.Enabled = false;
                    }
                }
                else
                {
                    hToolFirstPage.Enabled = false;
                    hToolPreviousPage.Enabled = false;
                    hToolNextPage.Enabled = false;
                    hToolLastPage.Enabled = false;
                }

                // Redraws on every selection change, whether it came from the combo or from a
                // toolbar button.
                DrawImage();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Signer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// First page button clicked from toolbar
        /// Need to draw next image and enable/disable toolbar buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hToolFirstPage_Click(object sender, EventArgs e)
        {
            // Setting SelectedIndex to a new value raises SelectedIndexChanged, which redraws the
            // page and updates the buttons.
            hToolcmbNavigation.SelectedIndex = 0;

        }
        /// <summary>
        /// Previous page button clicked from toolbar
        /// Need to draw next image and enable/disable toolbar buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hToolPreviousPage_Click(object sender, EventArgs e)
        {
            // Keeps the index from dropping below zero.
            if (hToolcmbNavigation.SelectedIndex > 0)
            {
                hToolcmbNavigation.SelectedIndex = hToolcmbNavigation.SelectedIndex - 1;
            }
        }
        /// <summary>
        /// Next page button clicked from toolbar
        /// Need to draw next image and enable/disable toolbar buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hToolNextPage_Click(object sender, EventArgs e)
        {
            // Keeps the index within the last item.
            if (hToolcmbNavigation.SelectedIndex < hToolcmbNavigation.Items.Count - 1)
            {
                hToolcmbNavigation.SelectedIndex = hToolcmbNavigation.SelectedIndex + 1;
            }
        }
        /// <summary>
        /// Last Page button clicked from toolbar
        /// Need to draw next image and enable/disable toolbar buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hToolLastPage_Click(object sender, EventArgs e)
        {
            hToolcmbNavigation.SelectedIndex = hToolcmbNavigation.Items.Count - 1;
        }
        /// <summary>
        /// Print button clicked from toolbar
        /// Need to print PDF Document
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hToolPrint_Click(object sender, EventArgs e)
        {
            printDocument();
        }
        private void PrintDocument_OnPrintPage(Object sender, PrintPageEventArgs e)
        {
            // On a printer, Display units are hundredths of an inch, the same unit as MarginBounds
            // and the hard margins used below.
            e.Graphics.PageUnit = GraphicsUnit.Display;
            PdfRasterizerPageList pages = _rasterizer.Pages;

            // The start index is zero-based and is advanced here, so each PrintPage call renders
            // the next page of the range at 300 dpi. The bitmap is disposed once drawn.
            Bitmap bitmap = pages[_printStartPage++].DrawToBitmap(BitmapColorFormat.Format32bppArgb, ImageSize.Dpi300);
            // The bitmap is placed at the printer's hard margins and shrunk by twice each margin,
            // so the gap is the same on both sides. For example, a MarginBounds width of 850 with
            // HardMarginX 25 draws it 800 wide at x 25. The image is stretched to that box
            // whatever the page's aspect ratio.
            float leftMargin = e.PageSettings.HardMarginX;
            float topMargin = e.PageSettings.HardMarginY;

            e.Graphics.DrawImage(bitmap, leftMargin, topMargin, e.MarginBounds.Width - 2 * leftMargin, e.MarginBounds.Height - 2 * topMargin);
            bitmap.Dispose();

            // For a range with start 1 and end 4, the third call moves start to 4, which matches
            // end and ends the job.
            e.HasMorePages = (_printStartPage == _printEndPage) ? false : true;
        }
        #region PDF rendering methods

        /// <summary>
        /// Open the PDF document and fill the page navigation list
        /// </summary>
        private void OpenPreviewFile()
        {
            try
            {
                // The password is passed to iTextSharp as a byte array.
                if (_secureWithOpenPwd == true)
                {
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    _reader = new PdfReader(_pdfFileName, encoding.GetBytes(_ownerPwd));
                }
                else
                {
                    _reader = new PdfReader(_pdfFileName);
                }

                // The items are the boxed ints 1 to N at indices 0 to N-1, so index + 1 is the
                // page number; ShowPrintDialog parses the combo text back into that number.
                int iNoofPages = _reader.NumberOfPages;
                hToolcmbNavigation.Items.Clear();
                for (int iCnt = 1; iCnt <= iNoofPages; iCnt++)
                {
                    hToolcmbNavigation.Items.Insert(iCnt - 1, iCnt);
                }
                // The DPI must be read before the selection below, because that selection runs
                // DrawImage, which uses it.
                using (Graphics g = this.CreateGraphics())
                {
                    _fScreenDPIX = g.DpiX;
                }
                // Raises SelectedIndexChanged, which sets the buttons and draws the first page.
                hToolcmbNavigation.SelectedIndex = 0;
                hToollblPageNo.Text = "of " + _reader.NumberOfPages;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Signer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Draw the selected page as an image fitted to the screen
        /// </summary>
        private void DrawImage()
        {
            try
            {
                // The rasterizer needs its own InputPdf built from the file bytes, separate from
                // the iTextSharp _reader; it is rebuilt on every draw.
                if (_secureWithOpenPwd == true)
                {
                    using (FileStream fileStream = new FileStream(_pdfFileName, FileMode.Open, FileAccess.Read))
                    {
                        byte[] imageDoc = System.IO.File.ReadAllBytes(_pdfFileName);
                        fileStream.Read(imageDoc, 0, Convert.ToInt32(fileStream.Length));
                        fileStream.Close();
                        _openedPDF = new InputPdf(imageDoc, _ownerPwd);
                    }
                }
                else
                {
                    using (FileStream fileStream = new FileStream(_pdfFileName, FileMode.Open, FileAccess.Read))
                    {
                        byte[] imageDoc = System.IO.File.ReadAllBytes(_pdfFileName);
                        fileStream.Read(imageDoc, 0, Convert.ToInt32(fileStream.Length));
                        fileStream.Close();
                        _openedPDF = new InputPdf(imageDoc);
                    }

                }
                using (PdfRasterizer rasterizer = new PdfRasterizer(_openedPDF))
                {

                    // Page sizes are in PDF points; the combo's selected index is the zero-based
                    // page index.
                    double width = _openedPDF.Pages[hToolcmbNavigation.SelectedIndex].Width;
                    double height = _openedPDF.Pages[hToolcmbNavigation.SelectedIndex].Height;

                    // A 612 x 792 point page at 96 DPI gives 816 x 1056 pixels. Only the ratio of
                    // these two values is kept below.
                    double nw = (_fScreenDPIX * width / 72);
                    double nh = (_fScreenDPIX * height / 72);
                    Screen winscr = Screen.FromControl(this);
                    // The vertical room left after the toolbar and 30 pixels of window chrome.
                    double maxheight = winscr.WorkingArea.Height - hTool.Height - 30;
                    double maxwidth = winscr.WorkingArea.Width - 15;

                    // On a taller-than-wide screen the page is fitted to the width, otherwise to
                    // the height. For a 1920 x 1040 working area with a 31-pixel toolbar,
                    // maxheight = 979 and width = 979 * 816 / 1056 ≈ 756.5.
                    if (winscr.WorkingArea.Width < winscr.WorkingArea.Height)
                    {
                        maxwidth = winscr.WorkingArea.Width - 40;
                        maxheight = maxwidth * nh / nw;
                        nh = maxheight;
                        nw = maxwidth;
                    }
                    else
                    {
                        maxwidth = maxheight * nw / nh;
                        nh = maxheight;
                        nw = maxwidth;
                    }

                    // The rasterizer renders straight at the fitted pixel size, so the picture box
                    // shows the bitmap at 1:1 without scaling.
                    FixedImageSize size = new FixedImageSize((float)nw, (float)nh);
                    Bitmap bmp = rasterizer.Pages[hToolcmbNavigation.SelectedIndex].DrawToBitmap(BitmapColorFormat.Format32bppArgb, size);

                    _innerpic.Refresh();
                    // The picture box lets go of the old bitmap before it is disposed, so it never
                    // paints a disposed image.
                    Image previousImage = _innerpic.Image;
                    _innerpic.Image = null;
                    // The previous page bitmap is no longer shown.
                    if (previousImage != null) previousImage.Dispose();
                    _innerpic.Top = 0;
                    _innerpic.Left = 0;
                    _innerpic.Image = bmp;
                    _innerpic.Size = _innerpic.Image.Size;

                    // The panel sits 20 pixels from the left, just below the toolbar.
                    _pnlImagePanel.Location = new Point(20, hTool.Height);
                    _pnlImagePanel.AutoScroll = true;
                    _pnlImagePanel.Size = new Size(_innerpic.Width + 2, _innerpic.Height + 2);

                    // The form is resized around the panel: a 756 x 979 bitmap gives a 758 x 981
                    // panel and an 803 x 1051 form.
                    Width = _pnlImagePanel.Width + 45;
                    Height = _pnlImagePanel.Height + 70;

                    _pnlImagePanel.BorderStyle = BorderStyle.FixedSingle;
                    _pnlImagePanel.Controls.Add(_innerpic);
                    this.Controls.Add(_pnlImagePanel);
                    // The form is centred on the primary screen's working area and moved 2 pixels
                    // down.
                    this.Left = (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2;
                    this.Top = (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2 + 2;

                }
                // Runs after the rasterizer's using block has disposed it; the next draw reopens
                // the file.
                _openedPDF.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Signer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        private void printDocument()
        {
            try
            {
                // If the file failed to open, _reader is null and the catch below reports the
                // error.
                int pageCount = _reader.NumberOfPages;
                if (_secureWithOpenPwd == true)
                {
                    using (FileStream fileStream = new FileStream(_pdfFileName, FileMode.Open, FileAccess.Read))
                    {
                        byte[] imageDoc = System.IO.File.ReadAllBytes(_pdfFileName);
                        fileStream.Read(imageDoc, 0, Convert.ToInt32(fileStream.Length));
                        fileStream.Close();
                        _openedPDF = new InputPdf(imageDoc, _ownerPwd);
                    }
                }
                else
                {
                    using (FileStream fileStream = new FileStream(_pdfFileName, FileMode.Open, FileAccess.Read))
                    {
                        byte[] imageDoc = System.IO.File.ReadAllBytes(_pdfFileName);
                        fileStream.Read(imageDoc, 0, Convert.ToInt32(fileStream.Length));
                        fileStream.Close();
                        _openedPDF = new InputPdf(imageDoc);
                    }
                }
                // Must stay alive until Print has finished, which happens inside ShowPrintDialog
                // before the disposals below.
                _rasterizer = new PdfRasterizer(_openedPDF);

                // Defaults to every page; ShowPrintDialog replaces them with the range the user
                // picks.
                _printStartPage = 0;
                _printEndPage = pageCount;

                // Each print click creates a new PrintDocument, so the PrintPage handler is
                // attached only once to each document.
                _printDocument = new System.Drawing.Printing.PrintDocument();
                _printDocument.DefaultPageSettings.Margins.Left = 0;
                _printDocument.DefaultPageSettings.Margins.Top = 0;
                _printDocument.DefaultPageSettings.Margins.Right = 0;
                _printDocument.DefaultPageSettings.Margins.Bottom = 0;
                // With all margins zero, the graphics origin is placed at the page's margin
                // corner, where PrintPage offsets by the hard margins.
                _printDocument.OriginAtMargins = true;
                // FromPage and ToPage start as 1 and N; the dialog's page fields show these and
                // can change them.
                _printDocument.PrinterSettings.FromPage = 1;
                _printDocument.PrinterSettings.ToPage = _reader.NumberOfPages;
                _printDocument.PrinterSettings.MinimumPage = 1;
                _printDocument.PrinterSettings.MaximumPage = _reader.NumberOfPages;

                _printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintDocument_OnPrintPage);
                // Blocks until the dialog is closed and any printing has finished, so the objects
                // below are disposed only afterwards.
                ShowPrintDialog(null, null);

                if (_openedPDF != null)
                {
                    _openedPDF.Dispose();
                }

                if (_rasterizer != null)
                {
                    _rasterizer.Dispose();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Signer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ShowPrintDialog(object sender,
       EventArgs e)
        {
            // A new dialog each time, bound to the PrintDocument that printDocument just built.
            _printDialog = new PrintDialog();

            try
            {
                // The dialog opens with Current Page preselected, so a plain OK prints only the
                // page on screen. Mono's dialog has no Current Page choice and refuses the value,
                // so there it opens with all pages.
                if (Type.GetType("Mono.Runtime") == null)
                    _printDocument.PrinterSettings.PrintRange = PrintRange.CurrentPage;
                _printDialog.ShowNetwork = true;
                _printDialog.Document = _printDocument;
                _printDialog.AllowSomePages = true;
                _printDialog.AllowCurrentPage = true;
                // AllowSomePages and AllowCurrentPage turn on the page-range and Current Page
                // choices that the branches below read.
                _printDialog.UseEXDialog = true;
                if (_printDialog.ShowDialog() == DialogResult.OK)
                {
                    // All Pages uses FromPage and ToPage, which stay 1 and N unless they were
                    // changed in the dialog.
                    if (_printDialog.PrinterSettings.PrintRange == PrintRange.AllPages)
                    {
                        _printStartPage = _printDialog.PrinterSettings.FromPage - 1;
                        _printEndPage = _printDialog.PrinterSettings.ToPage;
                    }
                    else if (_printDialog.PrinterSettings.PrintRange == PrintRange.CurrentPage)
                    {
                        // The combo text is the page number on screen: "3" gives start 2 and end
                        // 3, so one page is printed.
                        _printStartPage = Convert.ToInt32(hToolcmbNavigation.Text) - 1;
                        _printEndPage = Convert.ToInt32(hToolcmbNavigation.Text);
                    }
                    else if (_printDialog.PrinterSettings.PrintRange == PrintRange.SomePages)
                    {
                        // Turns the 1-based inclusive range into a zero-based start and an
                        // exclusive end: pages 2 to 4 become 1 and 4.
                        _printStartPage = _printDialog.PrinterSettings.FromPage - 1;
                        _printEndPage = _printDialog.PrinterSettings.ToPage;
                    }
                    // Prints synchronously, raising PrintPage once for each page in the range.
                    _printDocument.Print();
                    // Cleared so a later print cannot reuse this range.
                    _printStartPage = 0;
                    _printEndPage = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Print Error: " + ex.Message);
            }
        }
    }
}
