/*
 * Prints or previews a page range of a PDF by rasterising each page to a bitmap and drawing it
 * onto the printed page. The constructor loads the file, with the open password when asked, and
 * builds the rasterizer. Print sets up a zero-margin PrintDocument, then either shows a preview
 * dialog or prints directly. OnPrintPage draws one page per call from the shared _currentPage
 * counter. Print, the dialog's Activated event and BeginPrint each rewind that counter to the
 * start of the range.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using ceTe.DynamicPDF.Rasterizer;

namespace SignTool
{
	#region pdf print
	public class PdfPrint
	{
		private PdfRasterizer _rasterizer;
		/// <summary>
		/// Index of the next page to draw: set to _startPage - 1 before each pass and compared with
		/// _endPage to decide when to stop.
		/// </summary>
		private int _currentPage;
		private int _startPage;
		private int _endPage;
        private InputPdf _openedPDF;
        private bool _preview;


        public PdfPrint(string filePath, string openPwd, bool secureOpenPwd, int startPageNo, int endPageNo, bool isPreview)
		{
            if (secureOpenPwd)
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(filePath); 
                    fs.Read(bytes, 0, System.Convert.ToInt32(fs.Length));
                    fs.Close();
                    _openedPDF = new InputPdf(bytes, openPwd);
                }
            }
            else
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(filePath);
                    fs.Read(bytes, 0, System.Convert.ToInt32(fs.Length));
                    fs.Close();
                    _openedPDF = new InputPdf(bytes);
                }
            }
			_rasterizer = new PdfRasterizer(_openedPDF);
			_startPage = startPageNo;
			_endPage = endPageNo;
            _preview = isPreview;
		}

		private void previewDialog_Activated(object sender, System.EventArgs e)
		{
			// Each activation of the preview dialog restarts the range, so a re-rendered preview
			// begins at the first page again.
			_currentPage = _startPage-1;
		}

		public void OnPrintPage(Object sender, PrintPageEventArgs e)
		{
			e.Graphics.PageUnit = GraphicsUnit.Display;

            PdfRasterizerPageList pages = _rasterizer.Pages;
            // Each call rasterises one page at 300 dpi in 32-bit ARGB, then advances the counter.
            // The bitmap is then scaled into the target rectangle by DrawImage and disposed.
            Bitmap pageBitmap = pages[_currentPage++].DrawToBitmap(BitmapColorFormat.Format32bppArgb, ImageSize.Dpi300);
			float lMargin = e.PageSettings.HardMarginX;
			float tMargin = e.PageSettings.HardMarginY;
			// The margins are zeroed in Print, so MarginBounds spans the page; a width of 850 with
			// a hard margin of 25 gives an image 800 wide at x = 25.
			float pWidth = e.MarginBounds.Width - (2 * lMargin);
			float pHeight = e.MarginBounds.Height - (2 * tMargin);

			e.Graphics.DrawImage(pageBitmap, lMargin, tMargin, pWidth, pHeight);
			pageBitmap.Dispose();

            // With startPageNo 2 and endPageNo 4, indices 1, 2 and 3 are drawn; after the third
            // page the counter equals 4 and the job ends.
            if (_currentPage == _endPage)
                e.HasMorePages = false;
            else
                e.HasMorePages = true;
		}

		public void Print()
        {
            _currentPage = _startPage - 1;
			PrintDocument pd = new PrintDocument();
			pd.DefaultPageSettings.Margins.Left = 0;
			pd.DefaultPageSettings.Margins.Top = 0;
			pd.DefaultPageSettings.Margins.Right = 0;
			pd.DefaultPageSettings.Margins.Bottom = 0;
			pd.OriginAtMargins = true;
			pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(OnPrintPage);         
			if (_preview)
			{
                PrintPreviewDialog previewDialog = new PrintPreviewDialog();
                previewDialog.Activated += new System.EventHandler(previewDialog_Activated);
                // BeginPrint rewinds it too, so a print from the dialog's own button starts at
                // startPageNo.
                pd.BeginPrint += new PrintEventHandler(previewDialog_Activated);
                previewDialog.Document = pd;
                previewDialog.ClientSize = new System.Drawing.Size(600, 700);
                previewDialog.ShowDialog(); 
                previewDialog.Dispose();
			}
			else                 
			    pd.Print();
			pd.Dispose();

            // Both are disposed after printing, so each instance serves only one Print call.
            if (_openedPDF != null)
                _openedPDF.Dispose();
            if (_rasterizer != null)
                _rasterizer.Dispose();
		}
	}
	#endregion
}
